using System.Windows.Controls;
using Saitek.CustomArgs;
using Saitek.Interfaces;
using Saitek.ProfileEvents;

namespace RATS3.Views
{
	/// <summary>
	/// Interaction logic for AngleSnapView.xaml
	/// </summary>
	public partial class AngleSnapView : UserControl
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="AngleSnapView"/> class.
		/// </summary>
		public AngleSnapView()
		{
			InitializeComponent();

			// This registration is never removed, so the event holds a reference to this view for
			// as long as the event exists.
			EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);

			// Applied once at construction so the labels are filled before the first language
			// change.
			ApplyLocalization();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Applies the localization.
		/// </summary>
		private void ApplyLocalization()
		{
			w_angleSnap.OnLabel = Pr0fileEditorForms.Localize.On.ToUpper();
			w_angleSnap.OffLabel = Pr0fileEditorForms.Localize.Off.ToUpper();
			w_container.SettingDescription = Pr0fileEditorForms.Localize.AngleSnapDescription;
			w_container.ResetToFactoryDefaultsContent = Pr0fileEditorForms.Localize.Reset.ToUpper();
			TextBlock_Line1.Text = Pr0fileEditorForms.Localize.AngleSnap.ToUpper();
			TextBlock_Line2.Text = Pr0fileEditorForms.Localize.ProfiledSettings.ToUpper();
			TextBlock_Line3.Text = Pr0fileEditorForms.Localize.AngleSnapDescription;
		}

		/// <summary>
		/// Event handler for language changed. 
		/// </summary>
		/// <param name="argument">The argument.</param>
		private void Event_LanguageChanged(NoArgs argument)
		{
			ApplyLocalization();
		}
		#endregion
	}
}
