/*
 * Connects the lift-off height widget to a LiftHeightSettingVm taken from the DataContext, and to
 * calibration events from the shared RatS3Interface instance. Each distance picked in the widget
 * is written to the view model as a ushort. When the view model reports an apply, the widget's
 * calibration state is set by whether CALIBRATE is the selected distance. Calibration start,
 * success and failure events move the widget between CALIBRATING, CALIBRATED and NOT_CALIBRATED.
 * The labels and the container's apply, reset and description texts are localized at construction
 * and on each language change.
 */
using Pr0fileEditorForms;
using RATS3.ViewModels;
using Saitek;
using Saitek.Branding.Mainstream;
using Saitek.CustomArgs;
using Saitek.Devices.Sensors.PMW3389;
using Saitek.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace RATS3.Views
{
    /// <summary>
    /// Interaction logic for LiftHeightView.xaml
    /// </summary>
    public partial class LiftHeightView : UserControl
    {
        public LiftHeightView()
        {
            InitializeComponent();
            Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            w_liftHeight.ValueChangeEvent += W_liftHeight_ValueChangeEvent;
            ApplyLocalization();

            DataContextChanged += LiftHeightView_DataContextChanged;

            // None of the three calibration handlers touches the widget directly. Each queues its
            // state change on the widget's Dispatcher, so the change runs on the thread that owns
            // the widget.
            RatS3Interface.Instance.CalibrateStarted += Event_CalibrateStarted;
            RatS3Interface.Instance.CalibrateSucceeded += Event_CalibrateSucceeded;
            RatS3Interface.Instance.CalibrateFailed += Event_CalibrateFailed;
        }

        private void LiftHeightView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The view model this view followed before stops reporting its applies here.
            LiftHeightSettingVm old = (e.OldValue as LiftHeightSettingVm);
            if (old != null)
                old.ValueAppliedEvent -= Vm_ValueAppliedEvent;

            LiftHeightSettingVm vm = (DataContext as LiftHeightSettingVm);
            if (vm != null)
            {
                vm.ValueAppliedEvent += Vm_ValueAppliedEvent;
                // The widget starts from the stored value, cast from the view model's numeric
                // Value to a LiftHeight.Distance. It shows as not calibrated until an apply or a
                // calibration event says otherwise.
                w_liftHeight.Value = (LiftHeight.Distance)vm.Value;
                w_liftHeight.SetCALIBRATState(LiftHeight_PMW3389.CALIBRATState.NOT_CALIBRATED);
            }                
        }

        private void Vm_ValueAppliedEvent(object sender, EventArgs e)
        {
            // After an apply, only a CALIBRATE selection counts as calibrated; applying any other
            // distance resets the state to NOT_CALIBRATED.
            if (w_liftHeight.Value == LiftHeight.Distance.CALIBRATE)
            {
                w_liftHeight.SetCALIBRATState(LiftHeight_PMW3389.CALIBRATState.CALIBRATED);                
            }
            else
            {
                w_liftHeight.SetCALIBRATState(LiftHeight_PMW3389.CALIBRATState.NOT_CALIBRATED);
            }            
        }

        private void W_liftHeight_ValueChangeEvent(LiftHeight.Distance val)
        {
            LiftHeightSettingVm vm = DataContext as LiftHeightSettingVm;
            // With no LiftHeightSettingVm bound, the pick stays in the widget only and nothing is
            // stored.
            if (vm != null)
            {
                vm.Value = (ushort)val;
            }
        }

        private void ApplyLocalization()
        {
            TextBlock_Line1.Text = Localize.LiftOffHeight.ToUpper();
            TextBlock_Line2.Text = Localize.CommonSettings.ToUpper();
            TextBlock_Line3.Text = Localize.CommonSettingsDescription;
            w_container.ApplyContent = Localize.Apply.ToUpper();
            // The description template gets three arguments: the localized Off word and the
            // literal offsets "+2" and "+3".
            w_container.SettingDescription = string.Format(Localize.LiftOffHeightDescription, Localize.Off, "+2", "+3");
            w_container.ResetContent = Localize.Reset.ToUpper();
        }

        private void Event_LanguageChanged(NoArgs argument)
        {
            ApplyLocalization();
        }

        private void Event_CalibrateStarted(object sender, EventArgs e)
        {
            w_liftHeight.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => 
            {                
                w_liftHeight.SetCALIBRATState(LiftHeight_PMW3389.CALIBRATState.CALIBRATING);
            }));
            
        }
        private void Event_CalibrateSucceeded(object sender, EventArgs e)
        {
            w_liftHeight.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => 
            {                
                w_liftHeight.SetCALIBRATState(LiftHeight_PMW3389.CALIBRATState.CALIBRATED);
            }));            
        }
        private void Event_CalibrateFailed(object sender, EventArgs e)
        {
            w_liftHeight.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => 
            {                
                w_liftHeight.SetCALIBRATState(LiftHeight_PMW3389.CALIBRATState.NOT_CALIBRATED);
            }));            
        }
    }
}
