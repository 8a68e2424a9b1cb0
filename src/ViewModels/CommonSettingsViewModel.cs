namespace RATS3.ViewModels
{
    using System;
    using RATS3.Pages.Programming.PMW3389;
    using Saitek.Branding.Mainstream.Services.UrlLauncher;
    using Saitek.RATPro;
    using Saitek.WPF_ControlLib.MVVM;

    /// <summary>
    /// The settings common to every slot, which are written to the mouse at once rather than kept
    /// in a profile.
    /// </summary>
    public class CommonSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Opens the system's own mouse settings.
        /// </summary>
        private const string WindowsMouseSettingsUrl = "ms-settings:mousetouchpad";

        private readonly SensorSettings m_settings;
        private readonly ProfiledDeviceHardwareService m_hardware;
        private readonly IUrlLauncher m_urlLauncher;
        private LiftHeightSettingVm m_liftHeight;

        public CommonSettingsViewModel(ProfiledDeviceHardwareService hardware)
        {
            this.m_settings = (SensorSettings)RatS3Interface.Instance.GetSensorSettings(RatProInterface.SupportedSensors.PMW3389);
            this.m_hardware = hardware;
            this.m_urlLauncher = new SaitekUrlLauncher();

            this.m_liftHeight = new LiftHeightSettingVm(this.m_settings, (ushort)this.m_settings.SensorData.LiftHeight.Value);
            this.LedBrightness = new LedBrightnessViewModel(hardware);

            this.ResetToFactoryDefaultsCommand = new DelegateCommand(a => this.Command_ResetToFactoryDefaults(), null);
            this.WindowsMouseSettingsCommand = new DelegateCommand(a => this.m_urlLauncher.Launch(WindowsMouseSettingsUrl), null);
        }

        /// <summary>
        /// A new one arrives with each height read from the mouse, so its view is seeded again.
        /// </summary>
        public LiftHeightSettingVm LiftHeight
        {
            get { return this.m_liftHeight; }
            private set { this.Set("LiftHeight", ref this.m_liftHeight, value); }
        }

        public LedBrightnessViewModel LedBrightness { get; private set; }

        public DelegateCommand ResetToFactoryDefaultsCommand { get; private set; }

        public DelegateCommand WindowsMouseSettingsCommand { get; private set; }

        public void Initialize()
        {
            RatS3Interface.Instance.ProfileDeviceUpdated += this.Event_ProfileDeviceUpdated;
        }

        public void Uninitialize()
        {
            RatS3Interface.Instance.ProfileDeviceUpdated -= this.Event_ProfileDeviceUpdated;
        }

        /// <summary>
        /// The lift-off height goes back to its factory value on every slot, and so does the LED
        /// brightness when a mouse is attached.
        /// </summary>
        private void Command_ResetToFactoryDefaults()
        {
            this.LiftHeight = new LiftHeightSettingVm(this.m_settings, (ushort)Saitek.Devices.Sensors.PMW3389.LiftHeight.Distance.Value1);
            this.LiftHeight.ApplyCommand.Execute(null);

            if (this.m_hardware.Device != null)
            {
                this.LedBrightness.FactoryReset();
            }
        }

        /// <summary>
        /// Shows the height the attached mouse uses; an unreadable height leaves the last one.
        /// </summary>
        private void Event_ProfileDeviceUpdated(object sender, EventArgs e)
        {
            Saitek.Devices.Sensors.PMW3389.LiftHeight.Distance distance = RatS3Interface.Instance.GetCurrentLiftHeight();
            if ((ushort)distance != 0xFF)
            {
                this.LiftHeight = new LiftHeightSettingVm(this.m_settings, (ushort)distance);
            }
        }
    }
}
