using System;
using System.Runtime.InteropServices;

namespace WorkClock.Tests
{
    public static class Program
    {
        [DllImport("libc")]
        private static extern void _exit(int status);

        public static int Main(string[] args)
        {
            int result = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
            // Mono 6.8 at times aborts while it tears down the runner's timer threads, after the
            // results are in; the process ends here with the runner's result instead.
            Console.Out.Flush();
            _exit(result);
            return result;
        }
    }
}
