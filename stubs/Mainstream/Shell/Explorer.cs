// Stand-in for the host shell's profile explorer: the current document and the panel showing it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Saitek.Branding.Mainstream.Profiles;
using Saitek.ProfileEditorControl;

namespace Saitek.Branding.Mainstream
{
	/// <summary>
	/// The explorer of a control panel: the settings the plug-in gives it, the current document,
	/// and the panel showing that document as an item with an Apply menu.
	/// </summary>
	public class Explorer
	{
		#region Data Members

		private readonly StackPanel m_panel;
		private readonly ListBoxItem m_profileItem;
		private readonly ContextMenu m_menu;
		private RemoteProfile m_mediator;
		private ProfileDoc m_currentProfile;

		#endregion

		#region Constructors

		internal Explorer()
		{
			m_menu = new ContextMenu();
			m_menu.Opened += Event_Menu_Opened;

			m_profileItem = new ListBoxItem() { ContextMenu = m_menu, Visibility = Visibility.Collapsed };
			m_profileItem.MouseDoubleClick += Event_ProfileItem_MouseDoubleClick;

			ListBox profiles = new ListBox() { Margin = new Thickness(4) };
			profiles.Items.Add(m_profileItem);

			m_panel = new StackPanel() { Width = 220 };
			m_panel.Children.Add(profiles);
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
		/// The document the explorer has open; the panel shows its name.
		/// </summary>
		public ProfileDoc CurrentProfile
		{
			get { return m_currentProfile; }
			set
			{
				m_currentProfile = value;
				m_profileItem.Content = value == null ? null : value.CurrentProfile.Name;
				m_profileItem.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		/// <summary>
		/// The explorer panel the shell places on its left.
		/// </summary>
		internal FrameworkElement Panel
		{
			get { return m_panel; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds an element to the panel, below the profile item.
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

		private void Event_ProfileItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (m_mediator != null)
				m_mediator.RaiseApplyProfile();
		}

		#endregion
	}
}
