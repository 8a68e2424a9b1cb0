// Stand-in for the framework's HID layer: the interfaces of the simulated mouse, the list of
// attached devices, and the raw input they deliver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Saitek.Devices
{
	/// <summary>
	/// One interface of an attached device.
	/// </summary>
	public class Device
	{
		private readonly HidDevice m_hidDevice;

		internal Device(HidDevice hidDevice, int vid, int pid, int interfaceNumber, int interfaceColumn, string linkName)
		{
			m_hidDevice = hidDevice;
			Vid = vid;
			Pid = pid;
			Interface = interfaceNumber;
			InterfaceColumn = interfaceColumn;
			LinkName = linkName;
		}

		protected Device(Device device)
			: this(device.m_hidDevice, device.Vid, device.Pid, device.Interface, device.InterfaceColumn, device.LinkName)
		{
		}

		public int Vid { get; private set; }
		public int Pid { get; private set; }
		public int Interface { get; private set; }
		public int InterfaceColumn { get; private set; }
		public string LinkName { get; private set; }

		/// <summary>
		/// Sends a feature report; 0 means the device accepted it.
		/// </summary>
		public int SetFeature(byte[] report)
		{
			return m_hidDevice.SetFeature(report);
		}

		/// <summary>
		/// Reads a feature report.
		/// </summary>
		public byte[] GetFeature(byte reportId)
		{
			return m_hidDevice.GetFeature(reportId);
		}
	}

	/// <summary>
	/// The interface that takes a device's profile commands.
	/// </summary>
	public class ProfileDevice : Device
	{
		public ProfileDevice(Device device)
			: base(device)
		{
		}

		/// <summary>
		/// Sends a feature report; the simulated device answers at once, so the timeout is not
		/// waited for.
		/// </summary>
		public int SetFeature(byte[] report, int timeout, int flags)
		{
			return SetFeature(report);
		}
	}

	public class DeviceChangeEventArgs : EventArgs
	{
		public DeviceChangeEventArgs(Device device)
		{
			Device = device;
		}

		public Device Device { get; private set; }
	}

	public class HidDataEventArgs : EventArgs
	{
		public HidDataEventArgs(byte[] data)
		{
			Data = data;
		}

		public byte[] Data { get; private set; }
	}

	/// <summary>
	/// Reports the attached devices and their arrival and removal. One simulated mouse is
	/// attached from the start.
	/// </summary>
	public static class HidManager
	{
		private static HidDevice s_mouse = new HidDevice();

		public static event EventHandler<DeviceChangeEventArgs> DeviceAdded;
		public static event EventHandler<DeviceChangeEventArgs> DeviceRemoved;

		/// <summary>
		/// The attached mouse, or null.
		/// </summary>
		public static HidDevice Mouse
		{
			get { return s_mouse; }
		}

		/// <summary>
		/// The interfaces of the attached devices.
		/// </summary>
		public static IList<Device> Devices
		{
			get { return s_mouse == null ? new List<Device>() : s_mouse.Interfaces.ToList(); }
		}

		/// <summary>
		/// Plugs a mouse in, in place of the one attached.
		/// </summary>
		public static void Attach(HidDevice mouse)
		{
			Detach();
			s_mouse = mouse;
			foreach (Device device in mouse.Interfaces)
				DeviceAdded?.Invoke(null, new DeviceChangeEventArgs(device));
		}

		/// <summary>
		/// Unplugs the attached mouse.
		/// </summary>
		public static void Detach()
		{
			HidDevice mouse = s_mouse;
			if (mouse == null)
				return;

			s_mouse = null;
			foreach (Device device in mouse.Interfaces)
				DeviceRemoved?.Invoke(null, new DeviceChangeEventArgs(device));
		}

		internal static HidDevice Find(string linkName)
		{
			HidDevice mouse = s_mouse;
			return mouse != null && mouse.Interfaces.Any(d => d.LinkName == linkName) ? mouse : null;
		}
	}

	/// <summary>
	/// Delivers the input reports of one device interface.
	/// </summary>
	public class RawInputDevice : IDisposable
	{
		private HidDevice m_hidDevice;

		public RawInputDevice(string linkName)
		{
			m_hidDevice = HidManager.Find(linkName);
			if (m_hidDevice == null)
				throw new InvalidOperationException("No device is attached at " + linkName);
		}

		public event EventHandler<HidDataEventArgs> HidDataReceived;

		public void StartListenInput()
		{
			m_hidDevice.InputReport += Event_InputReport;
		}

		public void Dispose()
		{
			if (m_hidDevice != null)
			{
				m_hidDevice.InputReport -= Event_InputReport;
				m_hidDevice = null;
			}
		}

		private void Event_InputReport(object sender, HidDataEventArgs e)
		{
			HidDataReceived?.Invoke(this, e);
		}
	}
}
