/*
 * Checks two native helpers against the running desktop and sound output. The idle timer must
 * climb during a sleep and drop back after a simulated mouse move. Playing a generated WAV file
 * must copy its sample bytes to the raw output file. Playing a missing file passes as long as no
 * exception escapes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace WorkClock.Tests
{
    public class NativeTests
    {
        [Fact]
        public void IdleTimeGrowsWithoutInputAndDropsAfterIt()
        {
            long first = IdleTime.GetIdleTime();
            Thread.Sleep(1500);
            long later = IdleTime.GetIdleTime();
            // Allows for timer granularity around the 1500 ms sleep: 1300 to 3000 ms of growth is
            // accepted.
            Assert.InRange(later - first, 1300, 3000);

            Process.Start("xdotool", "mousemove_relative 5 5").WaitForExit();
            Assert.InRange(IdleTime.GetIdleTime(), 0u, 1000u);
        }

        [Fact]
        public void PlayWavWaitingWritesTheSamplesToTheSoundDevice()
        {
            // The stand-in's default device writes what it plays to alsa-out.raw here.
            string output = Path.Combine(Environment.CurrentDirectory, "alsa-out.raw");
            File.Delete(output);
            string wav = DatabaseTests.TempFile("tone.wav");
            using (BinaryWriter w = new BinaryWriter(File.Create(wav)))
            {
                // Standard 44-byte PCM header: 16-byte fmt chunk, format 1, mono, 8000 Hz, byte
                // rate 16000, block align 2, 16 bits, then 16000 data bytes, which is 8000
                // two-byte samples.
                w.Write("RIFF".ToCharArray()); w.Write(36 + 16000); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000);
                w.Write((short)2); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(16000);
                for (int i = 0; i < 8000; i++)
                    w.Write((short)(8000 * Math.Sin(i * 0.7)));
            }

            PlayWav player = new PlayWav();
            player.Play(wav, player.SND_NODEFAULT | player.SND_FILENAME);
            // Mono holds the last half second in the device until the process ends.
            byte[] written = File.ReadAllBytes(output);
            byte[] samples = File.ReadAllBytes(wav);
            Assert.NotEmpty(written);
            // Only a prefix of the data can be compared, since the written file may be shorter
            // than the sample data; Skip(44) drops the header.
            Assert.Equal(samples.Skip(44).Take(written.Length), written);

            // Both the synchronous call and the SND_ASYNC call are checked only for not throwing.
            player.Play(wav + ".missing", player.SND_NODEFAULT | player.SND_FILENAME);
            player.Play(wav + ".missing", player.SND_ASYNC | player.SND_NODEFAULT | player.SND_FILENAME);
        }
    }
}
