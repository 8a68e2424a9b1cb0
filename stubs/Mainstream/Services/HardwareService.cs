// Stand-in for the host shell's hardware service, which follows one device by its ids.
using System;
using Saitek.Devices;

namespace Saitek.Branding.Mainstream.Services.Hardware
{
	/// <summary>
	/// Follows the first attached device interface with the Vid and Pid that the service accepts,
	/// and reports when it arrives or leaves.
	/// </summary>
	public class HardwareService
	{
		#region Data Members

		private readonly object m_lock = new object();
		private Device m_device;
		private bool m_listening;

		#endregion

		#region Events

		/// <summary>
		/// Raised when Device changes: a device arrives or leaves.
		/// </summary>
		public event EventHandler HardwareChanged;

		#endregion

		#region Properties

		public int Pid { get; set; }

		public int Vid { get; set; }

		/// <summary>
		/// The device followed, or null when none is attached.
		/// </summary>
		public Device Device
		{
			get { return m_device; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Listens for devices arriving and leaving and takes the first attached device accepted.
		/// </summary>
		public void Initialize()
		{
			lock (m_lock)
			{
				if (!m_listening)
				{
					m_listening = true;
					HidManager.DeviceAdded += Event_DeviceAdded;
					HidManager.DeviceRemoved += Event_DeviceRemoved;
				}
			}

			SelectDevice(null);
		}

		public void Uninitialize()
		{
			lock (m_lock)
			{
				m_listening = false;
				HidManager.DeviceAdded -= Event_DeviceAdded;
				HidManager.DeviceRemoved -= Event_DeviceRemoved;
			}
		}

		/// <summary>
		/// Asks the device to store its settings (the mouse's reload command).
		/// </summary>
		public void SaveToDevice()
		{
			Device device = m_device;
			if (device != null)
				device.SetFeature(new byte[] { 0x0C, 0xC4, 0x00 });
		}

		/// <summary>
		/// True when the service follows the device: here when its Vid and Pid match.
		/// </summary>
		protected virtual bool Accepts(Device device)
		{
			return device != null && device.Vid == Vid && device.Pid == Pid;
		}

		/// <summary>
		/// Takes the first attached device accepted, leaving out the one being removed, and raises
		/// HardwareChanged when that changes Device.
		/// </summary>
		private void SelectDevice(Device removed)
		{
			Device found = null;
			foreach (Device device in HidManager.Devices)
			{
				if ((removed == null || device.LinkName != removed.LinkName) && Accepts(device))
				{
					found = device;
					break;
				}
			}

			lock (m_lock)
			{
				if (IsSameDevice(m_device, found))
					return;
				m_device = found;
			}

			HardwareChanged?.Invoke(this, EventArgs.Empty);
		}

		private static bool IsSameDevice(Device first, Device second)
		{
			if (first == null || second == null)
				return first == second;
			return first.LinkName == second.LinkName;
		}

		#endregion

		#region Event Handlers

		private void Event_DeviceAdded(object sender, DeviceChangeEventArgs e)
		{
			if (m_device == null)
				SelectDevice(null);
		}

		private void Event_DeviceRemoved(object sender, DeviceChangeEventArgs e)
		{
			Device device = m_device;
			if (device != null && device.LinkName == e.Device.LinkName)
				SelectDevice(e.Device);
		}

		#endregion
	}
}
