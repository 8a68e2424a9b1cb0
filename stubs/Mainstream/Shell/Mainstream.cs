// Stand-in for the host shell's frame a control panel plug-in is shown in: top bar, explorer, tabs.
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Saitek.CustomArgs;
using Saitek.Interfaces;
using Saitek.ProfileEditorControl;
using Saitek.ProfileEvents;
using Saitek.RATPro;

namespace Saitek.Branding.Mainstream
{
	/// <summary>
	/// The frame of a control panel: a top bar (logo, firmware and driver versions, explorer toggle,
	/// Clear button), the explorer panel on the left, and the page tabs with an overlay above them.
	/// </summary>
	public class Mainstream : UserControl, IApplicationView
	{
		#region Data Members

		private static Mainstream s_instance;

		/// <summary>
		/// The alias of the device this control panel serves.
		/// </summary>
		private readonly Guid m_alias;

		private readonly Explorer m_explorer;
		private readonly Image m_logo;
		private readonly TextBlock m_firmwareVersion;
		private readonly TextBlock m_driverVersion;
		private readonly ToggleButton m_explorerToggle;
		private readonly Button m_clearButton;
		private readonly TabControl m_tabs;
		private readonly Grid m_overlay;

		/// <summary>
		/// True once the view has been uninitialized; it is uninitialized only once.
		/// </summary>
		private bool m_uninitialized;

		#endregion

		#region Constructors

