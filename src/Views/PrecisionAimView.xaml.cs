/*
 * Localizes the precision aim page, including the button selection control and a single
 * DpiControl. It also keeps the PrecisionAimViewModel's IsActivated flag equal to whether the view
 * is visible. Localization runs at construction, in OnApplyTemplate and on each language change.
 * Selecting a button redraws the button image, and toggling the axis link refreshes only the
 * on/off link label.
 */
using Pr0fileEditorForms;
using RATS3.Pages.Programming.PMW3389;
using RATS3.ViewModels;
using Saitek;
using Saitek.CustomArgs;
using Saitek.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RATS3.Views
{
    /// <summary>
    /// Interaction logic for PrecisionAimView.xaml
    /// </summary>
    public partial class PrecisionAimView : UserControl
    {
        public PrecisionAimView()
        {
            InitializeComponent();
            Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            ApplyLocalization();

            IsVisibleChanged += PrecisionAimView_IsVisibleChanged;
        }

        private void PrecisionAimView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Nothing is recorded when the DataContext is not a PrecisionAimViewModel. The flag is
            // set only when visibility changes, since the constructor does not set it.
            PrecisionAimViewModel vm = (DataContext as PrecisionAimViewModel);
            if (vm != null)
            {
                vm.IsActivated = IsVisible;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ApplyLocalization();
        }

        private void ApplyLocalization()
        {
            w_container.SettingDescription = Localize.PrecisionAimDescription;
            // The button selection control fills in its own strings rather than having this view
            // set them.
            w_buttonSelection.ApplyLocalizationStrings();
            w_container.ResetContent = Localize.Reset.ToUpper();
            w_dpiControl.AxesLabel = Localize.Axes.ToUpper();
            w_dpiControl.AxisLabel = Localize.Axis.ToUpper();
            w_dpiControl.LinkAxisLabel = Localize.LinkAxis.ToUpper();
            w_dpiControl.IsLinkedLabel = w_dpiControl.IsLinked ? Localize.On.ToUpper() : Localize.Off.ToUpper();
            TextBlock_Line1.Text = Localize.PresisionAim.ToUpper();
            TextBlock_Line2.Text = Localize.ProfiledSettings.ToUpper();
            TextBlock_Line3.Text = Localize.PrecisionAimDescription;
        }

        private void Event_LanguageChanged(NoArgs argument)
        {
            ApplyLocalization();
        }

        private void Event_ButtonSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            w_buttonSelection.SetImage(w_precisionButtonImage);
        }

        private void Event_IsLinkedChanged(object sender, RoutedEventArgs e)
        {
            // Uses the same expression as ApplyLocalization but runs it alone, so a link toggle
            // updates this label without relocalizing the rest of the page.
            w_dpiControl.IsLinkedLabel = w_dpiControl.IsLinked ? Localize.On.ToUpper() : Localize.Off.ToUpper();
        }
    }
}
