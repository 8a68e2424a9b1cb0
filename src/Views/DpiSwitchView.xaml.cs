namespace RATS3.Views
{
    using Saitek.CustomArgs;
    using Saitek.ProfileEvents;
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// View for editing the dpi switches
    /// </summary>
    public partial class DpiSwitchView : UserControl
    {
        /// <summary>
        /// Creates an instance of DPI switch view
        /// </summary>
        public DpiSwitchView()
        {
            // The language handler is registered before the first localization call, so a language
            // change after this point reaches ApplyLocalization through the handler.
            this.InitializeComponent();
            EventsInstance.Events.LanguageChanged.Register(this.Event_LanguageChanged);
            this.ApplyLocalization();
            this.IsVisibleChanged += this.DpiSwitchView_IsVisibleChanged;
        }

        /// <summary>
        /// Keeps the view model's IsActivated equal to the view's visibility, so the view model can
        /// tell when the panel is on screen.
        /// </summary>
        void DpiSwitchView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the DataContext is null or is not a DpiSwitchViewModel, the change is ignored
            // and nothing is tracked.
            var viewModel = this.DataContext as DpiSwitchViewModel;
            if (viewModel != null)
                viewModel.IsActivated = this.IsVisible;
        }

        /// <summary>
        /// Applies localization to all static UI elements 
        /// </summary>
        private void ApplyLocalization()
        {
            this.w_container.SettingDescription = Pr0fileEditorForms.Localize.DpiButtons_FeatureMap_Description;
            this.w_container.ResetToFactoryDefaultsContent = Pr0fileEditorForms.Localize.Reset.ToUpper();

            this.w_dpiCycleLabel.Text = Pr0fileEditorForms.Localize.DpiCycle.ToUpper();
            this.w_dpiUpLabel.Text = "D.P.I. UP";
            this.w_dpiDownLabel.Text = "D.P.I. DOWN";

            // Each ButtonComboBox also holds text of its own, so it has to be relocalized here
            // along with the labels.
            this.w_dpiCycleSelection.ApplyLocalizationStrings();
            this.w_dpiUpSelection.ApplyLocalizationStrings();
            this.w_dpiDownSelection.ApplyLocalizationStrings();

            this.TextBlock_Line1.Text = Pr0fileEditorForms.Localize.DpiSwitch.ToUpper();
            this.TextBlock_Line2.Text = Pr0fileEditorForms.Localize.ProfiledSettings.ToUpper();
            this.TextBlock_Line3.Text = Pr0fileEditorForms.Localize.DpiButtons_FeatureMap_Description;
        }

        /// <summary>
        /// Event triggered when the current language has been changed
        /// </summary>
        private void Event_LanguageChanged(NoArgs argument)
        {
            this.ApplyLocalization();
        }

        /// <summary>
        /// Event triggered when the dpi cycle selection has changed
        /// </summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">Event arguments</param>
        private void Event_DpiCycleSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each handler refreshes only the picture beside its own combo box, so the three
            // button choices are shown independently.
            this.w_dpiCycleSelection.SetImage(this.w_dpiCycleImage);
        }

        /// <summary>
        /// Event triggered when the dpi up selection has changed
        /// </summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">Event arguments</param>
        private void Event_DpiUpSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.w_dpiUpSelection.SetImage(this.w_dpiUpImage);
        }

        /// <summary>
        /// Event triggered when the dpi down selection has changed
        /// </summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">Event arguments</param>
        private void Event_DpiDownSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.w_dpiDownSelection.SetImage(this.w_dpiDownImage);
        }
    }
}
