/*
 * Drives the mouse's configuration over HID feature reports: it reads and writes the per-slot
 * profile data blocks, profile names, macro data, the selected slot, the firmware version and
 * sensor calibration. Almost every exchange sends a command with SetFeature and then polls
 * GetFeature, sleeping between tries, until a reply with the expected header arrives or the
 * retries run out. m_profileData caches each slot's profile block. GetProfileData fills that cache
 * from the device, the Update* helpers edit a copy at fixed offsets, and SetProfileData writes the
 * copy back and refreshes the cache, with ReloadData following each write. A raw input listener,
 * created when a matching device arrives, watches input reports for profile changes, DPI level
 * changes and calibration status. Exceptions from device calls are caught, shown in a message box
 * and turned into false, empty or zero results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using MessageBox = Saitek.Branding.Mainstream.MessageBox;

using HidManager = Saitek.Devices.HidManager;
using HidDevice = Saitek.Devices.HidDevice;
using HidDataEventArgs = Saitek.Devices.HidDataEventArgs;
using ProfileDevice = Saitek.Devices.ProfileDevice;
using RawInputDevice = Saitek.Devices.RawInputDevice;
using Device = Saitek.Devices.Device;
using DeviceChangeEventArgs = Saitek.Devices.DeviceChangeEventArgs;

namespace RATS3
{
    /// <summary>
    /// Passes four profile slots, eight programmable sections and the two GUIDs to the
    /// RatProInterface base. The same instance holds the device protocol, the profile data cache
    /// and the sensor settings whose values the Update* helpers write into profile data.
    /// </summary>
    public class RatS3Interface
        :
        Saitek.RATPro.RatProInterface,
        IDisposable
    {
        /// <summary>
        /// The base constructor receives these as RATS3_ALIAS followed by RATS3_BALIAS, the reverse
        /// of their declaration order.
        /// </summary>
        public static readonly Guid RATS3_BALIAS = new Guid("63550BE6-39C3-461B-B88E-A07ED8B8F05B");
        public static readonly Guid RATS3_ALIAS = new Guid("ACD3803A-8124-4E66-87A7-8774D5F52346");

        /// <summary>
        /// Eight sections match ButtonId values 0 to 7 and the eight ControlAssignments keys.
        /// UpdateProgrammingPage indexes ControlAssignments by those same values.
        /// </summary>
        public const int PROGRAMMABLE_SECTION_COUNT = 8;
        public const int NUMBER_OF_PROFILE_SLOTS = 4;
        /// <summary>
        /// IsDeviceValid needs both the interface number and the interface column to match. Other
        /// HID collections of the same mouse are rejected, so only one collection is used as the
        /// profile device.
        /// </summary>
        public const byte PROFILE_DEVICE_INTERFACE_NUMBER = 1;
        public const byte PROFILE_DEVICE_INTERFACE_COLUMN = 3;

        private const string DEVICE_NAME = "RATS3";
        private const string XML_ROOT_TAG = "RATS3";

        /// <summary>
        /// Function codes are the first byte of each 5-byte button record in the profile data.
        /// FUNCTIONCODE_INVALID is only returned by GetProgrammedButtonFunctionCode to mean "no
        /// usable assignment". It is never written to the device.
        /// </summary>
        private const byte FUNCTIONCODE_MOUSE = 1;
        private const byte FUNCTIONCODE_KEYBOARD = 2;
        private const byte FUNCTIONCODE_MACRO = 6;
        private const byte FUNCTIONCODE_INVALID = 255;

        /// <summary>
        /// Values 0 to 7 are used directly as indexes into storedProfile.ProgrammableSections and
        /// ControlAssignments. featureButtonIds in UpdateProfileDataForFeatureMapping lists them in
        /// this same order. Undefined marks m_buttonIdMap positions that have a record in the
        /// profile data but no programmable section.
        /// </summary>
        public enum ButtonId : byte
        {
            RightMouseButton = 0,
            ScrollWheelClick,
            Back,
            Forwards,
            PrecisionAimButton,
            DpiButton,
            ScrollWheelForwards,
            ScrollWheelBack,
            Undefined,
            UnSelected = 255
        }

        /// <summary>
        /// Raised from Event_HidDataReceived when a calibration status input report arrives, always
        /// with null event args. StartCalibrate only sends the request and does not raise them
        /// itself.
        /// </summary>
        public event EventHandler CalibrateStarted;
        public event EventHandler CalibrateSucceeded;
        public event EventHandler CalibrateFailed;

        /// <summary>
        /// Created on the first read of Instance and returned on every later read.
        /// </summary>
        private static RatS3Interface instance = null;
        /// <summary>
        /// Holds every value the Update* helpers copy into profile data: poll rate, angle snap,
        /// lift height, DPI values, rotation angle, feature mapping, precision aim and LED
        /// settings.
        /// </summary>
        private RATS3.Pages.Programming.PMW3389.SensorSettings m_sensorSettings = null;
        private RawInputDevice m_rawInputDevice = null;
        /// <summary>
        /// Position i in this map is the i-th 5-byte button record of the profile data, starting at
        /// offset 80. The position also picks the macro number in SendCommandsToDevice.
        /// </summary>
        private ButtonId[] m_buttonIdMap = null;
        /// <summary>
        /// One cached profile block per slot. Null means the slot has not been read yet, or it was
        /// discarded by ResetToFactoryDefaults.
        /// </summary>
        private List<byte>[] m_profileData = null;
        /// <summary>
        /// Starts at 0, so GetCurrentProfileData and the DPI input report handler use slot 0 until
        /// GetSelectedProfile or SetSelectedProfile records another slot.
        /// </summary>
        private byte m_selectedProfileSlot;
        private byte[] m_selectedDpiLevel = null;

        public RatS3Interface()
            : base(NUMBER_OF_PROFILE_SLOTS, PROGRAMMABLE_SECTION_COUNT, RATS3_ALIAS, RATS3_BALIAS)
        {
            // The settings object is created once here. SendProfileToDevice, the lift height and
            // rotation writers and ResetToFactoryDefaults all work on this same object.
            m_sensorSettings = new RATS3.Pages.Programming.PMW3389.SensorSettings();

            // The sensor is fixed rather than detected. GetInstalledSensor and GetSensorSettings
            // also give the PMW3389 answer no matter what device is attached.
            Sensor = SupportedSensors.PMW3389;

            AddSupportedSensor(this.Sensor);

            // Keys equal ButtonId values, which UpdateProgrammingPage depends on when it indexes
            // this dictionary by (byte)buttonId. Entries 6 and 7 share 0x10038 and differ only in
            // axis direction: positive goes with ScrollWheelForwards and negative with
            // ScrollWheelBack.
            base.ControlAssignments = new Dictionary<int, Saitek.RATPro.ControlAssignment>()
            {
                {
                    0, new Saitek.RATPro.ControlAssignment(0x90002, 1, SaiNode.Schema.SD.PersistRole.EnumRoleType.Button) },
                {
                    1, new Saitek.RATPro.ControlAssignment(0x90003, 1, SaiNode.Schema.SD.PersistRole.EnumRoleType.Button) },
                {
                    2, new Saitek.RATPro.ControlAssignment(0x90004, 1, SaiNode.Schema.SD.PersistRole.EnumRoleType.Button) },
                {
                    3, new Saitek.RATPro.ControlAssignment(0x90005, 1, SaiNode.Schema.SD.PersistRole.EnumRoleType.Button) },
                {
                    4, new Saitek.RATPro.ControlAssignment(0x90006, 1, SaiNode.Schema.SD.PersistRole.EnumRoleType.Button) },
                {
                    5, new Saitek.RATPro.ControlAssignment(0x90008, 1, SaiNode.Schema.SD.PersistRole.EnumRoleType.Button) },
                {
                    6, new Saitek.RATPro.ControlAssignment(0x10038, 1, SaiNode.Schema.SD.PersistRole.EnumRoleType.Axis, SaiNode.Schema.SD.Directional.AxisDirection.POSITIVE) },
                {
                    7, new Saitek.RATPro.ControlAssignment(0x10038, 1, SaiNode.Schema.SD.PersistRole.EnumRoleType.Axis, SaiNode.Schema.SD.Directional.AxisDirection.NEGATIVE) }
            };

            // Ten entries cover ten 5-byte records, bytes 80 to 129. Positions 0 and 5 are
            // Undefined. Loops skip them but still step the offset by 5, so the later records stay
            // aligned. For example, DpiButton at position 7 owns bytes 115 to 119.
            m_buttonIdMap = new ButtonId[]
            {
                ButtonId.Undefined,             //left mouse
                ButtonId.RightMouseButton,      //right mouse
                ButtonId.ScrollWheelClick,      //middle mouse
                ButtonId.Back,                  //browser back
                ButtonId.Forwards,              //browser forward
                ButtonId.Undefined,             //mouse button 6                
                ButtonId.PrecisionAimButton,    //button under scroll wheel          
                ButtonId.DpiButton,             //button under mouse left
                ButtonId.ScrollWheelBack,       //mouse scroll down
                ButtonId.ScrollWheelForwards    //mouse scroll up
            };

            // Every slot starts as null. Event_OnDeviceAdded fills the cache by calling
            // GetProfileData for each slot.
            m_profileData = new List<byte>[NUMBER_OF_PROFILE_SLOTS];
            // 0xFF marks each slot's DPI level as unknown until a device report or
            // UpdateProfileDataForDpi records a real level.
            m_selectedDpiLevel = new byte[NUMBER_OF_PROFILE_SLOTS] { 0xFF, 0xFF, 0xFF, 0xFF };
        }

        /// <summary>
        /// Lazily created singleton. Every caller of Instance shares the same cache, sensor
        /// settings and raw input listener.
        /// </summary>
        public static RatS3Interface Instance
        {
            get 
            {
                if (instance == null) instance = new RatS3Interface();

                return instance; 
            }
        }

        /// <summary>
        /// SendProfileDataToDevice only checks whether this is 2 or 3. That test decides whether
        /// feature mapping or button programming is written second and so wins when both target the
        /// same button record.
        /// </summary>
        public int ButtonFor { get; set; }

        /// <summary>
        /// Queries the device on every read instead of returning the cached slot. It yields 0xFF
        /// when the query fails and, on success, also updates m_selectedProfileSlot.
        /// </summary>
        public override byte SelectedProfile
        { 
            get
            {
                byte profileSlot = 0;
                GetSelectedProfile(out profileSlot);
                return profileSlot;
            }
        }

        public override string XmlRootTag
        {
            get { return XML_ROOT_TAG; }
        }

        /// <summary>
        /// The sensor argument is ignored, because this device supports a single sensor and a
        /// single settings object.
        /// </summary>
        public override Saitek.RATPro.ISensorSettings GetSensorSettings(SupportedSensors sensor)
        {
            return GetSensorSettings();
        }

        public Saitek.RATPro.ISensorSettings GetSensorSettings()
        {
            return m_sensorSettings;
        }

        /// <summary>
        /// Reads byte 3 of the current slot's profile block. When no block can be obtained, the
        /// result is the out-of-range value 0xFF cast to Distance.
        /// </summary>
        public Saitek.Devices.Sensors.PMW3389.LiftHeight.Distance GetCurrentLiftHeight()
        {
            Saitek.Devices.Sensors.PMW3389.LiftHeight.Distance liftHeight = (Saitek.Devices.Sensors.PMW3389.LiftHeight.Distance)0xFF;

            byte[] profileData = GetCurrentProfileData();
            if (profileData != null)
            {
                liftHeight = Saitek.Devices.Sensors.PMW3389.LiftHeight.Deserialize(profileData, 3);
            }

            return liftHeight;
        }

        /// <summary>
        /// Writes the lift height from m_sensorSettings into byte 3 of every slot that can be read.
        /// After each successful write it reloads, so up to four writes and four reloads happen.
        /// Slots whose data cannot be read are skipped without a message.
        /// </summary>
        public void SetLiftHeight()
        {
            for (byte profileSlot = 0; profileSlot < NUMBER_OF_PROFILE_SLOTS; profileSlot++)
            {
                byte[] profileData = GetProfileData(profileSlot);
                if (profileData != null)
                {
                    UpdateProfileDataForLiftOffHeight(profileData, 3);

                    if (SetProfileData(profileSlot, profileData))
                    {
                        if (ReloadData() == false)
                        {
                            MessageBox.Show("SetLiftHeight", Pr0fileEditorForms.Localize.ProfileNotReloaded);
                        }
                    }
                    else
                    {
                        MessageBox.Show("SetLiftHeight", Pr0fileEditorForms.Localize.ProfileNotApplied);
                    }
                }
            }
        }

        /// <summary>
        /// Byte 7 is read as signed, so a stored 0xF6 gives -10. With no profile data the result is
        /// 0.
        /// </summary>
        public int GetCurrentRotax()
        {
            int rotax = 0;

            byte[] profileData = GetCurrentProfileData();
            if (profileData != null)
            {
                rotax = (sbyte)profileData[7];
            }

            return rotax;
        }

        /// <summary>
        /// Writes the rotation angle into byte 7 of every readable slot. Each successful write is
        /// followed by a reload, the same pattern as SetLiftHeight.
        /// </summary>
        public void SetRotax()
        {
            for (byte profileSlot = 0; profileSlot < NUMBER_OF_PROFILE_SLOTS; profileSlot++)
            {
                byte[] profileData = GetProfileData(profileSlot);
                if (profileData != null)
                {
                    UpdateProfileDataForRotax(profileData, 7);

                    if (SetProfileData(profileSlot, profileData))
                    {
                        if (ReloadData() == false)
                        {
                            MessageBox.Show("SetRotax", Pr0fileEditorForms.Localize.ProfileNotReloaded);
                        }
                    }
                    else
                    {
                        MessageBox.Show("SetRotax", Pr0fileEditorForms.Localize.ProfileNotApplied);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only vendor ID 0x12CF with one of the two product IDs, and only on the profile
        /// interface and column. Vendor and product alone are not enough, because the same device
        /// also exposes other collections.
        /// </summary>
        public override bool IsDeviceValid(Device value)
        {
            if (value.Vid == 0x12CF)
            {
                if (value.Pid == 0x0CF1 || value.Pid == 0x0403)
                {
                    if (value.Interface == PROFILE_DEVICE_INTERFACE_NUMBER && value.InterfaceColumn == PROFILE_DEVICE_INTERFACE_COLUMN)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Steps run in a fixed order. Sensor settings are saved, then the stored profile is built
        /// from the settings. The name is written, and only if it is accepted are macros sent and
        /// then the profile block. A rejected name means nothing else reaches the device.
        /// </summary>
        public override void SendProfileToDevice(Saitek.ProfileEditorControl.ProfileDoc profile, ProfileDevice profileDevice, byte profileSlot)
        {
            m_sensorSettings.SaveProfileSettings();

            Saitek.ProfileControl.StoredProfiles.Profile storedProfile = GetStoredProfile(profile, m_sensorSettings, profileSlot);

            if (SetProfileName(profileSlot, profile.CurrentProfile.Name))
            {
                SendCommandsToDevice(profileSlot, storedProfile);
                SendProfileDataToDevice(profileSlot, storedProfile);
            }
            else
            {
                MessageBox.Show("SendProfileToDevice", Pr0fileEditorForms.Localize.ProfileNameNotSet);
            }
        }

        /// <summary>
        /// Resets the settings, raises the base factory reset notification, and then clears each
        /// slot on the device. Dropping the cached block and marking the DPI level unknown makes
        /// the next GetProfileData read fresh data from the device.
        /// </summary>
        public override void ResetToFactoryDefaults()
        {
            m_sensorSettings.ResetToDefaults();

            FireFactoryReset();

            for (byte profileSlot = 0; profileSlot < ProfileSlotCount; profileSlot++)
            {
                ClearProfile(profileSlot);
                // A slot that was never read has no cached list, so the null check stops Clear
                // from being called on null.
                if (m_profileData[profileSlot] != null)
                {
                    m_profileData[profileSlot].Clear();
                    m_profileData[profileSlot] = null;
                }
                m_selectedDpiLevel[profileSlot] = 0xFF;
            }

            MessageBox.Show("", Pr0fileEditorForms.Localize.FactoryDefaultReset);
        }

        /// <summary>
        /// Returns a new random GUID on every call when a name can be read. Two calls for the same
        /// slot therefore give different IDs. Guid.Empty is returned when the name is empty or
        /// contains "error" in any letter case, for example "Error 3".
        /// </summary>
        public override Guid GetProfileId(byte profileSlot)
        {
            string profileName = GetProfileName(profileSlot);
            if (profileName != string.Empty && !profileName.ToLower().Contains("error"))
            {
                return Guid.NewGuid();
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Stops and releases the raw input listener before the base cleanup. The field is set to
        /// null so a second Dispose call skips it.
        /// </summary>
        public override void Dispose()
        {
            if (m_rawInputDevice != null)
            {
                m_rawInputDevice.Dispose();
                m_rawInputDevice = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Sends a name request for the slot, then polls feature report 0x06 up to 100 times, 200
        /// ms apart, which is about 20 seconds at most. A reply counts only if its ID, the 0xB0
        /// marker and the slot match, and byte 3 equals the checksum of bytes 4 to 50.
        /// </summary>
        public override string GetProfileName(byte profileSlot)
        {
            string oResult = string.Empty;

            try
            {
                if (ProfileDevice != null)
                {
                    byte[] report = new byte[5] { 0x0C, 0xC4, 0x0C, profileSlot, 0x02 };
                    if (ProfileDevice.SetFeature(report, 200, 0) == 0)
                    {
                        for (int i = 0; i < 100; i++)
                        {
                            byte[] oReport = ProfileDevice.GetFeature(0x06);
                            if (oReport[0] == 0x06 &&
                                oReport[1] == 0xB0 &&
                                oReport[2] == profileSlot &&
                                oReport[3] == GetCheckSum(oReport, 4, 47))
                            {
                                // A valid reply whose checksum byte is 0x2F or 0x00 ends the
                                // polling with the result still empty.
                                if (oReport[3] == 0x2F || oReport[3] == 0x00)
                                {
                                    break;
                                }

                                // The name starts at byte 5. Byte 4 is the length byte, the same
                                // layout SetProfileName writes at the start of its 47-byte block.
                                oResult = Saitek.ProfileControl.StoredProfiles.ProfileStrings.GetString(oReport, 5);
                                break;
                            }

                            Thread.Sleep(200);
                        }
                    }
                }
            }
            catch
            {
                // A failure inside the loop shows the slot number in the message and returns an
                // empty string, so GetProfileId then yields Guid.Empty.
                MessageBox.Show(string.Empty, string.Format(Pr0fileEditorForms.Localize.ProfileNameNotRetrieveException, profileSlot));
            }

            return oResult;
        }

        /// <summary>
        /// Only byte 3 of the reply is used as the version, so the result never exceeds 255. The
        /// reply is recognised by the 0xB0, 0x55, 0xAA header. A result of 0 means there was no
        /// device, the request was rejected or no valid reply came within 20 polls (about 1
        /// second).
        /// </summary>
        public override UInt16 GetFirmwareVersion()
        {
            UInt16 oResult = 0;

            try
            {
                if (ProfileDevice != null)
                {
                    byte[] report = new byte[3] { 0x0C, 0xC4, 0x08 };
                    if (ProfileDevice.SetFeature(report, 50, 0) == 0)
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            byte[] oReport = ProfileDevice.GetFeature(0x0C);
                            if (oReport[0] == 0xB0 &&
                                oReport[1] == 0x55 &&
                                oReport[2] == 0xAA)
                            {
                                oResult = oReport[3];
                                break;
                            }

                            Thread.Sleep(50);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, Pr0fileEditorForms.Localize.FirmwareVersionNotRetrieveException);
            }

            return oResult;
        }

        /// <summary>
        /// On success the slot number from the reply is also stored in m_selectedProfileSlot, which
        /// GetCurrentProfileData and the DPI report handler read. On any failure the out value
        /// stays 0xFF.
        /// </summary>
        public override bool GetSelectedProfile(out byte profileSlot)
        {
            bool oResult = false;

            profileSlot = 0xFF;

            try
            {
                if (ProfileDevice != null)
                {
                    byte[] report = new byte[3] { 0x0C, 0xC4, 0x16 };
                    if (ProfileDevice.SetFeature(report, 50, 0) == 0)
                    {
                        // The loop stops as soon as a matching reply sets oResult. It only sleeps
                        // after a mismatch, so a reply on the first poll adds no delay.
                        for (int i = 0; i < 20 && oResult == false; i++)
                        {
                            byte[] oReport = ProfileDevice.GetFeature(0x0C);
                            if (oReport[0] == 0xB0 &&
                                oReport[1] == 0xC6)
                            {
                                profileSlot = oReport[2];
                                m_selectedProfileSlot = profileSlot;
                                oResult = true;
                            }
                            else
                            {
                                Thread.Sleep(50);
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, Pr0fileEditorForms.Localize.SelectedProfileNotRetrieveException);
            }

            return oResult;
        }

        /// <summary>
        /// Success means only that the device accepted the feature report; no acknowledgement is
        /// polled. The cached slot is updated only in that case, and m_profileData is left
        /// unchanged.
        /// </summary>
        public override bool SetSelectedProfile(byte profileSlot)
        {
            bool oResult = false;

            try
            {
                if (ProfileDevice != null)
                {
                    byte[] report = new byte[4] { 0x0C, 0xC4, 0x07, profileSlot };
                    if (ProfileDevice.SetFeature(report) == 0)
                    {
                        m_selectedProfileSlot = profileSlot;
                        oResult = true;
                    }
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, Pr0fileEditorForms.Localize.SelectedProfileNotSetException);
            }

            return oResult;
        }

        /// <summary>
        /// Report layout: 0x06, 0x00, slot, checksum, then a 47-byte block. Byte 0 of the block
        /// holds the name length times two (two bytes per character), so "Work" stores 8. The text
        /// starts at byte 1. The checksum makes the block's byte sum plus the checksum equal 0
        /// modulo 256.
        /// </summary>
        public bool SetProfileName(byte profileSlot, string profileName)
        {
            bool oResult = false;

            try
            {
                if (ProfileDevice != null)
                {
                    byte[] nameBlock = new byte[47];

                    nameBlock[0] = (byte)(profileName.Length * 2);
                    Saitek.ProfileControl.StoredProfiles.ProfileStrings.SetString(nameBlock, 1, profileName);

                    List<byte> report = new List<byte>();
                    report.Add(0x06);
                    report.Add(0x00);
                    report.Add(profileSlot);
                    report.Add(GetCheckSum(nameBlock, 0, 47));
                    report.AddRange(nameBlock);

                    if (ProfileDevice.SetFeature(report.ToArray(), 300, 0) == 0)
                    {
                        // Up to five polls, 300 ms apart, for a reply of 0xB0, the 0x06 command
                        // echo, the slot, and equal bytes 3 and 4. If no such reply comes, the
                        // method returns false even though the write was sent.
                        for (int i = 0; i < 5 && oResult == false; i++)
                        {
                            byte[] response = ProfileDevice.GetFeature(0x0C);
                            if (response[0] == 0xB0 &&
                                response[1] == 0x06 &&
                                response[2] == profileSlot &&
                                response[3] == response[4])
                            {
                                oResult = true;
                            }
                            else
                            {
                                Thread.Sleep(300);
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, Pr0fileEditorForms.Localize.ProfileNameNotSetException);
            }

            return oResult;
        }

        /// <summary>
        /// Returns a copy made by ToArray, so callers can edit it without touching the cache. A
        /// cache hit causes no device traffic. A failed read returns null and is not cached, so the
        /// next call tries the device again.
        /// </summary>
        public byte[] GetProfileData(byte profileSlot)
        {
            byte[] oResult = null;

            if (m_profileData[profileSlot] != null)
            {
                oResult = m_profileData[profileSlot].ToArray();
            }
            else
            {
                // Only a successful read creates the cache list. SetProfileData depends on that
                // list existing for the slot.
                if (ReadProfileData(profileSlot, out oResult))
                {
                    m_profileData[profileSlot] = new List<byte>();
                    m_profileData[profileSlot].AddRange(oResult);
                }
            }

            return oResult;
        }

        /// <summary>
        /// The cache is replaced only after the device has accepted the write, so it never holds
        /// data the device rejected. The slot's list must already exist, which means GetProfileData
        /// must have succeeded for the slot; every caller here fetches the data that way first.
        /// </summary>
        public bool SetProfileData(byte profileSlot, byte[] profileData)
        {
            bool oResult = false;

            if (WriteProfileData(profileSlot, profileData))
            {
                m_profileData[profileSlot].Clear();
                m_profileData[profileSlot].AddRange(profileData);

                oResult = true;
            }

            return oResult;
        }

        /// <summary>
        /// Uses the cached m_selectedProfileSlot rather than asking the device, so it reads slot 0
        /// until the selected slot has been fetched or set.
        /// </summary>
        public byte[] GetCurrentProfileData()
        {
            return GetProfileData(m_selectedProfileSlot);
        }

        /// <summary>
        /// Sends the reload command 0x0C, 0xC4, 0x00 without waiting for a reply. Every profile
        /// write path here calls it after a successful SetProfileData. ClearProfile calls it after
        /// the device acknowledges the clear.
        /// </summary>
        public bool ReloadData()
        {
            bool oResult = false;

            try
            {
                byte[] report = new byte[3] { 0x0C, 0xC4, 0x00 };
                if (ProfileDevice != null && ProfileDevice.SetFeature(report) == 0)
                {
                    oResult = true;
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, Pr0fileEditorForms.Localize.DataNotReloadException);
            }

            return oResult;
        }

        /// <summary>
        /// Report layout: 0x04, 0x00, macro number, checksum over all of macroData, then the data.
        /// The acknowledgement check matches SetProfileName except for the 0x04 echo. The macro
        /// number is the one SendCommandsToDevice computes from slot and button position.
        /// </summary>
        public bool SetMacroData(byte macroNumber, byte[] macroData)
        {
            bool oResult = false;

            try
            {
                if (ProfileDevice != null)
                {
                    List<byte> report = new List<byte>();
                    report.Add(0x04);
                    report.Add(0x00);
                    report.Add(macroNumber);
                    // An empty macroData gives a checksum of 0, because the sum stays 0.
                    report.Add(GetCheckSum(macroData, 0, macroData.Length));
                    report.AddRange(macroData);

                    if (ProfileDevice.SetFeature(report.ToArray(), 300, 0) == 0)
                    {
                        for (int i = 0; i < 5 && oResult == false; i++)
                        {
                            byte[] response = ProfileDevice.GetFeature(0x0C);
                            if (response[0] == 0xB0 &&
                                response[1] == 0x04 &&
                                response[2] == macroNumber &&
                                response[3] == response[4])
                            {
                                oResult = true;
                            }
                            else
                            {
                                Thread.Sleep(300);
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, string.Format(Pr0fileEditorForms.Localize.MacroDataNotSetException, macroNumber));
            }

            return oResult;
        }

        /// <summary>
        /// Returns true once the request has been accepted. The calibration outcome arrives later
        /// through input report 0xAB and the Calibrate* events.
        /// </summary>
        public bool StartCalibrate()
        {
            bool oResult = false;

            try
            {
                byte[] report = new byte[9] { 0x0C, 0xC4, 0x06, 0x07, 0x00, 0x00, 0x00, 0x00, 0x00 };
                if (ProfileDevice != null && ProfileDevice.SetFeature(report) == 0)
                {
                    oResult = true;
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, Pr0fileEditorForms.Localize.CalibrationNotStartException);
            }

            return oResult;
        }

        /// <summary>
        /// The base handler runs first. For a matching device, a raw input listener is then
        /// attached and started, and all four slots are read into the cache, so later edits and
        /// lift height or rotation reads have data to work on. Any exception stops the remaining
        /// steps silently.
        /// </summary>
        protected override void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
            base.Event_OnDeviceAdded(sender, e);

            if (IsDeviceValid(e.Device))
            {
                try
                {
                    // A listener left from an earlier arrival is released first.
                    if (m_rawInputDevice != null)
                        m_rawInputDevice.Dispose();
                    // A listener from an earlier arrival is released first, so only one listener
                    // feeds Event_HidDataReceived.
                    m_rawInputDevice = new RawInputDevice(e.Device.LinkName);
                    m_rawInputDevice.HidDataReceived += new EventHandler<HidDataEventArgs>(Event_HidDataReceived);
                    m_rawInputDevice.StartListenInput();

                    for (int profileSlot = 0; profileSlot < NUMBER_OF_PROFILE_SLOTS; profileSlot++)
                    {
                        GetProfileData((byte)profileSlot);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Only input reports with ID 0x03 are handled. Byte 1 selects the kind of report and byte
        /// 2 carries its value. Reports with any other ID or kind pass through without effect.
        /// </summary>
        protected void Event_HidDataReceived(object sender, HidDataEventArgs e)
        {
            if (e.Data[0] == 0x03 && e.Data[1] == 0xA2)
            {
                // Byte 2 carries the profile slot that is passed to SelectProfile.
                SelectProfile(e.Data[2]);
            }

            if (e.Data[0] == 0x03 && e.Data[1] == 0xAB)
            {
                // Status 0 means started, 1 means succeeded and 2 means failed. Any other status
                // byte raises no event.
                switch (e.Data[2])
                {
                    case 0x00:
                        if (CalibrateStarted != null)
                        {
                            CalibrateStarted(this, null);
                        }
                        break;

                    case 0x01:
                        if (CalibrateSucceeded != null)
                        {
                            CalibrateSucceeded(this, null);
                        }
                        break;

                    case 0x02:
                        if (CalibrateFailed != null)
                        {
                            CalibrateFailed(this, null);
                        }
                        break;
                }
            }

            if (e.Data[0] == 0x03 && e.Data[1] == 0xA3)
            {
                // Records the new level against the cached selected slot. The next
                // SendProfileDataToDevice for that slot writes this level into the low nibble of
                // byte 17 instead of keeping the level already stored there.
                m_selectedDpiLevel[m_selectedProfileSlot] = e.Data[2];
            }
        }

        /// <summary>
        /// Works on the device passed in rather than ProfileDevice. It polls up to 10 times, 100 ms
        /// apart, for a reply of 0xB0 followed by the slot. Only after that acknowledgement does it
        /// ask the device to reload.
        /// </summary>
        protected override void ClearProfile(ProfileDevice device, byte profileSlot, SupportedSensors sensor)
        {
            try
            {
                byte[] report = new byte[4] { 0x0C, 0xC4, 0x17, profileSlot };
                if (device.SetFeature(report, 100, 0) == 0)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        byte[] response = device.GetFeature(0x0C);
                        if (response[0] == 0xB0 &&
                            response[1] == profileSlot)
                        {
                            ReloadData();
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, Pr0fileEditorForms.Localize.ProfileClearingException);
            }
        }

        /// <summary>
        /// Sums the bytes modulo 256 and returns the two's complement of the sum, so the covered
        /// bytes plus the checksum total 0 modulo 256. Example: bytes 0x10 and 0x20 sum to 0x30,
        /// giving 0xFF - 0x30 + 1 = 0xD0. A zero sum stays 0. index + length must not run past the
        /// array.
        /// </summary>
        private static byte GetCheckSum(byte[] report, int index, int length)
        {
            byte checkSum = 0;
            for (int i = index; i < index + length; i++)
            {
                checkSum += report[i];
            }
            if (checkSum != 0x00)
            {
                // checkSum is between 1 and 255 here, so the result stays between 1 and 255 and
                // Convert.ToByte cannot overflow.
                checkSum = Convert.ToByte(0xFF - checkSum + 0x01);
            }

            return checkSum;
        }

        /// <summary>
        /// Sends a profile read request for the slot and polls feature report 0x05 up to 10 times,
        /// 100 ms apart. A reply is accepted only if its header matches and byte 3 equals a nonzero
        /// checksum of bytes 4 to 926, so the reply must be at least 927 bytes long. The first 920
        /// bytes after the header become the profile block.
        /// </summary>
        private bool ReadProfileData(byte profileSlot, out byte[] profileData)
        {
            bool oResult = false;
            profileData = null;

            try
            {
                if (ProfileDevice != null)
                {
                    byte[] report = new byte[4] { 0x0C, 0xC4, 0x0C, profileSlot };
                    if (ProfileDevice.SetFeature(report, 100, 0) == 0)
                    {
                        for (int i = 0; i < 10 && oResult == false; i++)
                        {
                            byte[] response = ProfileDevice.GetFeature(0x05);
                            if (response[0] == 0x05 &&
                                response[1] == 0xB0 &&
                                response[2] == profileSlot &&
                                response[3] == GetCheckSum(response, 4, 923) &&
                                response[3] != 0x00)
                            {
                                profileData = new byte[920];

                                Array.Copy(response, 4, profileData, 0, 920);

                                oResult = true;
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, Pr0fileEditorForms.Localize.ProfileDataReadingException);
            }

            return oResult;
        }

        /// <summary>
        /// Report layout: 0x05, 0x00, slot, checksum over all of profileData, then the data.
        /// Success needs the same style of acknowledgement as the other writes: 0xB0, the 0x05
        /// echo, the slot, and equal bytes 3 and 4, within five polls 300 ms apart.
        /// </summary>
        private bool WriteProfileData(byte profileSlot, byte[] profileData)
        {
            bool oResult = false;

            try
            {
                if (ProfileDevice != null)
                {
                    List<byte> report = new List<byte>();
                    report.Add(0x05);
                    report.Add(0x00);
                    report.Add(profileSlot);
                    report.Add(GetCheckSum(profileData, 0, profileData.Length));
                    report.AddRange(profileData);

                    if (ProfileDevice.SetFeature(report.ToArray(), 300, 0) == 0)
                    {
                        for (int i = 0; i < 5 && oResult == false; i++)
                        {
                            byte[] response = ProfileDevice.GetFeature(0x0C);
                            if (response[0] == 0xB0 &&
                                response[1] == 0x05 &&
                                response[2] == profileSlot &&
                                response[3] == response[4])
                            {
                                oResult = true;
                            }
                            else
                            {
                                Thread.Sleep(300);
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(string.Empty, string.Format(Pr0fileEditorForms.Localize.ProfileDataSlotWritingException, profileSlot));
            }

            return oResult;
        }

        /// <summary>
        /// Returns PMW3389 without querying the device, matching the sensor fixed in the
        /// constructor.
        /// </summary>
        protected override SupportedSensors GetInstalledSensor(ProfileDevice device)
        {
            return SupportedSensors.PMW3389;
        }

        /// <summary>
        /// Builds reset packets from a new settings object set to defaults, so m_sensorSettings
        /// keeps its current values. The sensor argument is ignored.
        /// </summary>
        protected override List<byte[]> BuildSettingResetPackets(SupportedSensors ignore)
        {
            RATS3.Pages.Programming.PMW3389.SensorSettings sensorSettings = new RATS3.Pages.Programming.PMW3389.SensorSettings();
            sensorSettings.ResetToDefaults();

            return sensorSettings.ToFeatureBlock();
        }

        /// <summary>
        /// Lets the base GetProfilePackets fill the stored profile. A null result is possible if
        /// that method leaves its out value unset.
        /// </summary>
        private Saitek.ProfileControl.StoredProfiles.Profile GetStoredProfile(Saitek.ProfileEditorControl.ProfileDoc profile, Saitek.RATPro.ISensorSettings sensorSettings, byte profileSlot)
        {
            Saitek.ProfileControl.StoredProfiles.Profile storedProfile = null;

            GetProfilePackets(profile, sensorSettings, profileSlot, out storedProfile);

            return storedProfile;
        }

        /// <summary>
        /// Clears only the low nibble and sets one bit for the rate, keeping the high nibble. For
        /// example, 0x3F with 500 Hz becomes 0x30 | 0x02 = 0x32. A rate outside the four cases
        /// leaves the low nibble 0.
        /// </summary>
        private void UpdateProfileDataForPollRate(byte[] profileData, int index)
        {
            profileData[index] &= 0xF0;

            switch (m_sensorSettings.SensorData.PollRate.Value)
            {
                case Saitek.Devices.Sensors.PollRate.Hz.Hz1000:
                    profileData[index] |= 0x01;
                    break;

                case Saitek.Devices.Sensors.PollRate.Hz.Hz500:
                    profileData[index] |= 0x02;
                    break;

                case Saitek.Devices.Sensors.PollRate.Hz.Hz250:
                    profileData[index] |= 0x04;
                    break;

                case Saitek.Devices.Sensors.PollRate.Hz.Hz125:
                    profileData[index] |= 0x08;
                    break;
            }
        }

        /// <summary>
        /// Profile block offsets used here: 0 poll rate, 2 angle snap, 3 lift height, 7 rotation,
        /// 17 DPI level and the bytes after it for DPI values, 80 button records, 160 LED records.
        /// The block is a copy from GetProfileData and reaches the device only through
        /// SetProfileData.
        /// </summary>
        private void SendProfileDataToDevice(byte profileSlot, Saitek.ProfileControl.StoredProfiles.Profile storedProfile)
        {
            byte[] profileData = GetProfileData(profileSlot);
            if (profileData != null)
            {
                UpdateProfileDataForPollRate(profileData, 0);
                UpdateProfileDataForAngleSnap(profileData, 2);
                UpdateProfileDataForDpi(profileData, 17, profileSlot);
                // Every button record is reset to its default first. Buttons without a programmed
                // command or feature therefore go back to their standard function instead of
                // keeping an earlier assignment.
                ResetProfileDataForButton(profileData, 80);

                // Both writers share the records at offset 80, and the one that runs second wins
                // on any button they share. With ButtonFor 2 or 3, feature mapping runs second and
                // overwrites the function code (plus two bytes for sniper mode), and
                // UpdateProgrammingPage then removes the conflicting commands. Otherwise button
                // programming runs second; a keyboard record overwrites all 5 bytes, but a macro
                // overwrites only the first.
                if (ButtonFor == 2 || ButtonFor == 3)
                {
                    List<ButtonId> assignedProgrammingButtonIds = UpdateProfileDataForButton(profileData, 80, storedProfile);
                    List<ButtonId> assignedFeatureMappingButtonIds = UpdateProfileDataForFeatureMapping(profileData, 80);
                    UpdateProgrammingPage(assignedProgrammingButtonIds, assignedFeatureMappingButtonIds);
                }
                else
                {
                    List<ButtonId> assignedFeatureMappingButtonIds = UpdateProfileDataForFeatureMapping(profileData, 80);
                    List<ButtonId> assignedProgrammingButtonIds = UpdateProfileDataForButton(profileData, 80, storedProfile);
                    UpdateProfileSettingPage(assignedProgrammingButtonIds, assignedFeatureMappingButtonIds);
                }

                // LED records start at offset 160, after the ten button records that end at 129.
                UpdateProfileDataForLed(profileData, 160);

                // Success is reported only when both the write and the reload succeed. A failed
                // reload gets its own message, because the data has already been stored on the
                // device.
                if (SetProfileData(profileSlot, profileData))
                {
                    if (ReloadData())
                    {
                        MessageBox.Show(string.Empty, Pr0fileEditorForms.Localize.ProfileApplied);
                    }
                    else
                    {
                        MessageBox.Show("SendProfileToDevice", Pr0fileEditorForms.Localize.ProfileNotReloaded);
                    }
                }
                else
                {
                    MessageBox.Show("SendProfileToDevice", Pr0fileEditorForms.Localize.ProfileNotApplied);
                }
            }
            else
            {
                MessageBox.Show("SendProfileToDevice", Pr0fileEditorForms.Localize.ProfileDataNotGet);
            }
        }

        /// <summary>
        /// Sends macro data for every mapped button whose command GetProgrammedButtonFunctionCode
        /// classes as a macro. Buttons classed as keyboard or invalid get no macro data; their
        /// records are filled by UpdateProfileDataForButton instead. Each non-empty action block
        /// becomes one section of the macro buffer.
        /// </summary>
        private void SendCommandsToDevice(byte profileSlot, Saitek.ProfileControl.StoredProfiles.Profile storedProfile)
        {
            // Section type codes written at the start of each section: 0x05 for button down, 0x07
            // for button up, 0x01 for the active condition block.
            Dictionary<Saitek.ProfileControl.StoredProfiles.ActionBlock.Type, byte> types = new Dictionary<Saitek.ProfileControl.StoredProfiles.ActionBlock.Type, byte>()
            {
                { Saitek.ProfileControl.StoredProfiles.ActionBlock.Type.ButtonDown, 0x05 },
                { Saitek.ProfileControl.StoredProfiles.ActionBlock.Type.ButtonUp, 0x07 },
                { Saitek.ProfileControl.StoredProfiles.ActionBlock.Type.ActiveCondition, 0x01 }
            };

            for (int i = 0; i < m_buttonIdMap.Length; i++)
            {
                ButtonId buttonId = m_buttonIdMap[i];
                if (buttonId != ButtonId.Undefined)
                {
                    byte programmedButtonFunctionCode = GetProgrammedButtonFunctionCode(buttonId, storedProfile);
                    if (programmedButtonFunctionCode == FUNCTIONCODE_MACRO)
                    {
                        // ProgrammableSections is indexed by the ButtonId value, not by the map
                        // position i.
                        Saitek.ProfileControl.StoredProfiles.ProgrammableSection programmedButton = storedProfile.ProgrammableSections[(byte)buttonId];
                        if (programmedButton.IsAssigned)
                        {
                            foreach (Saitek.ProfileControl.StoredProfiles.Command command in storedProfile.Commands)
                            {
                                // Each command whose Id matches the assignment produces its own
                                // SetMacroData call for the same macro number.
                                if (object.Equals(command.Id, programmedButton.Assignment))
                                {
                                    // The name always takes 50 bytes in the section, whatever its
                                    // length; the real length goes in the header.
                                    byte[] nameBytes = new byte[50];
                                    Saitek.ProfileControl.StoredProfiles.ProfileStrings.SetString(nameBytes, 0, command.Name);

                                    List<byte> buff = new List<byte>();

                                    foreach (Saitek.ProfileControl.StoredProfiles.ActionBlock.Type type in types.Keys)
                                    {
                                        Saitek.ProfileControl.StoredProfiles.ActionBlock block = command.GetActionBlock(type);
                                        if (block != null && block.Count != 0)
                                        {
                                            List<byte> bytes = new List<byte>();

                                            foreach (Saitek.ProfileControl.StoredProfiles.Action action in block.Children)
                                            {
                                                switch (action.EndPoint)
                                                {
                                                    case Saitek.ProfileControl.StoredProfiles.Action.EndPointType.Keyboard:
                                                        // A nonzero timeout adds a delay prefix first: 0x01
                                                        // and then the timeout as a little-endian 16-bit
                                                        // value, so 300 becomes 0x01, 0x2C, 0x01.
                                                        if (action.Timeout != 0)
                                                        {
                                                            bytes.Add(0x01);
                                                            bytes.Add(Convert.ToByte(action.Timeout & 0xFF));
                                                            bytes.Add(Convert.ToByte(action.Timeout >> 8));
                                                        }

                                                        switch (action.Usage)
                                                        {
                                                            // Usages 0xE0 to 0xE7 are the HID keyboard
                                                            // modifiers. A press (Value 1) encodes as 0x70 plus
                                                            // the modifier number and any other value as 0xF0
                                                            // plus it, so 0xE2 gives 0x72 on press and 0xF2 on
                                                            // release.
                                                            case 224:
                                                            case 225:
                                                            case 226:
                                                            case 227:
                                                            case 228:
                                                            case 229:
                                                            case 230:
                                                            case 231:
                                                                if (action.Value == 1)
                                                                {
                                                                    bytes.Add(Convert.ToByte(0x70 + action.Usage - 0xE0));
                                                                }
                                                                else
                                                                {
                                                                    bytes.Add(Convert.ToByte(0xF0 + action.Usage - 0xE0));
                                                                }
                                                                break;

                                                            default:
                                                                // Key usages 0x04 to 0x6E encode as the usage itself
                                                                // on press and with bit 7 set otherwise, so 0x04
                                                                // gives 0x04 and 0x84. Usages outside both ranges
                                                                // add nothing beyond any delay prefix.
                                                                if (action.Usage >= 0x04 && action.Usage <= 0x6E)
                                                                {
                                                                    if (action.Value == 1)
                                                                    {
                                                                        bytes.Add(Convert.ToByte(action.Usage));
                                                                    }
                                                                    else
                                                                    {
                                                                        bytes.Add(Convert.ToByte(action.Usage | 0x80));
                                                                    }
                                                                }
                                                                break;
                                                        }
                                                        break;

                                                    case Saitek.ProfileControl.StoredProfiles.Action.EndPointType.Button:
                                                        if (action.Timeout != 0)
                                                        {
                                                            bytes.Add(0x01);
                                                            bytes.Add(Convert.ToByte(action.Timeout & 0xFF));
                                                            bytes.Add(Convert.ToByte(action.Timeout >> 8));
                                                        }

                                                        // Only two pages are encoded. Page 0x01 usage 0x38
                                                        // (the same pair as the 0x10038 control assignment)
                                                        // gives 0xFE for value 1 and 0x7E for value 0xFF.
                                                        // Page 0x09 button usages are handled below.
                                                        // Anything else adds nothing beyond the delay
                                                        // prefix.
                                                        switch (action.Page)
                                                        {
                                                            case 0x01:
                                                                switch (action.Usage)
                                                                {
                                                                    case 0x38:
                                                                        switch (action.Value)
                                                                        {
                                                                            case 0x01:
                                                                                bytes.Add(0xFE);
                                                                                break;

                                                                            case 0xFF:
                                                                                bytes.Add(0x7E);
                                                                                break;
                                                                        }
                                                                        break;
                                                                }
                                                                break;

                                                            case 0x09:
                                                                if (action.Value == 1)
                                                                {
                                                                    // Button n encodes as 0x78 + n - 1 on press and 0xF8
                                                                    // + n - 1 otherwise, so button 3 gives 0x7A and
                                                                    // 0xFA.
                                                                    bytes.Add((byte)(0x78 + action.Usage - 0x01));
                                                                }
                                                                else
                                                                {
                                                                    bytes.Add((byte)(0xF8 + action.Usage - 0x01));
                                                                }
                                                                break;
                                                        }
                                                        break;

                                                    // A wait takes eight bytes: 0x03, the duration from
                                                    // Usage as little-endian 16 bits, then the fixed
                                                    // bytes 0x00, 0x03, 0x00, 0x00, 0x00.
                                                    case Saitek.ProfileControl.StoredProfiles.Action.EndPointType.Wait:
                                                        bytes.Add(0x03);
                                                        bytes.Add(Convert.ToByte(action.Usage & 0xFF));
                                                        bytes.Add(Convert.ToByte(action.Usage >> 8));
                                                        bytes.Add(0x00);
                                                        bytes.Add(0x03);
                                                        bytes.Add(0x00);
                                                        bytes.Add(0x00);
                                                        bytes.Add(0x00);
                                                        break;

                                                    default:
                                                        break;
                                                }
                                            }

                                            // For a playback command the button down block is
                                            // labelled with the button up code 0x07 instead of
                                            // 0x05.
                                            if (command.PlayBack && type == Saitek.ProfileControl.StoredProfiles.ActionBlock.Type.ButtonDown)
                                            {
                                                buff.Add(types[Saitek.ProfileControl.StoredProfiles.ActionBlock.Type.ButtonUp]);
                                            }
                                            else
                                            {
                                                buff.Add(types[type]);
                                            }
                                            // Section header: type code, 0x00, 0x03, the encoded
                                            // byte count as little-endian 16 bits, then the name
                                            // length times two. The 50 name bytes and the encoded
                                            // actions follow. The count covers encoded bytes, not
                                            // actions.
                                            buff.Add(0x00);
                                            buff.Add(0x03);
                                            buff.Add(Convert.ToByte(bytes.Count & 0xFF));
                                            buff.Add(Convert.ToByte(bytes.Count >> 8));
                                            buff.Add(Convert.ToByte(command.Name.Length * 2));
                                            buff.AddRange(nameBytes);
                                            buff.AddRange(bytes);
                                        }
                                    }

                                    // Each slot gets its own range of ten macro numbers. Slot 2's
                                    // button at map position 6 uses 6 + 2 * 10 = 26.
                                    SetMacroData(Convert.ToByte(i + profileSlot * m_buttonIdMap.Length), buff.ToArray());
                                }
                            }
                        }
                    }
                }
            }
        }

        private void UpdateProfileDataForAngleSnap(byte[] profileData, int index)
        {
            // Replaces the whole byte, so any other bits stored in byte 2 are cleared.
            profileData[index] = Convert.ToByte(m_sensorSettings.SensorData.AngleSnap.Value ? 0x80 : 0x00);
        }

        /// <summary>
        /// Writes 0 to 3 for the four lift distances. Any other value leaves the existing byte
        /// unchanged.
        /// </summary>
        private void UpdateProfileDataForLiftOffHeight(byte[] profileData, int index)
        {
            switch (m_sensorSettings.SensorData.LiftHeight.Value)
            {
                case Saitek.Devices.Sensors.PMW3389.LiftHeight.Distance.Value0:
                    profileData[index] = 0x00;
                    break;

                case Saitek.Devices.Sensors.PMW3389.LiftHeight.Distance.Value1:
                    profileData[index] = 0x01;
                    break;

                case Saitek.Devices.Sensors.PMW3389.LiftHeight.Distance.Value2:
                    profileData[index] = 0x02;
                    break;

                case Saitek.Devices.Sensors.PMW3389.LiftHeight.Distance.Value3:
                    profileData[index] = 0x03;
                    break;
            }
        }

        /// <summary>
        /// The low nibble of the byte at index holds the slot's active DPI level. 0xFF in
        /// m_selectedDpiLevel means "not yet known". In that case the level is captured from the
        /// device data rather than written, so the device's current level is kept.
        /// </summary>
        private void UpdateProfileDataForDpi(byte[] profileData, int index, byte profileSlot)
        {
            if (m_selectedDpiLevel[profileSlot] != 0xFF)
            {
                profileData[index] &= 0xF0;
                profileData[index] |= m_selectedDpiLevel[profileSlot];
            }
            else
            {
                m_selectedDpiLevel[profileSlot] = Convert.ToByte(profileData[index] & 0x0F);
            }

            // DPI values start at the byte after the level, one byte per value, each the X axis
            // divided by 50. For example, 1600 becomes 32. Y values are not written, and an X
            // value of 12800 or more makes Convert.ToByte throw.
            index += 1;
            foreach (Saitek.Devices.Sensors.DpiValue dpiValue in m_sensorSettings.SensorData.DpiValues.Values)
            {
                profileData[index++] = Convert.ToByte(dpiValue.XAxis / 50);
            }
        }

        /// <summary>
        /// Steps through all ten records 5 bytes apart. Keyboard commands fill the whole record.
        /// Macros set only the function code, so bytes 1 to 4 keep their reset defaults. Buttons
        /// classed invalid keep the reset record. The list returned holds every button given a
        /// keyboard or macro assignment, and the caller compares it with the feature mapping list.
        /// </summary>
        private List<ButtonId> UpdateProfileDataForButton(byte[] profileData, int index, Saitek.ProfileControl.StoredProfiles.Profile storedProfile)
        {
            List<ButtonId> oResult = new List<ButtonId>();

            foreach (ButtonId buttonId in m_buttonIdMap)
            {
                if (buttonId != ButtonId.Undefined)
                {
                    byte oButtonFunctionCode = GetProgrammedButtonFunctionCode(buttonId, storedProfile);
                    switch (oButtonFunctionCode)
                    {
                        case FUNCTIONCODE_KEYBOARD:
                            UpdateProfileDataForButtonKeyboard(profileData, index, buttonId, storedProfile);
                            oResult.Add(buttonId);
                            break;

                        case FUNCTIONCODE_MACRO:
                            // The macro data itself goes out separately through SetMacroData in
                            // SendCommandsToDevice.
                            profileData[index] = oButtonFunctionCode;
                            oResult.Add(buttonId);
                            break;
                    }
                }

                index += 5;
            }

            return oResult;
        }

        /// <summary>
        /// Record layout: FUNCTIONCODE_KEYBOARD, a modifier bit mask, then up to three key usages,
        /// with unused slots 0. A button without an assigned, matching command still gets a
        /// keyboard record, with all four data bytes 0.
        /// </summary>
        private void UpdateProfileDataForButtonKeyboard(byte[] profileData, int index, ButtonId buttonId, Saitek.ProfileControl.StoredProfiles.Profile storedProfile)
        {
            byte modifierUsageCodeBitMask = 0;
            byte[] usageCodes = new byte[3];

            Saitek.ProfileControl.StoredProfiles.ProgrammableSection programmedButton = storedProfile.ProgrammableSections[(byte)buttonId];
            if (programmedButton.IsAssigned)
            {
                foreach (Saitek.ProfileControl.StoredProfiles.Command command in storedProfile.Commands)
                {
                    if (object.Equals(command.Id, programmedButton.Assignment))
                    {
                        Saitek.ProfileControl.StoredProfiles.ActionBlock actionBlock = command.GetActionBlock(Saitek.ProfileControl.StoredProfiles.ActionBlock.Type.ButtonDown);
                        if (actionBlock != null && actionBlock.Count != 0 && actionBlock.Children.Count != 0)
                        {
                            // Keeps the first action for each usage, so a key's press and release
                            // count once. Ctrl+C pressed and released leaves two actions, 0xE0 and
                            // 0x06.
                            List<Saitek.ProfileControl.StoredProfiles.Action> actions = actionBlock.Children.GroupBy(a => a.Usage).Select(g => g.First()).ToList();

                            int usageIndex = 0;
                            foreach (Saitek.ProfileControl.StoredProfiles.Action action in actions)
                            {
                                if (action.Usage >= 0xE0 && action.Usage <= 0xE7)
                                {
                                    // Each modifier sets bit (usage - 0xE0): 0xE1 sets 0x02, and
                                    // 0xE0 with 0xE2 gives 0x05.
                                    modifierUsageCodeBitMask |= Convert.ToByte(0x01 << (action.Usage - 0xE0));
                                }
                                else if (action.Usage >= 0x04 && action.Usage <= 0x6E)
                                {
                                    // The array has room for only three usages. This path is
                                    // reached only after GetProgrammedButtonFunctionCode has
                                    // returned keyboard, which needs at most three such usages.
                                    usageCodes[usageIndex++] = Convert.ToByte(action.Usage);
                                }
                            }
                        }
                    }
                }
            }

            profileData[index++] = FUNCTIONCODE_KEYBOARD;
            profileData[index++] = modifierUsageCodeBitMask;
            profileData[index++] = usageCodes[0];
            profileData[index++] = usageCodes[1];
            profileData[index++] = usageCodes[2];
        }

        /// <summary>
        /// Writes one 191-byte record per colour zone starting at offset 160, so four zones start
        /// at 160, 351, 542 and 733. The current effect type decides each record's layout.
        /// colourMap has four entries, so ColourZones.Count must not exceed four.
        /// </summary>
        private void UpdateProfileDataForLed(byte[] profileData, int index)
        {
            // Record i takes its colour from zone colourMap[i]: record 0 uses zone 3, record 1
            // uses zone 0, record 2 zone 1, record 3 zone 2.
            int[] colourMap = new int[4] { 3, 0, 1, 2 };

            for (int i = 0; i < m_sensorSettings.ColourZones.Count; i++)
            {
                int effectiveIndex = colourMap[i];

                switch (m_sensorSettings.LedEffect.CurrentEffectType)
                {
                    case Saitek.Devices.Settings.LedEffect.EffectType.Constant:
                        // Constant: type 0x01, brightness, R, G, B, then 186 bytes are skipped,
                        // which completes 191.
                        profileData[index++] = 0x01;
                        profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                        profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[effectiveIndex].R);
                        profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[effectiveIndex].G);
                        profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[effectiveIndex].B);
                        index += 186;
                        break;

                    case Saitek.Devices.Settings.LedEffect.EffectType.ColourCycle:
                        {
                            // Colour cycle: type 0x02, 4 bytes skipped, speed divided by 1000 as
                            // little-endian 16 bits (5000 gives 0x05, 0x00), 4 bytes skipped, then
                            // the same five bytes as a constant record and 175 bytes skipped, for
                            // 191 in total.
                            profileData[index++] = 0x02;
                            index += 4;
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / 1000) & 0xFF);
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / 1000) >> 8);
                            index += 4;
                            profileData[index++] = 0x01;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[effectiveIndex].R);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[effectiveIndex].G);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[effectiveIndex].B);
                            index += 175;
                        }
                        break;
                    case Saitek.Devices.Settings.LedEffect.EffectType.Rainbow:
                        {
                            // Rainbow: type 0x03, 51 bytes skipped, speed divided by 7 as
                            // little-endian 16 bits (700 gives 0x64, 0x00), 1 byte skipped, then
                            // brightness every fourth byte ten times and 96 bytes skipped, for 191
                            // in total. No zone colours are written.
                            profileData[index++] = 0x03;
                            index += 51;
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / 7) & 0xFF);
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / 7) >> 8);
                            ++index;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            index += 3;
                            index += 96;
                        }
                        break;

                    case Saitek.Devices.Settings.LedEffect.EffectType.Pulse:
                        {
                            // Pulse: type 0x05, 141 bytes skipped, speed divided by the zone count
                            // written twice as little-endian 16 bits (2000 with four zones gives
                            // 0xF4, 0x01 twice), then the zone count. After 4 skipped bytes come
                            // four brightness, R, G, B groups for zones 0 to 3 in that fixed
                            // order, then 24 bytes are skipped. Zones 0 to 3 must exist.
                            profileData[index++] = 0x05;
                            index += 141;
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / m_sensorSettings.ColourZones.Count) & 0xFF);
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / m_sensorSettings.ColourZones.Count) >> 8);
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / m_sensorSettings.ColourZones.Count) & 0xFF);
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / m_sensorSettings.ColourZones.Count) >> 8);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones.Count);
                            index += 4;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[0].R);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[0].G);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[0].B);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[1].R);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[1].G);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[1].B);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[2].R);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[2].G);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[2].B);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[3].R);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[3].G);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[3].B);
                            index += 24;
                        }
                        break;

                    case Saitek.Devices.Settings.LedEffect.EffectType.Border:
                        {
                            // Border uses the pulse layout and type code, but rotates the colours
                            // for each record. Record i starts from zone i, so record 1 lists
                            // zones 1, 2, 3 and 0.
                            profileData[index++] = 0x05;
                            index += 141;

                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / m_sensorSettings.ColourZones.Count) & 0xFF);
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / m_sensorSettings.ColourZones.Count) >> 8);
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / m_sensorSettings.ColourZones.Count) & 0xFF);
                            profileData[index++] = Convert.ToByte((m_sensorSettings.LedEffect.Speed / m_sensorSettings.ColourZones.Count) >> 8);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones.Count);
                            index += 4;
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 0) % m_sensorSettings.ColourZones.Count].R);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 0) % m_sensorSettings.ColourZones.Count].G);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 0) % m_sensorSettings.ColourZones.Count].B);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 1) % m_sensorSettings.ColourZones.Count].R);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 1) % m_sensorSettings.ColourZones.Count].G);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 1) % m_sensorSettings.ColourZones.Count].B);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 2) % m_sensorSettings.ColourZones.Count].R);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 2) % m_sensorSettings.ColourZones.Count].G);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 2) % m_sensorSettings.ColourZones.Count].B);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 3) % m_sensorSettings.ColourZones.Count].R);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 3) % m_sensorSettings.ColourZones.Count].G);
                            profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[(i + 3) % m_sensorSettings.ColourZones.Count].B);

                            index += 24;
                        }
                        break;

                    default:
                        // Any other effect writes only a 0x00 type byte and moves the index by
                        // one.
                        profileData[index++] = 0x00;
                        break;
                }
            }
        }

        private void UpdateProfileDataForRotax(byte[] profileData, int index)
        {
            // The angle is stored as one byte, so a negative angle wraps, for example -10 to 0xF6.
            // GetCurrentRotax reads it back as signed.
            profileData[index] = (byte)m_sensorSettings.SensorData.Rotax.Angle;
        }

        /// <summary>
        /// Writes the function code of each assigned feature into the first byte of the button
        /// record it is mapped to: 0x0B vertical scroll, 0x0A horizontal scroll, 0x09 precision
        /// aim, 0x10 sniper mode. Returns the buttons it wrote, and the caller compares them with
        /// the programmed buttons.
        /// </summary>
        private List<ButtonId> UpdateProfileDataForFeatureMapping(byte[] profileData, int index)
        {
            List<ButtonId> oResult = new List<ButtonId>();

            // The eight entries follow ButtonId order 0 to 7. An assignment value from FeatureMap
            // indexes this array, so 4 means PrecisionAimButton.
            ButtonId[] featureButtonIds = new ButtonId[8]
            {
                ButtonId.RightMouseButton,
                ButtonId.ScrollWheelClick,
                ButtonId.Back,      
                ButtonId.Forwards,  
                ButtonId.PrecisionAimButton,
                ButtonId.DpiButton,      
                ButtonId.ScrollWheelForwards,
                ButtonId.ScrollWheelBack  
            };

            Dictionary<Saitek.Devices.FeatureMapping.Id, byte> featureIds = new Dictionary<Saitek.Devices.FeatureMapping.Id, byte>()
            {
                { Saitek.Devices.FeatureMapping.Id.MouseVerticalScroll, 0x0B },
                { Saitek.Devices.FeatureMapping.Id.MouseHorizontalScroll, 0x0A },
                { Saitek.Devices.FeatureMapping.Id.PrecisionAim, 0x09 },
                { Saitek.Devices.FeatureMapping.Id.SniperMode, 0x10 },
            };

            foreach (Saitek.Devices.FeatureMapping.Id featureId in featureIds.Keys)
            {
                int buttonIndex = index;

                byte oFeatureAssignment = m_sensorSettings.FeatureMap.GetFeatureAssignment(featureId);
                // 0xFF means the feature is not assigned to any button. Other values must be 0 to
                // 7, or the featureButtonIds lookup throws.
                if (oFeatureAssignment != 0xFF)
                {
                    // Walks the whole map so buttonIndex steps 5 bytes per position, including
                    // Undefined ones. This keeps the offset aligned: PrecisionAimButton at
                    // position 6 lands on byte 80 + 30 = 110.
                    foreach (ButtonId buttonId in m_buttonIdMap)
                    {
                        if (buttonId == featureButtonIds[oFeatureAssignment])
                        {
                            profileData[buttonIndex] = featureIds[featureId];

                            // Sniper mode also stores the precision aim speeds divided by 50, Y
                            // first and then X: a Y of 400 gives 8 at +1 and an X of 800 gives 16
                            // at +2.
                            if (featureId == Saitek.Devices.FeatureMapping.Id.SniperMode)
                            {
                                UInt16 yAxisValue = m_sensorSettings.PrecisionAim.Value.YAxis;
                                profileData[buttonIndex + 1] = Convert.ToByte(yAxisValue / 50);

                                UInt16 xAxisValue = m_sensorSettings.PrecisionAim.Value.XAxis;
                                profileData[buttonIndex + 2] = Convert.ToByte(xAxisValue / 50);

                            }

                            oResult.Add(buttonId);
                        }

                        buttonIndex += 5;
                    }
                }
            }

            return oResult;
        }

        private void ResetProfileDataForButton(byte[] profileData, int index)
        {
            // Default 5-byte records per button. The four mouse buttons use FUNCTIONCODE_MOUSE
            // with one bit each (0x02, 0x04, 0x08, 0x10). The precision aim and DPI records start
            // with the same 0x10 and 0x0B codes that feature mapping uses for sniper mode and
            // vertical scroll.
            Dictionary<ButtonId, byte[]> defaultData = new Dictionary<ButtonId, byte[]>()
            {
                { ButtonId.RightMouseButton, new byte[] {FUNCTIONCODE_MOUSE,0x02,0x00,0x00,0x00}},
                { ButtonId.ScrollWheelClick, new byte[] {FUNCTIONCODE_MOUSE,0x04,0x00,0x00,0x00}},
                { ButtonId.Back, new byte[] {FUNCTIONCODE_MOUSE,0x08,0x00,0x00,0x00}},
                { ButtonId.Forwards, new byte[] {FUNCTIONCODE_MOUSE,0x10,0x00,0x00,0x00}},
                { ButtonId.PrecisionAimButton, new byte[] {0x10,0x04,0x04,0x00,0x00}},
                { ButtonId.DpiButton, new byte[] {0x0B,0x00,0x00,0x00,0x00}},
                { ButtonId.ScrollWheelForwards, new byte[] {0x00,0x00,0x00,0x00,0x00}},
                { ButtonId.ScrollWheelBack, new byte[] {0x00,0x01,0x00,0x00,0x00}}
            };

            foreach (ButtonId buttonId in m_buttonIdMap)
            {
                // Undefined positions 0 and 5 have no default entry, so their records are left as
                // read from the device.
                if (buttonId != ButtonId.Undefined)
                {
                    Array.Copy(defaultData[buttonId], 0, profileData, index, 5);
                }
                index += 5;
            }
        }

        /// <summary>
        /// Writes a constant-colour record for each zone in natural zone order (no colourMap),
        /// using the same 191-byte spacing as the constant case of UpdateProfileDataForLed.
        /// </summary>
        private void UpdateProfileDataForLedTest(byte[] profileData, int index)
        {
            for (int i = 0; i < m_sensorSettings.ColourZones.Count; i++)
            {
                profileData[index++] = 0x01;
                profileData[index++] = Convert.ToByte(m_sensorSettings.LedEffect.Brightness);
                profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[i].R);
                profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[i].G);
                profileData[index++] = Convert.ToByte(m_sensorSettings.ColourZones[i].B);
                index += 186;
            }
        }

        /// <summary>
        /// Buttons that got both a programmed command and a feature end up with the feature,
        /// because this runs after the feature mapping write. Their commands are removed from the
        /// matching controls, looked up in ControlAssignments by ButtonId value.
        /// </summary>
        private void UpdateProgrammingPage(List<ButtonId> assignedProgrammingButtonIds, List<ButtonId> assignedFeatureMappingButtonIds)
        {
            IEnumerable<ButtonId> overlappings = assignedProgrammingButtonIds.AsQueryable().Intersect(assignedFeatureMappingButtonIds);
            foreach (ButtonId buttonId in overlappings)
                Saitek.ProfileControl.ProfileOperations.RemoveCommandFromControl(ControlAssignments[(byte)buttonId].Id, (uint)ControlAssignments[(byte)buttonId].Band);
        }

        private void UpdateProfileSettingPage(List<ButtonId> assignedProgrammingButtonIds, List<ButtonId> assignedFeatureMappingButtonIds)
        {
            IEnumerable<ButtonId> overlappings = assignedProgrammingButtonIds.AsQueryable().Intersect(assignedFeatureMappingButtonIds);
        }

        /// <summary>
        /// Classifies an assigned button's command as keyboard (fits one 5-byte record) or macro.
        /// The result is FUNCTIONCODE_INVALID when the section is unassigned, when no command has
        /// the assigned Id, or when the button down block is missing or empty. Only the first
        /// matching command is looked at.
        /// </summary>
        private byte GetProgrammedButtonFunctionCode(ButtonId buttonId, Saitek.ProfileControl.StoredProfiles.Profile storedProfile)
        {
            byte oResult = FUNCTIONCODE_INVALID;

            Saitek.ProfileControl.StoredProfiles.ProgrammableSection programmedButton = storedProfile.ProgrammableSections[(byte)buttonId];
            if (programmedButton.IsAssigned )
            {
                foreach (Saitek.ProfileControl.StoredProfiles.Command command in storedProfile.Commands)
                {
                    if (object.Equals(command.Id, programmedButton.Assignment))
                    {
                        Saitek.ProfileControl.StoredProfiles.ActionBlock actionBlock = command.GetActionBlock(Saitek.ProfileControl.StoredProfiles.ActionBlock.Type.ButtonDown);
                        if (actionBlock == null || actionBlock.Count == 0 || actionBlock.Children.Count == 0)
                        {
                            break;
                        }

                        // Deduplicates by usage as UpdateProfileDataForButtonKeyboard does, so the
                        // counts here match what that method will pack.
                        List<Saitek.ProfileControl.StoredProfiles.Action> actions = actionBlock.Children.GroupBy(a => a.Usage).Select(g => g.First()).ToList();

                        // Any non-keyboard action among the deduplicated ones, such as a mouse
                        // button or a wait, makes the command a macro.
                        int buttonCount = actions.Count(a => a.EndPoint == Saitek.ProfileControl.StoredProfiles.Action.EndPointType.Keyboard);
                        int waitCount = actionBlock.Children.Count(a => a.Timeout != 0);

                        if (buttonCount == actions.Count)
                        {
                            int modifiers = actions.Count(a => a.Usage >= 0xE0 && a.Usage <= 0xE7);
                            int usageCodes = actions.Count(a => a.Usage >= 0x04 && a.Usage <= 0x6E);

                            // Keyboard needs at most four modifiers, at most three keys, no
                            // timeouts, and at least half the raw actions to be distinct usages.
                            // Ctrl+C (4 raw actions, 1 modifier, 1 key: 2 * 2 = 4 ≥ 4) is
                            // keyboard. Tapping A twice (4 raw actions, 1 key: 2 < 4) becomes a
                            // macro, since repeats cannot fit in one record.
                            if (modifiers <= 4 && usageCodes <= 3 && waitCount == 0 && (modifiers + usageCodes) * 2 >= actionBlock.Children.Count)
                            {
                                oResult = FUNCTIONCODE_KEYBOARD;
                            }
                            else
                            {
                                oResult = FUNCTIONCODE_MACRO;
                            }
                        }
                        else
                        {
                            oResult = FUNCTIONCODE_MACRO;
                        }

                        break;
                    }
                }
            }

            return oResult;
        }
    }
}
