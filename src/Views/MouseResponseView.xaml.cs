/*
 * Localizes the mouse response DPI page: the heading lines, the container's reset and description
 * texts, the tab header, and the axis labels on four DpiControl instances, one per DPI mode.
 * Localization runs at construction, again in OnApplyTemplate, and on each language change.
 * Event_LinkedItemChanged refreshes only the four DPI controls, so their on/off link label follows
 * the current IsLinked state.
 */
using Pr0fileEditorForms;
using RATS3.ViewModels;
using Saitek;
using Saitek.CustomArgs;
using Saitek.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RATS3.Views
{
    /// <summary>
    /// Interaction logic for MouseResponseView.xaml
    /// </summary>
    public partial class MouseResponseView : UserControl
    {
        public MouseResponseView()
        {
            InitializeComponent();
            Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            ApplyLocalization();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Runs the same localization again once the template is applied, so every label set in
            // the constructor is written a second time at that point.
            ApplyLocalization();
        }

        private void ApplyLocalization()
        {
            w_container.SettingDescription = Localize.DpiControlDescription;
            w_container.ResetContent = Localize.Reset.ToUpper();
            TextBlock_Line1.Text = Localize.MouseResponseDpi.ToUpper();
            TextBlock_Line2.Text = Localize.ProfiledSettings.ToUpper();
            TextBlock_Line3.Text = Localize.DpiControlDescription;
            w_dpiTabs.Header = Localize.DpiLevel.ToUpper();
            
            DpiControlLocalization(w_dpiControlMode1);
            DpiControlLocalization(w_dpiControlMode2);
            DpiControlLocalization(w_dpiControlMode3);
            DpiControlLocalization(w_dpiControlMode4);
        }

        private void DpiControlLocalization(Saitek.WPF_ControlLib.Mice.DpiControl control)
        {
            control.AxesLabel = Localize.Axes.ToUpper();
            control.AxisLabel = Localize.Axis.ToUpper();
            control.LinkAxisLabel = Localize.LinkAxis.ToUpper();
            // The link label reflects IsLinked at the moment of the call. It stays as it is after
            // the link is toggled until this method runs again, which Event_LinkedItemChanged
            // does.
            control.IsLinkedLabel = control.IsLinked ? Localize.On.ToUpper() : Localize.Off.ToUpper();
        }

        private void Event_LanguageChanged(NoArgs argument)
        {
            ApplyLocalization();
        }

        private void Event_LinkedItemChanged(object sender, RoutedEventArgs e)
        {
            DpiControlLocalization(w_dpiControlMode1);
            DpiControlLocalization(w_dpiControlMode2);
            DpiControlLocalization(w_dpiControlMode3);
            DpiControlLocalization(w_dpiControlMode4);
        }
    }
}
