/*
 * Fills the LED brightness page's three heading text blocks from the localized string table. It
 * does this once at construction and again whenever the profile events report a language change.
 */
using Pr0fileEditorForms;
using RATS3.ViewModels;
using Saitek;
using Saitek.CustomArgs;
using Saitek.Interfaces;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RATS3.Views
{
    /// <summary>
    /// Interaction logic for LedBrightnessView.xaml
    /// </summary>
    public partial class LedBrightnessView : UserControl
    {
        public LedBrightnessView()
        {
            InitializeComponent();
            // Registration comes before the first fill, so any language switch after construction
            // rewrites the headings through Event_LanguageChanged.
            Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            ApplyLocalization();
        }

        private void ApplyLocalization()
        {
            TextBlock_Line1.Text = Localize.LEDBrightness.ToUpper();
            TextBlock_Line2.Text = Localize.CommonSettings.ToUpper();
            TextBlock_Line3.Text = Localize.LEDBrightnessDescription;
        }

        private void Event_LanguageChanged(NoArgs argument)
        {
            ApplyLocalization();
        }
    }
}
