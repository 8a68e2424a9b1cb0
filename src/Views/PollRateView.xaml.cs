/*
 * Fills the poll rate page's heading lines and the settings container's description and reset
 * texts from localized strings. It does this at construction and again after each language change.
 */
using Pr0fileEditorForms;
using RATS3.ViewModels;
using Saitek;
using Saitek.CustomArgs;
using Saitek.Interfaces;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace RATS3.Views
{
    /// <summary>
    /// Interaction logic for PollRateView.xaml
    /// </summary>
    public partial class PollRateView : UserControl
    {
        public PollRateView()
        {
            InitializeComponent();
            Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            ApplyLocalization();
        }

        private void ApplyLocalization()
        {
            // Only the reset text and the first two heading lines are upper-cased; both
            // descriptions keep the casing of their localized strings.
            w_settingsContainer.SettingDescription = Localize.PollRateDescription;
            w_settingsContainer.ResetContent = Localize.Reset.ToUpper();
            TextBlock_Line1.Text = Localize.PollRate.ToUpper();
            TextBlock_Line2.Text = Localize.ProfiledSettings.ToUpper();
            TextBlock_Line3.Text = Localize.RollRateDescription;
        }

        private void Event_LanguageChanged(NoArgs argument)
        {
            ApplyLocalization();
        }
    }
}
