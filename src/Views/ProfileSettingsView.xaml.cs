/*
 * Shows one profiled mouse-settings panel at a time and keeps the captions of its Apply and reset
 * buttons in the current language. The constructor subscribes to the shared language-changed
 * event. Captions are set once the template is applied and again on each language change.
 * SetIndexByTag takes a tag from the settings selector, hides every panel, then reveals the
 * matching one and chooses which of the two button pairs is shown.
 */
namespace RATS3.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Saitek;
    using Saitek.CustomArgs;
    using Saitek.ProfileEvents;
    using Pr0fileEditorForms;

    public partial class ProfileSettingsView : UserControl
    {
        public ProfileSettingsView()
        {
            InitializeComponent();

            // Register for localization
            EventsInstance.Events.LanguageChanged.Register(new Saitek.Interfaces.Handler<NoArgs>(Event_LanguageChanged));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Sets the captions when the view is first displayed; later changes arrive through
            // Event_LanguageChanged.
            ApplyLocalization();
        }

        void ApplyLocalization()
        {
            // The plain and the bordered button pairs both get the same upper-cased captions,
            // since SetIndexByTag may show either pair.
            this.Button_ApplyCommand.Content = Localize.Apply.ToUpper();
            this.Button_ResetMouseCommand.Content = Localize.ResetToFactoryDefaults.ToUpper();

            this.ButtonBorder_ApplyCommand.Content = Localize.Apply.ToUpper();
            this.ButtonBorder_ResetMouseCommand.Content = Localize.ResetToFactoryDefaults.ToUpper();
        }

        /// <summary>
        /// Called through the shared event, so it runs on every language change while this view is
        /// registered.
        /// </summary>
        void Event_LanguageChanged(NoArgs argument)
        {
            // Apply
            ApplyLocalization();
        }

        void Event_Reset_Click(object sender, RoutedEventArgs e)
        {
            throw new NotSupportedException();
        }

        public void SetIndexByTag(string tag)
        {
            // Everything is reset first so that only the panel for the new tag stays visible. An
            // unknown tag leaves all six panels hidden and the plain buttons shown.
            w_dpiTab.Visibility = System.Windows.Visibility.Collapsed;
            w_dpiSwitchTab.Visibility = System.Windows.Visibility.Collapsed;
            w_dpiMultiplyTab.Visibility = System.Windows.Visibility.Collapsed;
            w_precisionAim.Visibility = System.Windows.Visibility.Collapsed;
            w_pollRateTab.Visibility = System.Windows.Visibility.Collapsed;
            w_angleSnap.Visibility = System.Windows.Visibility.Collapsed;

            Button_ApplyCommand.Visibility = System.Windows.Visibility.Visible;
            Button_ResetMouseCommand.Visibility = System.Windows.Visibility.Visible;

            ButtonBorder_ApplyCommand.Visibility = System.Windows.Visibility.Collapsed;
            ButtonBorder_ResetMouseCommand.Visibility = System.Windows.Visibility.Collapsed;

            switch (tag)
            {
                // The DPI, DPI-multiply and precision-aim panels swap the plain buttons for the
                // bordered pair. For example, "w_dpiTab" ends with only w_dpiTab,
                // ButtonBorder_ApplyCommand and ButtonBorder_ResetMouseCommand visible.
                case "w_dpiTab":
                    w_dpiTab.Visibility = System.Windows.Visibility.Visible;
                    Button_ApplyCommand.Visibility = System.Windows.Visibility.Collapsed;
                    Button_ResetMouseCommand.Visibility = System.Windows.Visibility.Collapsed;
                    ButtonBorder_ApplyCommand.Visibility = System.Windows.Visibility.Visible;
                    ButtonBorder_ResetMouseCommand.Visibility = System.Windows.Visibility.Visible;
                    break;

                // This panel, like the poll-rate and angle-snap panels, keeps the plain buttons
                // set above.
                case "w_dpiSwitchTab":
                    w_dpiSwitchTab.Visibility = System.Windows.Visibility.Visible;
                    break;

                case "w_dpiMultiplyTab":
                    w_dpiMultiplyTab.Visibility = System.Windows.Visibility.Visible;
                    Button_ApplyCommand.Visibility = System.Windows.Visibility.Collapsed;
                    Button_ResetMouseCommand.Visibility = System.Windows.Visibility.Collapsed;
                    ButtonBorder_ApplyCommand.Visibility = System.Windows.Visibility.Visible;
                    ButtonBorder_ResetMouseCommand.Visibility = System.Windows.Visibility.Visible;
                    break;

                case "w_precisionAim":
                    w_precisionAim.Visibility = System.Windows.Visibility.Visible;
                    Button_ApplyCommand.Visibility = System.Windows.Visibility.Collapsed;
                    Button_ResetMouseCommand.Visibility = System.Windows.Visibility.Collapsed;
                    ButtonBorder_ApplyCommand.Visibility = System.Windows.Visibility.Visible;
                    ButtonBorder_ResetMouseCommand.Visibility = System.Windows.Visibility.Visible;
                    break;

                case "w_pollRateTab":
                    w_pollRateTab.Visibility = System.Windows.Visibility.Visible;
                    break;

                case "w_angleSnap":
                    w_angleSnap.Visibility = System.Windows.Visibility.Visible;
                    break;

                default:
                    break;
            }
        }
    }
}
