namespace RATS3.ViewModels
{
    using System;
    using RATS3.Pages.Programming.PMW3389;
    using Saitek.Devices.Sensors.PMW3389;
    using Saitek.WPF_ControlLib.MVVM;

    /// <summary>
    /// The lift-off height, common to every slot: applying it writes all four slots, or starts a
    /// calibration on the surface.
    /// </summary>
    public class LiftHeightSettingVm : ViewModelBase
    {
        private readonly SensorSettings m_settings;
        private ushort m_value;

        public LiftHeightSettingVm(SensorSettings settings, ushort value)
        {
            this.m_settings = settings;
            this.m_value = value;
            this.ApplyCommand = new DelegateCommand(a => this.Command_Apply(), null);
        }

        /// <summary>
        /// Raised after the height has been applied or the calibration started.
        /// </summary>
        public event EventHandler ValueAppliedEvent;

        /// <summary>
        /// A LiftHeight.Distance value.
        /// </summary>
        public ushort Value
        {
            get { return this.m_value; }
            set { this.Set("Value", ref this.m_value, value); }
        }

        public DelegateCommand ApplyCommand { get; private set; }

        private void Command_Apply()
        {
            LiftHeight.Distance distance = (LiftHeight.Distance)this.Value;
            this.m_settings.SensorData.LiftHeight.Value = distance;

            if (distance == LiftHeight.Distance.CALIBRATE)
            {
                RatS3Interface.Instance.StartCalibrate();
            }
            else
            {
                RatS3Interface.Instance.SetLiftHeight();
            }

            if (this.ValueAppliedEvent != null)
            {
                this.ValueAppliedEvent(this, EventArgs.Empty);
            }
        }
    }
}
