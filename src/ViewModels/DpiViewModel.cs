/*
 * Holds an editable copy of four DPI modes, each with X and Y values and a linked flag, alongside
 * a four-entry DpiValues reference that stands for the profile's settings. The view binds to the
 * local copies through ModeOne to ModeFour, which start at 800, 1600, 3200 and 7200.
 * LoadFromSettings copies the reference into the local copies, and SaveToSettings copies them
 * back. SettingReference must be assigned before loading, saving, serializing or building packets,
 * since each of those reads it. The Reset command reverts edits to the reference and is enabled
 * only while the two differ.
 */
namespace RATS3.ViewModels
{
    using Saitek.Branding.Mainstream.Models.Device;
    using Saitek.Devices.Sensors;
    using Saitek.RATPro;
    using Saitek.WPF_ControlLib.MVVM;
    using System.Collections.Generic;
    using System.Xml;

    public class DpiViewModel : ViewModelBase, IProfileSetting
    {
        /// <summary>
        /// Factory defaults used by the constructor and Reset. They are copied field by field
        /// rather than shared, so editing a mode never alters these values.
        /// </summary>
        static readonly private ObservableDpiValue DefaultModeOne = new ObservableDpiValue(800, 800, true);
        static readonly private ObservableDpiValue DefaultModeTwo = new ObservableDpiValue(1600, 1600, true);
        static readonly private ObservableDpiValue DefaultModeThree = new ObservableDpiValue(3200, 3200, true);
        static readonly private ObservableDpiValue DefaultModeFour = new ObservableDpiValue(7200, 7200, true);

        /// <summary>
        /// Local, bindable mode values in order one to four. The list always has four entries, and
        /// the Mode properties and the reference loops index it by position.
        /// </summary>
        private List<ObservableDpiValue> m_localValues;
        /// <summary>
        /// Profile-side values that the local modes are compared with and synced to. It is null
        /// until SettingReference is set.
        /// </summary>
        private DpiValues m_settingsReference;

        public bool DeviceAvailable
        {
            // True while a profile device is present. The constructor re-raises this on every
            // ProfileDeviceUpdated event so bindings refresh.
            get { return RatS3Interface.Instance.ProfileDevice != null; }
        }

        public bool IsDifferentFromProfile
        {
            get
            {
                // With no reference there is nothing to compare, so the Reset command stays
                // disabled.
                if (this.SettingReference == null)
                    return false;

                // Loops over the reference's count, which the setter keeps at four, so each index
                // matches a local mode. Any differing linked flag or axis value counts: mode two
                // at 1600/1600 against a reference of 1600/1800 returns true.
                for (int i = 0; i < m_settingsReference.Count; ++i)
                {
                    if (
                        (m_settingsReference[i].Linked != this.m_localValues[i].Linked) ||
                        (m_settingsReference[i].XAxis != this.m_localValues[i].XValue) ||
                        (m_settingsReference[i].YAxis != this.m_localValues[i].YValue))
                        return true;
                }

                return false;
            }
        }

        public ObservableDpiValue ModeOne
        {
            get { return this.m_localValues[0]; }
        }

        public ObservableDpiValue ModeTwo
        {
            get { return this.m_localValues[1]; }
        }

        public ObservableDpiValue ModeThree
        {
            get { return this.m_localValues[2]; }
        }

        public ObservableDpiValue ModeFour
        {
            get { return this.m_localValues[3]; }
        }

        public DelegateCommand ResetCommand
        {
            get;
            private set;
        }

        public DpiValues SettingReference
        {
            get
            {
                return m_settingsReference;
            }
            set
            {
                // Assigning the same instance does nothing.
                if (m_settingsReference == value)
                    return;

                // A reference without exactly four entries is ignored and the previous one is
                // kept, since every loop pairs its entries with the four local modes.
                if (value.Count != 4)
                    return;

                m_settingsReference = value;
            }
        }

        public DpiViewModel()
            : base()
        {
            // Executing Reset reloads from the reference, discarding local edits; whether it is
            // enabled follows IsDifferentFromProfile.
            this.ResetCommand = new DelegateCommand((a) => this.LoadFromSettings(), (p) => this.IsDifferentFromProfile);

            this.m_localValues = new List<ObservableDpiValue>()
            {
                new ObservableDpiValue(DefaultModeOne.XValue, DefaultModeOne.YValue, DefaultModeOne.Linked),
                new ObservableDpiValue(DefaultModeTwo.XValue, DefaultModeTwo.YValue, DefaultModeTwo.Linked),
                new ObservableDpiValue(DefaultModeThree.XValue, DefaultModeThree.YValue, DefaultModeThree.Linked),
                new ObservableDpiValue(DefaultModeFour.XValue, DefaultModeFour.YValue, DefaultModeFour.Linked)
            };

            foreach (ObservableDpiValue item in this.m_localValues)
            {
                // Any edit to a mode re-evaluates whether Reset can run.
                item.PropertyChanged += (sender, args) => { this.ResetCommand.RaiseCanExecuteChanged(); };
            }

            RatS3Interface.Instance.ProfileDeviceUpdated += (sender, args) => { this.OnPropertyChanged("DeviceAvailable"); };
        }

