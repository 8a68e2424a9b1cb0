/*
 * Sets the ROTAX page's three heading text blocks from localized strings. It does this when the
 * view is constructed and again each time the profile events report a language change.
 */
using Pr0fileEditorForms;
using RATS3.ViewModels;
using Saitek;
using Saitek.CustomArgs;
using Saitek.Interfaces;
using System.Windows.Controls;

namespace RATS3.Views
{
    /// <summary>
    /// Interaction logic for ROTAXView.xaml
    /// </summary>
    public partial class ROTAXView : UserControl
    {
        public ROTAXView()
        {
            InitializeComponent();
            Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            ApplyLocalization();
        }

        private void ApplyLocalization()
        {
            // The first two lines are upper-cased, while the description keeps its localized
            // casing.
            TextBlock_Line1.Text = Localize.Rotax.ToUpper();
            TextBlock_Line2.Text = Localize.CommonSettings.ToUpper();
            TextBlock_Line3.Text = Localize.Rotax_Description;
        }

        private void Event_LanguageChanged(NoArgs argument)
        {
            ApplyLocalization();
        }
    }
}
