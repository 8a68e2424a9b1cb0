// Stand-in for the host shell's service that opens web addresses.
using System.Diagnostics;

namespace Saitek.Branding.Mainstream.Services.UrlLauncher
{
	/// <summary>
	/// Opens a web address.
	/// </summary>
	public interface IUrlLauncher
	{
		void Launch(string url);
	}

	/// <summary>
	/// Opens a web address with the program the system uses for it.
	/// </summary>
	public class SaitekUrlLauncher : IUrlLauncher
	{
		public void Launch(string url)
		{
			Process.Start(new ProcessStartInfo(url) { UseShellExecute = true })?.Dispose();
		}
	}
}
