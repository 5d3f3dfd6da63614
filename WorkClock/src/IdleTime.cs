using System;
using System.Runtime.InteropServices;

namespace WorkClock
{
	public class IdleTime
	{
		[DllImport("user32.dll")]
		private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

		/// <summary>
		/// Milliseconds since the last keyboard or mouse input.
		/// </summary>
		public static uint GetIdleTime()
		{
			LASTINPUTINFO lastInput = new LASTINPUTINFO();
			lastInput.cbSize = (uint)Marshal.SizeOf(lastInput);
			GetLastInputInfo(ref lastInput);
			return (uint)Environment.TickCount - lastInput.dwTime;
		}
	}
}
