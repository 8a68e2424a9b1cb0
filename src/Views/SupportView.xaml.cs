/*
 * Shows support links with captions in the current language. Captions are set when the template is
 * applied. Language-change updates arrive only between Initialize, which subscribes to the shared
 * event, and Uninitialize, which unsubscribes.
 */
namespace RATS3.Views 
{
	using System.Windows;
	using System.Windows.Controls;

	// COMMON
    using Saitek;
    using Saitek.CustomArgs;
    using Saitek.ProfileEvents;

    // Specific
    using Pr0fileEditorForms;

	public partial class SupportView : UserControl
	{
        #region Public Constructors
        public SupportView()
		{
			InitializeComponent();
		}

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Localize
            ApplyLocalizationStrings();
        }
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// The constructor does not call this. Without it, the captions stay in the language that
        /// was active when the template was applied.
        /// </summary>
        public void Initialize()
        {
            // Register for localization
            EventsInstance.Events.LanguageChanged.Register(new Saitek.Interfaces.Handler<NoArgs>(Event_LanguageChanged));
        }

        public void Uninitialize()
        {
            // Unregister
            EventsInstance.Events.LanguageChanged.Unregister(new Saitek.Interfaces.Handler<NoArgs>(Event_LanguageChanged));
        }
        #endregion Public Methods

        #region Private Methods
        private void ApplyLocalizationStrings()
        {
            // Header
            w_manualLabel.Content = Localize.ReadProgrammingManual;
            w_qsgLabel.Content = Localize.QuickStartGuide;

            // Buttons
            w_driversAndSoftware.Content = Localize.DownloadDriversAndSoftware;
            w_contact.Content = Localize.ContactUs;
        }
        #endregion Private Methods

        /// <summary>
        /// Runs on each language change while registered and refreshes all four captions.
        /// </summary>
        private void Event_LanguageChanged(NoArgs args)
        {
            // Localize
            ApplyLocalizationStrings();
        }
	}
}
