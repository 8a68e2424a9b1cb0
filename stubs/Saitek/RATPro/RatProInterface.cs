// Stand-in for the framework's base of the RAT mice's device interfaces: it finds the mouse's
// profile interface among the attached devices and turns a profile document into the sections a
// device is sent.
using System;
using System.Collections.Generic;
using SaiNode.Schema.SD;
using Saitek.Devices;
using Saitek.ProfileControl;
using Saitek.ProfileControl.StoredProfiles;
using Saitek.ProfileEditorControl;
using Saitek.ProfileEvents;

namespace Saitek.RATPro
{
	public abstract class RatProInterface : IDisposable
	{
		public enum SupportedSensors
		{
			PMW3389
		}

		private static readonly Dictionary<Guid, RatProInterface> s_interfaces = new Dictionary<Guid, RatProInterface>();

		private readonly int m_profileSlotCount;
		private readonly int m_programmableSectionCount;
		private readonly List<SupportedSensors> m_supportedSensors = new List<SupportedSensors>();
		private byte m_selectedProfile;
		private bool m_initialized;

		protected RatProInterface(int profileSlotCount, int programmableSectionCount, Guid alias, Guid balias)
		{
			m_profileSlotCount = profileSlotCount;
			m_programmableSectionCount = programmableSectionCount;
			s_interfaces[alias] = this;
			s_interfaces[balias] = this;
		}

		#region Events

		/// <summary>
		/// Raised when the profile interface arrives or leaves.
		/// </summary>
		public event EventHandler ProfileDeviceUpdated;

		public event EventHandler FactoryReset;

		/// <summary>
		/// Raised when the selected slot changes, on the mouse or from here.
		/// </summary>
		public event EventHandler SelectedProfileChanged;

		#endregion

		#region Properties

		/// <summary>
		/// The interface of the device with the alias, or null.
		/// </summary>
		public static RatProInterface FromAlias(Guid alias)
		{
			return s_interfaces.TryGetValue(alias, out RatProInterface rat) ? rat : null;
		}

		public SupportedSensors Sensor { get; protected set; }

		/// <summary>
		/// The programmable sections of the device, by section number.
		/// </summary>
		public Dictionary<int, ControlAssignment> ControlAssignments { get; protected set; }

		/// <summary>
		/// The mouse's profile interface, or null when no mouse is attached.
		/// </summary>
		public ProfileDevice ProfileDevice { get; private set; }

		public int ProfileSlotCount
		{
			get { return m_profileSlotCount; }
		}

		/// <summary>
		/// The selected slot; setting it selects the slot on the device.
		/// </summary>
		public virtual byte SelectedProfile
		{
			get { return m_selectedProfile; }
			set
			{
				if (SetSelectedProfile(value))
					SelectProfile(value);
			}
		}

		public abstract string XmlRootTag { get; }

		#endregion

		#region Device operations

		public abstract ISensorSettings GetSensorSettings(SupportedSensors sensor);
		public abstract bool IsDeviceValid(Device device);
		public abstract void SendProfileToDevice(ProfileDoc profile, ProfileDevice profileDevice, byte profileSlot);
		public abstract void ResetToFactoryDefaults();
		public abstract Guid GetProfileId(byte profileSlot);
		public abstract string GetProfileName(byte profileSlot);
		public abstract ushort GetFirmwareVersion();
		public abstract bool GetSelectedProfile(out byte profileSlot);
		public abstract bool SetSelectedProfile(byte profileSlot);
		protected abstract void ClearProfile(ProfileDevice device, byte profileSlot, SupportedSensors sensor);
		protected abstract SupportedSensors GetInstalledSensor(ProfileDevice device);
		protected abstract List<byte[]> BuildSettingResetPackets(SupportedSensors sensor);

		/// <summary>
		/// Clears the selected slot.
		/// </summary>
		public void ClearProfile()
		{
			ClearProfile(SelectedProfile);
		}

		protected void ClearProfile(byte profileSlot)
		{
			if (ProfileDevice != null)
				ClearProfile(ProfileDevice, profileSlot, Sensor);
		}

		protected void AddSupportedSensor(SupportedSensors sensor)
		{
			if (!m_supportedSensors.Contains(sensor))
				m_supportedSensors.Add(sensor);
		}

		protected void FireFactoryReset()
		{
			FactoryReset?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Records a slot the device has selected.
		/// </summary>
		protected void SelectProfile(byte profileSlot)
		{
			m_selectedProfile = profileSlot;
			SelectedProfileChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Builds the stored profile of a document: its commands, a section per programmable
		/// section of the device, and each control's assignment and flags, which the device's page
		/// sets through SetProgrammableSectionCommand and SetProgrammableSectionFlag.
		/// </summary>
		protected bool GetProfilePackets(ProfileDoc profile, ISensorSettings sensorSettings, byte profileSlot, out Profile storedProfile)
		{
			storedProfile = new Profile(m_programmableSectionCount);
			storedProfile.Commands.AddRange(profile.Commands);
			ProfileOperations.CurrentDocument = profile;

			foreach (object control in profile.Controls)
			{
				if (control is ControlProgrammable programmable)
					EventsInstance.Events.SetProgrammableSectionCommand.Raise(programmable, storedProfile);
				else if (control is ControlButton button)
					EventsInstance.Events.SetProgrammableSectionFlag.Raise(button, storedProfile);
			}

			return true;
		}

		#endregion

		#region Device arrival

		/// <summary>
		/// Listens for devices arriving and leaving.
		/// </summary>
		public void Initialize()
		{
			if (m_initialized)
				return;

			m_initialized = true;
			HidManager.DeviceAdded += Event_OnDeviceAdded;
			HidManager.DeviceRemoved += Event_OnDeviceRemoved;
		}

		public void Uninitialize()
		{
			m_initialized = false;
			HidManager.DeviceAdded -= Event_OnDeviceAdded;
			HidManager.DeviceRemoved -= Event_OnDeviceRemoved;
		}

		/// <summary>
		/// Looks through the devices attached now.
		/// </summary>
		public void Start()
		{
			foreach (Device device in HidManager.Devices)
				Event_OnDeviceAdded(this, new DeviceChangeEventArgs(device));
		}

		public virtual void Dispose()
		{
			ProfileDevice = null;
		}

		/// <summary>
		/// A valid interface with a supported sensor becomes the profile device.
		/// </summary>
		protected virtual void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
		{
			if (ProfileDevice != null || !IsDeviceValid(e.Device))
				return;

			ProfileDevice device = new ProfileDevice(e.Device);
			if (!m_supportedSensors.Contains(GetInstalledSensor(device)))
				return;

			ProfileDevice = device;
			ProfileDeviceUpdated?.Invoke(this, EventArgs.Empty);
		}

		private void Event_OnDeviceRemoved(object sender, DeviceChangeEventArgs e)
		{
			if (ProfileDevice == null || ProfileDevice.LinkName != e.Device.LinkName)
				return;

			ProfileDevice = null;
			ProfileDeviceUpdated?.Invoke(this, EventArgs.Empty);
		}

		#endregion
	}
}
