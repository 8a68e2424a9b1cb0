// Stand-in for the mouse's firmware updater: it says which firmware version it carries and exits.
using System;
using System.Diagnostics;

namespace FirmwareUpdateTool
{
	public static class Program
	{
		/// <summary>
		/// Prints that this stands in for the firmware updater and the firmware version it carries
		/// (the fourth part of its file version), then exits with 0.
		/// </summary>
		public static int Main()
		{
			FileVersionInfo info = FileVersionInfo.GetVersionInfo(typeof(Program).Assembly.Location);
			int firmware = info.FilePrivatePart;
			Console.WriteLine("This stands in for the mouse's firmware updater; it carries firmware version 0x{0:X2} ({0}).", firmware);
			return 0;
		}
	}
}
