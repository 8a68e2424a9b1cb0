namespace RATS3.Pages.Programming.PMW3389
{
    using System.Collections.Generic;
    using System.Xml;
    using Saitek.Devices;
    using Saitek.Devices.Sensors;
    using Saitek.Devices.Sensors.PMW3389;
    using Saitek.Devices.Settings;
    using Saitek.RATPro;

    /// <summary>
    /// The PMW3389 mouse's device settings, from which the profile block is built. The pages'
    /// settings register here, so a profile document saves and loads them and a device apply saves
    /// their local edits first.
    /// </summary>
    public class SensorSettings : ISensorSettings
    {
        /// <summary>
        /// The sensor's values.
        /// </summary>
        public class PMW3389SensorData
        {
            public PollRate PollRate { get; } = new PollRate();
            public AngleSnap AngleSnap { get; } = new AngleSnap();
            public LiftHeight LiftHeight { get; } = new LiftHeight();
            public Rotax Rotax { get; } = new Rotax();
            public DpiValues DpiValues { get; } = new DpiValues(4);
        }

        /// <summary>
        /// The DPI held while the precision-aim button is pressed.
        /// </summary>
        public class PrecisionAimSetting
        {
            public DpiValue Value { get; } = new DpiValue();
        }

        private readonly List<IProfileSetting> m_profileSettings = new List<IProfileSetting>();

        public SensorSettings()
        {
            RestoreDefaults();
        }

        #region Properties

        public PMW3389SensorData SensorData { get; } = new PMW3389SensorData();

        public LedEffect LedEffect { get; } = new LedEffect();

        public ColourZones ColourZones { get; } = new ColourZones();

        /// <summary>
        /// The button of each feature, as a ButtonId value; 0xFF when no button carries it.
        /// </summary>
        public FeatureMapping FeatureMap { get; } = new FeatureMapping();

        public PrecisionAimSetting PrecisionAim { get; } = new PrecisionAimSetting();

        #endregion

        #region Public Methods

        public void AddProfileSetting(IProfileSetting setting)
        {
            m_profileSettings.Add(setting);
        }

        /// <summary>
        /// Copies each page's local edits into these settings.
        /// </summary>
        public void SaveProfileSettings()
        {
            foreach (IProfileSetting setting in m_profileSettings)
            {
                setting.SaveToSettings();
            }
        }

        /// <summary>
        /// Restores the factory values and resets each page to them.
        /// </summary>
        public void ResetToDefaults()
        {
            RestoreDefaults();

            foreach (IProfileSetting setting in m_profileSettings)
            {
                setting.Reset();
            }
        }

        /// <summary>
        /// The feature reports that apply every page's setting.
        /// </summary>
        public List<byte[]> ToFeatureBlock()
        {
            List<byte[]> packets = new List<byte[]>();

            foreach (IProfileSetting setting in m_profileSettings)
            {
                packets.AddRange(setting.SetFeaturePackets());
            }

            return packets;
        }

        /// <summary>
        /// Writes each page's setting under parent, without a device write.
        /// </summary>
        public XmlNode Serialize(XmlDocument xmlDoc, XmlNode parent)
        {
            foreach (IProfileSetting setting in m_profileSettings)
            {
                setting.Serialize(xmlDoc, parent);
            }

            return parent;
        }

        /// <summary>
        /// Reads each page's setting from under parent and shows it on its page. False when a
        /// setting is missing.
        /// </summary>
        public bool Deserialize(XmlNode parent)
        {
            bool oResult = true;

            foreach (IProfileSetting setting in m_profileSettings)
            {
                oResult &= setting.Deserialize(parent);
                setting.LoadFromSettings();
            }

            return oResult;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The values a slot holds when it leaves the factory.
        /// </summary>
        private void RestoreDefaults()
        {
            ushort[] dpi = new ushort[] { 800, 1600, 3200, 7200 };

            SensorData.PollRate.Value = PollRate.Hz.Hz1000;
            SensorData.AngleSnap.Value = false;
            SensorData.LiftHeight.Value = LiftHeight.Distance.Value1;
            SensorData.Rotax.Angle = 0;

            for (int i = 0; i < SensorData.DpiValues.Count; i++)
            {
                SensorData.DpiValues[i].XAxis = dpi[i];
                SensorData.DpiValues[i].YAxis = dpi[i];
                SensorData.DpiValues[i].Linked = true;
            }

            LedEffect.CurrentEffectType = LedEffect.EffectType.Constant;
            LedEffect.Speed = 4000;
            LedEffect.Brightness = 255;

            ColourZones.Clear();
            for (int i = 0; i < 4; i++)
            {
                ColourZones.Add(new Colour() { R = 255, G = 0, B = 0 });
            }

            FeatureMap.SetFeatureAssignment((byte)RatS3Interface.ButtonId.DpiButton, FeatureMapping.Id.DpiCycle);
            FeatureMap.SetFeatureAssignment((byte)RatS3Interface.ButtonId.UnSelected, FeatureMapping.Id.DpiUp);
            FeatureMap.SetFeatureAssignment((byte)RatS3Interface.ButtonId.UnSelected, FeatureMapping.Id.DpiDown);
            FeatureMap.SetFeatureAssignment((byte)RatS3Interface.ButtonId.PrecisionAimButton, FeatureMapping.Id.SniperMode);

            PrecisionAim.Value.XAxis = 200;
            PrecisionAim.Value.YAxis = 200;
            PrecisionAim.Value.Linked = true;
        }

        #endregion
    }
}
