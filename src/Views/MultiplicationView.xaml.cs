/*
 * Exposes two dependency properties that XAML or bindings can set: a ushort Multiplication that
 * defaults to 1, and a DpiViewModel MouseResponseSettings. It also sets three label texts at
 * construction and on each language change.
 */
using Pr0fileEditorForms;
using RATS3.ViewModels;
using Saitek;
using Saitek.CustomArgs;
using Saitek.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace RATS3.Views
{
    /// <summary>
    /// Interaction logic for MultiplicationView.xaml
    /// </summary>
    public partial class MultiplicationView : UserControl
    {
        public static readonly DependencyProperty MultiplicationProperty =
            DependencyProperty.Register(
                "Multiplication",
                typeof(ushort),
                typeof(MultiplicationView),
                new FrameworkPropertyMetadata(
                    (ushort)1));

        public static readonly DependencyProperty MouseResponseSettingsProperty =
            DependencyProperty.Register(
                "MouseResponseSettings",
                typeof(DpiViewModel),
                typeof(MultiplicationView),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public MultiplicationView()
        {
            InitializeComponent();
            // Labels are set now and again on each language change.
            Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            // Calling the handler directly with null fills the labels the first time; the handler
            // never reads its argument.
            Event_LanguageChanged(null);
        }

        public ushort Multiplication
        {
            get { return (ushort)GetValue(MultiplicationProperty); }
            set { SetValue(MultiplicationProperty, value); }
        }

        public DpiViewModel MouseResponseSettings
        {
            get { return (DpiViewModel)GetValue(MouseResponseSettingsProperty); }
            set { SetValue(MouseResponseSettingsProperty, value); }
        }

        private void Event_LanguageChanged(NoArgs argument)
        {
            // Only the DPI mode label comes from Localize. These two are fixed English text, so a
            // language change writes the same words again.
            w_currentLabel.Text = "Current";
            w_multipliedLabel.Text = "Multiplied";
            w_dpiModeLabel.Text = Localize.DpiLevel.ToUpper();
        }
    }
}
