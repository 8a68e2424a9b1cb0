namespace RATS3.ViewModels
{
    using RATS3.Pages.Programming.PMW3389;
    using Saitek.RATPro;
    using Saitek.WPF_ControlLib.MVVM;

    /// <summary>
    /// The settings kept in each profile: DPI levels, DPI switch buttons, precision aim, poll rate
    /// and angle snap. They are sent with the profile when it is applied.
    /// </summary>
    public class ProfileSettingsViewModel : ViewModelBase
    {
        private readonly SensorSettings m_settings;

        public ProfileSettingsViewModel()
            : base()
        {
            this.m_settings = (SensorSettings)RatS3Interface.Instance.GetSensorSettings(RatProInterface.SupportedSensors.PMW3389);

            // The DPI levels take part in profile save, load and device apply.
            this.Dpi = new DpiViewModel() { SettingReference = this.m_settings.SensorData.DpiValues };
            this.m_settings.AddProfileSetting(this.Dpi);
            this.Dpi.LoadFromSettings();

            this.DpiSwitch = new DpiSwitchViewModel(this.m_settings.FeatureMap);
            this.PrecisionAim = new PrecisionAimViewModel(this.m_settings);

            this.ApplyCommand = new DelegateCommand(a => this.Command_Apply(), null);
            this.ResetToFactoryDefaultsCommand = new DelegateCommand(a => this.Command_ResetToFactoryDefaults(), null);
        }

        public DpiViewModel Dpi { get; private set; }

        public DpiSwitchViewModel DpiSwitch { get; private set; }

        public PrecisionAimViewModel PrecisionAim { get; private set; }

        /// <summary>
        /// One-based: 1 for 1000 Hz to 4 for 125 Hz.
        /// </summary>
        public int PollRate
        {
            get { return (int)this.m_settings.SensorData.PollRate.Value; }
            set
            {
                this.m_settings.SensorData.PollRate.Value = (Saitek.Devices.Sensors.PollRate.Hz)value;
                this.OnPropertyChanged("PollRate");
            }
        }

        public bool AngleSnap
        {
            get { return this.m_settings.SensorData.AngleSnap.Value; }
            set
            {
                this.m_settings.SensorData.AngleSnap.Value = value;
                this.OnPropertyChanged("AngleSnap");
            }
        }

        public DelegateCommand ApplyCommand { get; private set; }

        public DelegateCommand ResetToFactoryDefaultsCommand { get; private set; }

        /// <summary>
        /// Puts every setting back to its factory value and applies it.
        /// </summary>
        private void Command_ResetToFactoryDefaults()
        {
            this.m_settings.ResetToDefaults();
            this.OnPropertyChanged(string.Empty);
            this.PrecisionAim.LoadFromSettings();

            this.Command_Apply();
        }

        /// <summary>
        /// The profile is sent with the settings, as the programming page's apply does.
        /// </summary>
        private void Command_Apply()
        {
            Saitek.Branding.Mainstream.Mainstream.Instance.ExplorerHiddenAutoApply();
        }
    }
}
