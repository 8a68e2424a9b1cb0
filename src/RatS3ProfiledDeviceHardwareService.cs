using Saitek.Devices;
using Saitek.RATPro;

namespace RATS3
{
	/// <summary>
	/// Hardware service which accepts the devices recognised by the RAT interface
	/// </summary>
	internal class RatS3ProfiledDeviceHardwareService : ProfiledDeviceHardwareService
	{
		/// <summary>
		/// Determines whether the given device is handled by this control panel
		/// </summary>
		/// <param name="device">The device to check.</param>
		/// <returns>True if the device is valid for this control panel.</returns>
		public override bool IsDeviceValid(Device device)
		{
			// Defers to the RAT interface so this service and the interface accept the same set of
			// devices.
			return RatS3Interface.Instance.IsDeviceValid(device);
		}
	}
}
