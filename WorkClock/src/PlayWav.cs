using System;
using System.Media;

namespace WorkClock
{
	/// <summary>
	/// Plays a WAV file. The flags carry the Win32 PlaySound values.
	/// </summary>
	public class PlayWav
	{
		public int SND_ASYNC = 0x0001;
		public int SND_NODEFAULT = 0x0002;
		public int SND_FILENAME = 0x00020000;

		/// <summary>
		/// Plays in the background when SND_ASYNC is set and waits otherwise. A missing or
		/// unreadable file plays nothing.
		/// </summary>
		public void Play(string file, int flags)
		{
			try
			{
				SoundPlayer player = new SoundPlayer(file);
				// Loading first makes a bad file throw here, not on the player's own thread.
				player.Load();
				if ((flags & SND_ASYNC) != 0)
					player.Play();
				else
					player.PlaySync();
			}
			catch (Exception)
			{
			}
		}
	}
}
