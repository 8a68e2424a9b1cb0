namespace RATS3.ViewModels
{
    using RATS3.Pages.Programming.PMW3389;
    using Saitek.Devices;
    using Saitek.WPF_ControlLib.MVVM;

    /// <summary>
    /// The precision-aim button, kept in the feature map as sniper mode, and the DPI it holds.
    /// </summary>
    public class PrecisionAimViewModel : ViewModelBase
    {
        private readonly SensorSettings m_settings;
        private bool m_isActivated;

        public PrecisionAimViewModel(SensorSettings settings)
        {
            this.m_settings = settings;
            this.m_settings.FeatureMap.ReloadMappingData += (sender, args) => { this.LoadFromSettings(); };
        }

        public RatS3Interface.ButtonId Button
        {
            get { return (RatS3Interface.ButtonId)this.m_settings.FeatureMap.GetFeatureAssignment(FeatureMapping.Id.SniperMode); }
            set { this.m_settings.FeatureMap.SetFeatureAssignment((byte)value, FeatureMapping.Id.SniperMode); }
        }

        public ushort XValue
        {
            get { return this.m_settings.PrecisionAim.Value.XAxis; }
            set
            {
                this.m_settings.PrecisionAim.Value.XAxis = value;
                this.OnPropertyChanged("XValue");
            }
        }

        public ushort YValue
        {
            get { return this.m_settings.PrecisionAim.Value.YAxis; }
            set
            {
                this.m_settings.PrecisionAim.Value.YAxis = value;
                this.OnPropertyChanged("YValue");
            }
        }

        public bool Linked
        {
            get { return this.m_settings.PrecisionAim.Value.Linked; }
            set
            {
                this.m_settings.PrecisionAim.Value.Linked = value;
                this.OnPropertyChanged("Linked");
            }
        }

        /// <summary>
        /// True while the page is shown. The button chosen here then wins over a programmed
        /// command on it when the profile is applied.
        /// </summary>
        public bool IsActivated
        {
            get { return this.m_isActivated; }
            set
            {
                this.m_isActivated = value;
                if (value)
                    RatS3Interface.Instance.ButtonFor = 3;
            }
        }

        /// <summary>
        /// Shows the stored values again.
        /// </summary>
        public void LoadFromSettings()
        {
            this.OnPropertyChanged(string.Empty);
        }
    }
}
