using System.Windows.Controls;
using Saitek.CustomArgs;
using Saitek.ProfileEvents;
using Pr0fileEditorForms;

namespace RATS3.Views
{
	/// <summary>
	/// Interaction logic for CommonSettingsView.xaml
	/// </summary>
	public partial class CommonSettingsView : UserControl
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CommonSettingsView"/> class.
		/// </summary>
		public CommonSettingsView()
		{
			InitializeComponent();

			// This registration is never removed. Calling the handler directly with null fills the
			// button text at once; the handler ignores its argument.
			EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
			Event_LanguageChanged(null);
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Event handler for language changed.
		/// </summary>
		/// <param name="argument">The argument.</param>
		private void Event_LanguageChanged(NoArgs argument)
		{
            Button_ResetMouseCommand.Content = Localize.ResetToFactoryDefaults.ToUpper();
            Button_WindowsSettingsCommand.Content = Localize.WindowsMouseSettings.ToUpper();
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Sets the index by tag.
		/// </summary>
		/// <param name="tag">The tag.</param>
		public void SetIndexByTag(string tag)
		{
			// Exactly one of the three settings views is shown per tag. An unknown tag leaves the
			// current visibility unchanged.
			switch (tag)
			{
				case "w_liftHeight":
					w_liftHeight.Visibility = System.Windows.Visibility.Visible;
					w_ledBrightness.Visibility = System.Windows.Visibility.Collapsed;
					w_rotax.Visibility = System.Windows.Visibility.Collapsed;
					break;

				case "w_ledBrightness":
					w_liftHeight.Visibility = System.Windows.Visibility.Collapsed;
					w_ledBrightness.Visibility = System.Windows.Visibility.Visible;
					w_rotax.Visibility = System.Windows.Visibility.Collapsed;
					break;

				case "w_rotax":
					w_liftHeight.Visibility = System.Windows.Visibility.Collapsed;
					w_ledBrightness.Visibility = System.Windows.Visibility.Collapsed;
					w_rotax.Visibility = System.Windows.Visibility.Visible;
					break;
			}
		}

		#endregion
	}
}
