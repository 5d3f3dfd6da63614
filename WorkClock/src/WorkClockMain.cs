/*
 * Starts the Windows Forms message loop on an STA thread with Form1 as the main window, and
 * declares an interop struct and a balloon-icon flags enum.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace WorkClock
{
	public class WorkClockMain
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new Form1());
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct LASTINPUTINFO
	{
		public uint cbSize;
		public uint dwTime;
	}

	[Flags]
	public enum NotifyIconBalloonIconFlags
	{
		NIIF_NONE = 0,
		NIIF_INFO = 1,
		NIIF_WARNING = 2,
		NIIF_ERROR = 3,
		NIIF_NOSOUND = 0x10
	}
}
