// Stand-in for the host shell's programming page, which shows a device's programming section.
using System.Windows.Controls;
using SaiNode.Schema.SD;
using Saitek.ProfileEditorControl;

namespace Saitek.Branding.Mainstream
{
	/// <summary>
	/// The settings of the programming page's command editor.
	/// </summary>
	public class CommandEditor
	{
		/// <summary>
		/// True to offer the advanced command editor.
		/// </summary>
		public bool EnableAdvancedEditor { get; set; }
	}

	/// <summary>
	/// The programming page: it shows the device's programming section and resets the assignments
	/// of the explorer's current document.
	/// </summary>
	public class Programming : UserControl
	{
		private readonly CommandEditor m_commandEditor = new CommandEditor();
		private readonly ContentControl m_section = new ContentControl();

		public Programming()
		{
			Content = m_section;
		}

		public CommandEditor CommandEditor
		{
			get { return m_commandEditor; }
		}

		/// <summary>
		/// The device's programming section, shown as the page's main content.
		/// </summary>
		public object DeviceProgrammingSection
		{
			get { return m_section.Content; }
			set { m_section.Content = value; }
		}

		public void Initialize()
		{
			// The page holds no subscriptions: Reset reads the current document when it runs.
		}

		public void Uninitialize()
		{
			// Nothing was subscribed in Initialize, so there is nothing to release.
		}

		/// <summary>
		/// Clears every assignment of the explorer's current document and unlatches its buttons.
		/// </summary>
		public void Reset()
		{
			Mainstream shell = Mainstream.Instance;
			ProfileDoc doc = shell == null ? null : shell.Explorer.CurrentProfile;
			if (doc == null)
				return;

			foreach (object control in doc.Controls)
			{
				if (control is ControlProgrammable programmable)
					programmable.Clear();
				else if (control is ControlButton button)
					button.Latched = false;
			}
		}
	}
}
