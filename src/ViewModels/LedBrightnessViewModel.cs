namespace RATS3.ViewModels
{
    using Saitek.Branding.Mainstream.Services.Hardware;
    using Saitek.Devices;
    using Saitek.Devices.Settings;
    using Saitek.RATPro;
    using Saitek.WPF_ControlLib.MVVM;

    /// <summary>
    /// Class to handle LED brightness.
    /// </summary>
    public class LedBrightnessViewModel : ViewModelBase
    {
        /// <summary>
        /// The two brightness slots are 0 for the DPI indicator and 1 for the mode indicator.
        /// </summary>
        private const byte DefaultBrightness = 255;
        private const ushort DpiIndex = 0;
        private const ushort ModeIndex = 1;

        private readonly ProfiledDeviceHardwareService m_hardware;

        private byte m_dpiBrightness;
        private byte m_modeBrightness;
        private LedBrightness m_settingsReference;

        public LedBrightnessViewModel()
            : this(new RatS3ProfiledDeviceHardwareService())
        {
        }

        public LedBrightnessViewModel(ProfiledDeviceHardwareService hardware)
        {
            this.m_hardware = hardware;
            this.m_hardware.HardwareChanged += this.Event_DeviceStateChanged;
            
            // Apply stays enabled while there is no hardware reference, since a null reference
            // counts as different. Reset needs a reference to go back to.
            this.ApplyCommand = new DelegateCommand(a => this.Command_Apply(), p => this.IsDifferentFromHardware);
            this.ResetCommand = new DelegateCommand(a => this.Command_Reset(), p => this.m_settingsReference != null && this.IsDifferentFromHardware);
        }

        /// <summary>
        /// Return the DPI brightness control value.
        /// </summary>
        public int DpiBrightness
        {
            get { return this.m_dpiBrightness; }
            // Values outside 0..255 are truncated by the byte cast, so 256 is stored as 0.
            set { this.Set("DpiBrightness", ref this.m_dpiBrightness, (byte)value); }
        }

        /// <summary>
        /// Return the mode brightness control value.
        /// </summary>
        public int ModeBrightness
        {
            get { return this.m_modeBrightness; }
            set { this.Set("ModeBrightness", ref this.m_modeBrightness, (byte)value); }
        }

        public bool IsDifferentFromHardware
        {
            get
            {
                return this.m_settingsReference == null ||
                    (this.m_settingsReference[DpiIndex] != this.m_dpiBrightness ||
                    this.m_settingsReference[ModeIndex] != this.m_modeBrightness);
            }
        }

        public DelegateCommand ApplyCommand
        {
            get;
            private set;
        }

        public DelegateCommand ResetCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Called by settings View to reset values to the factory default values.
        /// </summary>
        public void FactoryReset()
        {
            this.DpiBrightness = DefaultBrightness;
            this.ModeBrightness = DefaultBrightness;

            // Defaults are written to the device straight away instead of only being staged.
            this.Command_Apply();
        }

        /// <summary>
        /// Allow base class to raise change notifications.
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Every property change re-evaluates both buttons, which is why the setters do not
            // raise them themselves.
            this.ApplyCommand.RaiseCanExecuteChanged();
            this.ResetCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Update local settings based on current control state (assumes control values are correct).
        /// </summary>
        private void SaveToSettings()
        {
            if (this.m_settingsReference == null)
            {
                this.m_settingsReference = new LedBrightness();
                this.m_settingsReference.Add(0);
                this.m_settingsReference.Add(0);
            }

            this.m_settingsReference[DpiIndex] = (byte)this.DpiBrightness;
            this.m_settingsReference[ModeIndex] = (byte)this.ModeBrightness;
        }

        /// <summary>
        /// Save local settings to the device if we can.
        /// </summary>
        private void Command_Apply()
        {
            // The control values are written from a copy; the extra byte holds report ID 12.
            LedBrightness values = new LedBrightness { this.m_dpiBrightness, this.m_modeBrightness };
            byte[] buffer = new byte[values.Size + 1];

            buffer[0] = 12;

            values.Serialize(ref buffer, 1);

            // Only when a device takes the values (SetFeature returns 0) do they become the
            // hardware reference, and the device is asked to persist them.
            if (this.m_hardware.Device != null && this.m_hardware.Device.SetFeature(buffer) == 0)
            {
                this.SaveToSettings();
                this.m_hardware.SaveToDevice();
            }

            this.ApplyCommand.RaiseCanExecuteChanged();
            this.ResetCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Undo local control changes.
        /// </summary>
        private void Command_Reset()
        {
            this.DpiBrightness = this.m_settingsReference[DpiIndex];
            this.ModeBrightness = this.m_settingsReference[ModeIndex];
        }

        private void Event_DeviceStateChanged(object sender, System.EventArgs e)
        {
            if (this.m_hardware.Device == null)
            {
                this.ModeBrightness = DefaultBrightness;
                this.DpiBrightness = DefaultBrightness;
                this.SaveToSettings();
            }
            else
            {
                byte[] buffer = this.m_hardware.Device.GetFeature(12);

                if (this.m_settingsReference == null)
                    this.m_settingsReference = new LedBrightness();

                // Forces exactly two slots so both fixed indices are valid, whatever state was
                // left before.
                if (this.m_settingsReference.Count != 2)
                {
                    this.m_settingsReference.Clear();
                    this.m_settingsReference.Add(0);
                    this.m_settingsReference.Add(0);
                }

                if (buffer != null)
                {
                    // The two bytes read after the report ID become the hardware reference and
                    // then the control values, so both buttons start disabled.
                    LedBrightness hwValues = LedBrightness.Deserialize(buffer, 1, 2);

                    this.m_settingsReference[DpiIndex] = hwValues[DpiIndex];
                    this.m_settingsReference[ModeIndex] = hwValues[ModeIndex];
                    this.DpiBrightness = this.m_settingsReference[DpiIndex];
                    this.ModeBrightness = this.m_settingsReference[ModeIndex];
                }
                else
                {
                    // When the read fails, the controls fall back to defaults and the reference is
                    // made to match them.
                    this.ModeBrightness = DefaultBrightness;
                    this.DpiBrightness = DefaultBrightness;
                    this.SaveToSettings();
                }
            }
        }
    }
}