        public void ApplyLocalizationStrings()
        {
            // Always throws NotSupportedException, so callers must not invoke it.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Restores the four factory modes and notifies the view for each Mode property. It then
        /// writes the defaults into the reference through SaveToSettings, so SettingReference must
        /// already be set.
        /// </summary>
        public void Reset()
        {
            this.m_localValues[0].Linked = DefaultModeOne.Linked;
            this.m_localValues[0].XValue = DefaultModeOne.XValue;
            this.m_localValues[0].YValue = DefaultModeOne.YValue;

            this.m_localValues[1].Linked = DefaultModeTwo.Linked;
            this.m_localValues[1].XValue = DefaultModeTwo.XValue;
            this.m_localValues[1].YValue = DefaultModeTwo.YValue;

            this.m_localValues[2].Linked = DefaultModeThree.Linked;
            this.m_localValues[2].XValue = DefaultModeThree.XValue;
            this.m_localValues[2].YValue = DefaultModeThree.YValue;

            this.m_localValues[3].Linked = DefaultModeFour.Linked;
            this.m_localValues[3].XValue = DefaultModeFour.XValue;
            this.m_localValues[3].YValue = DefaultModeFour.YValue;

            this.OnPropertyChanged("ModeOne");
            this.OnPropertyChanged("ModeTwo");
            this.OnPropertyChanged("ModeThree");
            this.OnPropertyChanged("ModeFour");

            this.SaveToSettings();
        }

        public XmlNode Serialize(
            XmlDocument xmlDoc,
            XmlNode parent)
        {
            // Writes the reference, not the local copies, so edits not yet saved are left out of
            // the XML.
            return SensorExtensions.Serialize(this.SettingReference, xmlDoc, parent);
        }

        public bool Deserialize(
            XmlNode parent)
        {
            // Finds the child node by the reference's own XML tag and loads it into the reference.
            // The local modes keep their values until LoadFromSettings runs.
            return SensorExtensions.Deserialize(this.SettingReference, Saitek.Helpers.Xml.FindNode(parent, this.SettingReference.XmlTag()));
        }

        /// <summary>
        /// Generate a list of HID SetFeature packets that are required to re-apply this setting.
        /// </summary>
        /// <returns></returns>
        public List<byte[]> SetFeaturePackets()
        {
            List<byte[]> packets = new List<byte[]>();

            // One extra byte holds the leading report ID 18, and the reference is serialized from
            // offset 1. A reference Size of n therefore gives an n + 1 byte packet.
            byte[] dpiPacket = new byte[SettingReference.Size + 1];

            dpiPacket[0] = 18;
            SettingReference.Serialize(ref dpiPacket, 1);

            packets.Add(dpiPacket);
            return packets;
        }

        /// <summary>
        /// Reload values from the associated hardware settings.
        /// </summary>
        public void LoadFromSettings()
        {
            // Copies each reference entry into the matching local mode, then raises change for all
            // four Mode properties so bindings on a whole mode re-read it.
            for (int i = 0; i < m_settingsReference.Count; ++i)
            {
                this.m_localValues[i].Linked = m_settingsReference[i].Linked;
                this.m_localValues[i].XValue = m_settingsReference[i].XAxis;
                this.m_localValues[i].YValue = m_settingsReference[i].YAxis;
            }
            this.OnPropertyChanged("ModeOne");
            this.OnPropertyChanged("ModeTwo");
            this.OnPropertyChanged("ModeThree");
            this.OnPropertyChanged("ModeFour");
        }

        /// <summary>
        /// Save local values back to the associated hardware settings.
        /// </summary>
        public void SaveToSettings()
        {
            // Does the reverse of LoadFromSettings: the local values overwrite the reference.
            // Nothing is sent to the device here; SetFeaturePackets builds that separately.
            for (int i = 0; i < m_settingsReference.Count; ++i)
            {
                this.m_settingsReference[i].Linked = m_localValues[i].Linked;
                this.m_settingsReference[i].XAxis = this.m_localValues[i].XValue;
                this.m_settingsReference[i].YAxis = this.m_localValues[i].YValue;
            }
        }
    }
}
