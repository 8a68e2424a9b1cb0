/*
 * Drives two cascading selectors: the first picks a settings group and the second a page within
 * it. The chosen page's tag decides which of two child views is shown and which panel that view
 * reveals. On load, captions are localized and the second list is built before the selection
 * handlers are attached, so the first pass is routed by a direct call to UpdateComboBox. A
 * language change rewrites the captions of both lists and returns to the group's first page,
 * because each ComboBoxItem caption is a fixed string.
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

    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(SettingsView_Loaded);

            // Register for localization
            EventsInstance.Events.LanguageChanged.Register(new Saitek.Interfaces.Handler<NoArgs>(Event_LanguageChanged));
        }
        
        void SettingsView_Loaded(object sender, RoutedEventArgs e)
        {
            ApplyLocalization();

            // Setup handlers
            ComboBox_First.SelectionChanged += new SelectionChangedEventHandler(ComboBox_First_SelectionChanged);
            // The handlers are attached only after the first ApplyLocalization, so its
            // SelectedIndex change raises no event on load. Later rebuilds do raise
            // SelectionChanged.
            ComboBox_Second.SelectionChanged += new SelectionChangedEventHandler(ComboBox_Second_SelectionChanged);
        }

        /// <summary>
        /// Rebuilding the second list drops its current choice and returns to the first entry of
        /// the group chosen in the first list.
        /// </summary>
        void ApplyLocalization()
        {
            // First
            foreach (ComboBoxItem item in this.ComboBox_First.Items)
            {
                // Items are matched by Tag, not by position, so the order of the first list does
                // not matter here.
                if (item.Tag.Equals("CommonSettings"))
                {
                    item.Content = Localize.CommonSettings.ToUpper();
                    continue;
                }

                if (item.Tag.Equals("ProfiledSettings"))
                {
                    item.Content = Localize.ProfiledSettings.ToUpper();
                    continue;
                }
            }

            // Second            
            ComboBox_Second.Items.Clear();
            // These tags must match the cases in UpdateComboBox and in SetIndexByTag, or the choice
            // shows no panel.
            ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.MouseResponseDpi.ToUpper(), Tag = "w_dpiTab" });
            ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.DpiSwitch.ToUpper(), Tag = "w_dpiSwitchTab" });
            ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.PrecisionAim.ToUpper(), Tag = "w_precisionAim" });
            ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.PollRate.ToUpper(), Tag = "w_pollRateTab" });
            ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.AngleSnap.ToUpper(), Tag = "w_angleSnap" });

            // Select The First
            ComboBox_Second.SelectedIndex = 0;

            // The shared group lists its own entries instead.
            if (((ComboBoxItem)ComboBox_First.SelectedItem).Tag.Equals("CommonSettings"))
                ComboBox_First_SelectionChanged(ComboBox_First, null);

            // Update
            UpdateComboBox();
        }

        void Event_LanguageChanged(NoArgs argument)
        {
            // Apply
            ApplyLocalization();
        }

        void ComboBox_Second_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the list in ApplyLocalization or ComboBox_First_SelectionChanged raises
            // SelectionChanged with nothing selected. UpdateComboBox would throw on a null item,
            // so that event is ignored.
            if (ComboBox_Second.SelectedItem == null) return;
            UpdateComboBox();
        }

        void UpdateComboBox()
        {
            // Needs a selected item with a non-null Tag. Every caller either checks for a
            // selection or has just set SelectedIndex to 0.
            string tag = ((ComboBoxItem)ComboBox_Second.SelectedItem).Tag.ToString();

            switch (tag)
			{
                case "w_dpiTab":
                case "w_dpiSwitchTab":
                case "w_dpiMultiplyTab":
                case "w_precisionAim":
                case "w_pollRateTab":
                case "w_angleSnap":
                    // Profiled tags show ProfileSettings_View and hide the shared view. For
                    // example, "w_pollRateTab" makes ProfileSettings_View visible and reveals its
                    // poll-rate panel.
                    CommonSettings_View.Visibility = System.Windows.Visibility.Collapsed;
                    ProfileSettings_View.Visibility = System.Windows.Visibility.Visible;
                    ProfileSettings_View.SetIndexByTag(tag);
					break;
                
                case "w_liftHeight":
                case "w_ledBrightness":
                case "w_rotax":
                    // Shared tags do the reverse and hand the tag to CommonSettings_View.
                    CommonSettings_View.Visibility = System.Windows.Visibility.Visible;
                    ProfileSettings_View.Visibility = System.Windows.Visibility.Collapsed;
                    CommonSettings_View.SetIndexByTag(tag);
                    break;

				// An unrecognized tag changes nothing and leaves whichever view was last shown.
				default:				
					break;
			}
        }

        void ComboBox_First_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The event arguments are never read, which is why ApplyLocalization can pass null. A
            // first list with no selection would throw here.
            string tag = ((ComboBoxItem)ComboBox_First.SelectedItem).Tag.ToString();
            switch (tag)
            {
                case "ProfiledSettings":
                    // Once the handlers are attached, rebuilding the list and selecting index 0
                    // raises SelectionChanged, so the matching view is updated through
                    // ComboBox_Second_SelectionChanged.
                    ComboBox_Second.Items.Clear();
                    ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.MouseResponseDpi.ToUpper(), Tag = "w_dpiTab" });
                    ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.DpiSwitch.ToUpper(), Tag = "w_dpiSwitchTab" });
                    ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.PrecisionAim.ToUpper(), Tag = "w_precisionAim" });
                    ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.PollRate.ToUpper(), Tag = "w_pollRateTab" });
                    ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.AngleSnap.ToUpper(), Tag = "w_angleSnap" });
                    ComboBox_Second.SelectedIndex = 0;
                    break;

                case "CommonSettings":
                    ComboBox_Second.Items.Clear();
                    // The shared group lists a single page, the lift-off height.
                    ComboBox_Second.Items.Add(new ComboBoxItem() { Content = Localize.LiftOffHeight.ToUpper(), Tag = "w_liftHeight" });
                    ComboBox_Second.SelectedIndex = 0;
                    break;
                    
                default:
                    break;
            }
        }
    }
}
