namespace RATS3.Views
{
    using Saitek.CustomArgs;
    using Saitek.ProfileEvents;
    using System.Windows.Controls;

    /// <summary>
    /// View for changing the DPI multiplier
    /// </summary>
    public partial class DpiMultiplyView : UserControl
    {
        /// <summary>
        /// Creates an instance of DPI multiply view
        /// </summary>
        public DpiMultiplyView()
        {
            // InitializeComponent must run first, since ApplyLocalization writes to the named
            // elements it creates.
            this.InitializeComponent();
            // The view registers for language changes and never unregisters, so the event source
            // keeps a reference to it for as long as that source lives.
            EventsInstance.Events.LanguageChanged.Register(this.Event_LanguageChanged);
            this.ApplyLocalization();
        }

        /// <summary>
        /// Applies localization to all static UI elements 
        /// </summary>
        private void ApplyLocalization()
        {
            this.w_settingsContainer.SettingDescription = "The D.P.I. multiplier gives a greater D.P.I. range for the device at the cost of accuracy. For example"
                                                          + " if the multiply is set to 2 and D.P.I. set to 1000 the output will be 2000.";

            // Localized strings are upper-cased here and again on each language change, so the
            // text always shows in upper case whatever the language.
            this.w_settingsContainer.ResetToFactoryDefaultsContent = Pr0fileEditorForms.Localize.Reset.ToUpper();
            this.w_multiplierLabel.Text = "Multiplier".ToUpper();
            this.TextBlock_Line1.Text = "DPI MULTIPLY";
            this.TextBlock_Line2.Text = Pr0fileEditorForms.Localize.ProfiledSettings.ToUpper();
            this.TextBlock_Line3.Text = Pr0fileEditorForms.Localize.DPIMultiplyDescription;
        }

        /// <summary>
        /// Event triggered when the current language has been changed
        /// </summary>
        private void Event_LanguageChanged(NoArgs argument)
        {
            this.ApplyLocalization();
        }

    }
}
