namespace RATS3.ViewModels
{
    using System;
    using Saitek.Devices;
    using Saitek.WPF_ControlLib.MVVM;

    /// <summary>
    /// The buttons that cycle, raise and lower the DPI level, kept in the feature map.
    /// </summary>
    public class DpiSwitchViewModel : ViewModelBase
    {
        private readonly FeatureMapping m_featureMap;
        private bool m_isActivated;

        public DpiSwitchViewModel(FeatureMapping featureMap)
        {
            this.m_featureMap = featureMap;
            this.m_featureMap.ReloadMappingData += this.Event_ReloadMappingData;
        }

        public RatS3Interface.ButtonId DpiCycle
        {
            get { return (RatS3Interface.ButtonId)this.m_featureMap.GetFeatureAssignment(FeatureMapping.Id.DpiCycle); }
            set { this.m_featureMap.SetFeatureAssignment((byte)value, FeatureMapping.Id.DpiCycle); }
        }

        public RatS3Interface.ButtonId DpiUp
        {
            get { return (RatS3Interface.ButtonId)this.m_featureMap.GetFeatureAssignment(FeatureMapping.Id.DpiUp); }
            set { this.m_featureMap.SetFeatureAssignment((byte)value, FeatureMapping.Id.DpiUp); }
        }

        public RatS3Interface.ButtonId DpiDown
        {
            get { return (RatS3Interface.ButtonId)this.m_featureMap.GetFeatureAssignment(FeatureMapping.Id.DpiDown); }
            set { this.m_featureMap.SetFeatureAssignment((byte)value, FeatureMapping.Id.DpiDown); }
        }

        /// <summary>
        /// True while the page is shown. The features chosen here then win over programmed
        /// commands on the same button when the profile is applied.
        /// </summary>
        public bool IsActivated
        {
            get { return this.m_isActivated; }
            set
            {
                this.m_isActivated = value;
                if (value)
                    RatS3Interface.Instance.ButtonFor = 2;
            }
        }

        private void Event_ReloadMappingData(object sender, EventArgs e)
        {
            this.OnPropertyChanged(string.Empty);
        }
    }
}