		/// <summary>
		/// Builds the frame for the device with the alias; the new frame becomes Instance.
		/// </summary>
		public Mainstream(Guid alias)
		{
			m_alias = alias;
			s_instance = this;

			m_logo = new Image() { Height = 40, Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };
			m_firmwareVersion = new TextBlock() { Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
			m_driverVersion = new TextBlock() { Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center, Text = "Driver version " + GetDriverVersion() };
			m_explorerToggle = new ToggleButton() { Content = "Explorer", IsChecked = true, Margin = new Thickness(4), Padding = new Thickness(8, 2, 8, 2) };
			m_clearButton = new Button() { Content = "Clear", Margin = new Thickness(4), Padding = new Thickness(8, 2, 8, 2) };

			m_explorerToggle.Checked += Event_ExplorerToggle_Changed;
			m_explorerToggle.Unchecked += Event_ExplorerToggle_Changed;
			m_clearButton.Click += Event_ClearButton_Click;

			StackPanel topBar = new StackPanel() { Orientation = Orientation.Horizontal };
			topBar.Children.Add(m_logo);
			topBar.Children.Add(m_firmwareVersion);
			topBar.Children.Add(m_driverVersion);
			topBar.Children.Add(m_explorerToggle);
			topBar.Children.Add(m_clearButton);
			DockPanel.SetDock(topBar, Dock.Top);

			m_explorer = new Explorer();
			m_explorer.CurrentProfileChanged += Event_Explorer_CurrentProfileChanged;
			FrameworkElement explorerPanel = m_explorer.Panel;
			explorerPanel.IsVisibleChanged += Event_ExplorerPanel_IsVisibleChanged;
			DockPanel.SetDock(explorerPanel, Dock.Left);

			m_tabs = new TabControl();
			m_overlay = new Grid();
			Grid pageArea = new Grid();
			pageArea.Children.Add(m_tabs);
			pageArea.Children.Add(m_overlay);

			DockPanel root = new DockPanel();
			root.Children.Add(topBar);
			root.Children.Add(explorerPanel);
			root.Children.Add(pageArea);
			Content = root;

			Initialized += Event_Initialized;
			Unloaded += Event_Unloaded;
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised when the frame joins the window, before its first layout, after the explorer has
		/// listed its documents and opened the default one.
		/// </summary>
		public event EventHandler ViewInitialized;

		/// <summary>
		/// Raised on the first Unloaded after the view was initialized.
		/// </summary>
		public event EventHandler ViewUninitialized;

		/// <summary>
		/// Raised when the explorer panel is shown or hidden.
		/// </summary>
		public event DependencyPropertyChangedEventHandler Explorer_IsVisible_Changed;

		#endregion

		#region Properties

		/// <summary>
		/// The last frame constructed.
		/// </summary>
		public static Mainstream Instance
		{
			get { return s_instance; }
		}

		/// <summary>
		/// The device's logo as PNG data; null shows no logo.
		/// </summary>
		public byte[] DeviceLogo
		{
			set
			{
				if (value == null)
				{
					m_logo.Source = null;
					return;
				}

				BitmapImage image = new BitmapImage();
				image.BeginInit();
				image.CacheOption = BitmapCacheOption.OnLoad;
				image.StreamSource = new MemoryStream(value);
				image.EndInit();
				m_logo.Source = image;
			}
		}

		public Explorer Explorer
		{
			get { return m_explorer; }
		}

		/// <summary>
		/// The top bar's Clear button; a click raises Command_ClearProfile.
		/// </summary>
		public Button ClearButton
		{
			get { return m_clearButton; }
		}

		public Visibility DriverVersionVisibility
		{
			get { return m_driverVersion.Visibility; }
			set { m_driverVersion.Visibility = value; }
		}

		/// <summary>
		/// The firmware text shown in the top bar.
		/// </summary>
		public string FirmwareVersionString
		{
			get { return m_firmwareVersion.Text; }
			set { m_firmwareVersion.Text = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a page tab at index (clamped to the number of tabs) and returns it.
		/// </summary>
		public TabItem AddPage(int index)
		{
			TabItem page = new TabItem();
			m_tabs.Items.Insert(Math.Max(0, Math.Min(index, m_tabs.Items.Count)), page);
			return page;
		}

		/// <summary>
		/// Places an element over the page area; the caller sets its alignment and margin.
		/// </summary>
		public void AddUIElement(UIElement element)
		{
			m_overlay.Children.Add(element);
		}

		/// <summary>
		/// Adds an element to the explorer panel, below the profile list.
		/// </summary>
		public void AddExplorerUIElement(UIElement element)
		{
			m_explorer.AddElement(element);
		}

		/// <summary>
		/// Sends the explorer's current document to the selected slot of this panel's device.
		/// </summary>
		public void ExplorerHiddenAutoApply()
		{
			RatProInterface rat = RatProInterface.FromAlias(m_alias);
			if (rat != null && Explorer.CurrentProfile != null)
				rat.SendProfileToDevice(Explorer.CurrentProfile, rat.ProfileDevice, rat.SelectedProfile);
		}

		/// <summary>
		/// Hands the settings of the explorer's current document, when it has any, to the device's
		/// sensor settings.
		/// </summary>
		private void LoadProfileSettings()
		{
			ProfileDoc doc = Explorer.CurrentProfile;
			RatProInterface rat = RatProInterface.FromAlias(m_alias);
			if (rat == null || doc == null || doc.Settings == null)
				return;

			ISensorSettings settings = rat.GetSensorSettings(rat.Sensor);
			if (settings != null)
				settings.Deserialize(doc.Settings);
		}

		/// <summary>
		/// The version of the installed driver package, which is the program hosting the shell.
		/// </summary>
		private static string GetDriverVersion()
		{
			Assembly host = Assembly.GetEntryAssembly() ?? typeof(Mainstream).Assembly;
			Version version = host.GetName().Version;
			return version == null ? string.Empty : version.ToString();
		}

		#endregion

		#region Event Handlers

		private void Event_Initialized(object sender, EventArgs e)
		{
			m_explorer.LoadProfiles();
			ViewInitialized?.Invoke(this, EventArgs.Empty);
		}

		private void Event_Unloaded(object sender, RoutedEventArgs e)
		{
			if (!IsInitialized || m_uninitialized)
				return;

			m_uninitialized = true;
			ViewUninitialized?.Invoke(this, EventArgs.Empty);
		}

		private void Event_ClearButton_Click(object sender, RoutedEventArgs e)
		{
			EventsInstance.Events.Command_ClearProfile.Raise(new NoArgs());
		}

		private void Event_ExplorerToggle_Changed(object sender, RoutedEventArgs e)
		{
			m_explorer.Panel.Visibility = m_explorerToggle.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
		}

		private void Event_Explorer_CurrentProfileChanged(object sender, EventArgs e)
		{
			LoadProfileSettings();
		}

		private void Event_ExplorerPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			Explorer_IsVisible_Changed?.Invoke(this, e);
		}

		#endregion
	}
}
