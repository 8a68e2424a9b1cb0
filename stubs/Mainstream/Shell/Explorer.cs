// Stand-in for the host shell's profile explorer: the profile documents, the current one and the
// panel listing them.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Saitek.Branding.Mainstream.Profiles;
using Saitek.ProfileEditorControl;

namespace Saitek.Branding.Mainstream
{
	/// <summary>
	/// The explorer of a control panel: the settings the plug-in gives it, and the panel listing the
	/// default document and the documents of the profile folder, each with an Apply menu. The
	/// selected one is the current document.
	/// </summary>
	public class Explorer
	{
		#region Data Members

		private readonly StackPanel m_panel;
		private readonly ListBox m_profiles;
		private readonly ContextMenu m_menu;
		private RemoteProfile m_mediator;

		#endregion

		#region Constructors

		internal Explorer()
		{
			m_menu = new ContextMenu();
			m_menu.Opened += Event_Menu_Opened;

			m_profiles = new ListBox() { Margin = new Thickness(4), ContextMenu = m_menu, DisplayMemberPath = "CurrentProfile.Name" };
			m_profiles.SelectionChanged += Event_Profiles_SelectionChanged;
			m_profiles.MouseDoubleClick += Event_Profiles_MouseDoubleClick;

			m_panel = new StackPanel() { Width = 220 };
			m_panel.Children.Add(m_profiles);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The profile item whose menu and apply events the panel drives.
		/// </summary>
		public RemoteProfile Mediator
		{
			get { return m_mediator; }
			set
			{
				m_menu.Items.Clear();
				m_mediator = value;
				if (m_mediator != null)
					m_menu.Items.Add(m_mediator.ApplyMenuItem);
			}
		}

		/// <summary>
		/// The folder the plug-in keeps its profiles in.
		/// </summary>
		public string ProfileRootDirectory { get; set; }

		/// <summary>
		/// The file linking profiles to programs.
		/// </summary>
		public string ProfileLinksFilename { get; set; }

		/// <summary>
		/// The XML of the default profile document, loaded when the view is initialized.
		/// </summary>
		public string DefaultProfileData { get; set; }

		/// <summary>
		/// The document selected in the panel, or null.
		/// </summary>
		public ProfileDoc CurrentProfile
		{
			get { return m_profiles.SelectedItem as ProfileDoc; }
		}

		/// <summary>
		/// The explorer panel the shell places on its left.
		/// </summary>
		internal FrameworkElement Panel
		{
			get { return m_panel; }
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised when another document becomes the current one.
		/// </summary>
		internal event EventHandler CurrentProfileChanged;

		#endregion

		#region Methods

		/// <summary>
		/// Lists the default document, then each document of ProfileRootDirectory but the program
		/// links file, and selects the default one.
		/// </summary>
		internal void LoadProfiles()
		{
			m_profiles.Items.Clear();
			if (!string.IsNullOrEmpty(DefaultProfileData))
				m_profiles.Items.Add(ProfileDoc.Load(DefaultProfileData));

			if (Directory.Exists(ProfileRootDirectory))
			{
				foreach (string file in Directory.GetFiles(ProfileRootDirectory, "*.xml"))
				{
					if (!string.Equals(file, ProfileLinksFilename, StringComparison.OrdinalIgnoreCase))
						m_profiles.Items.Add(ProfileDoc.Load(File.ReadAllText(file)));
				}
			}
			m_profiles.SelectedIndex = m_profiles.Items.Count == 0 ? -1 : 0;
		}

		/// <summary>
		/// Adds an element to the panel, below the profile list.
		/// </summary>
		internal void AddElement(UIElement element)
		{
			m_panel.Children.Add(element);
		}

		#endregion

		#region Event Handlers

		private void Event_Menu_Opened(object sender, RoutedEventArgs e)
		{
			if (m_mediator != null)
				m_mediator.RaiseContextMenuOpened(m_mediator);
		}

		private void Event_Profiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			CurrentProfileChanged?.Invoke(this, EventArgs.Empty);
		}

		private void Event_Profiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (m_mediator != null && CurrentProfile != null)
				m_mediator.RaiseApplyProfile();
		}

		#endregion
	}
}
