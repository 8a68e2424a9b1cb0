// Stand-in for the framework's RAT hardware service, narrowed by a plug-in to the interfaces it drives.
using Saitek.Branding.Mainstream.Services.Hardware;
using Saitek.Devices;

namespace Saitek.RATPro
{
	/// <summary>
	/// A hardware service that follows only the interfaces IsDeviceValid accepts.
	/// </summary>
	public class ProfiledDeviceHardwareService : HardwareService
	{
		public ProfiledDeviceHardwareService()
		{
		}

		/// <summary>
		/// True when the interface is one this service drives; a derived service narrows it.
		/// </summary>
		public virtual bool IsDeviceValid(Device device)
		{
			return true;
		}

		protected override bool Accepts(Device device)
		{
			return base.Accepts(device) && IsDeviceValid(device);
		}
	}
}
