using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Saitek.Branding.Mainstream;
using Saitek.Branding.Mainstream.Profiles;
using Saitek.CustomArgs;
using Saitek.Devices;
using Saitek.Branding.Mainstream.Services.Hardware;
using Saitek.Branding.Mainstream.Services.UrlLauncher;
using Saitek.DeviceSeeds;
using Saitek.Interfaces;
using Saitek.ProfileEvents;
using Saitek.RATPro;
using RATS3.Pages.Programming;
using RATS3.ViewModels;
using RATS3.Views;
using Saitek.RATPro.SlotIndication;
using RATS3.Properties;
using IO = System.IO;

namespace RATS3
{
	/// <summary>
	/// Provides access to the RAT's control panel
	/// </summary>
	public class Controller : IProfileDevice, IControllerDllContainsSeed
	{
		/// <summary>
		/// Pages available in the control panel
		/// </summary>
		private enum PageNumbers
		{
			/// <summary>
			/// The values are passed to AddPage as tab indices, so the member order sets the tab
			/// order.
			/// </summary>
			Programming = 0, //0 based index
			Settings,
			Kameleon,
		    Support,
			Update
		};

		#region Strings

		/// <summary>
		/// The directory for this controller's profiles
		/// </summary>
		private static readonly string ControllerProfileDirectory = Saitek.Folders.GalraZoRoot + @"\RATS3";

		/// <summary>
		/// The full path and filename of the file containing the program links
		/// </summary>
		private static readonly string ProfileLinksFilename = ControllerProfileDirectory + @"\ProgramLinks.xml";

		#endregion

		#region Data Members

		/// <summary>
		/// True if this instance of the control panel has rendered
		/// </summary>
		private bool m_visualsRendered;

		/// <summary>
		/// The programming tab
		/// </summary>
		private TabItem m_programmingTab;

		/// <summary>
		/// The settings tab
		/// </summary>
		private TabItem m_settingsTab;

		/// <summary>
		/// The chameleon tab
		/// </summary>
		private TabItem m_kameleonTab;

        /// <summary>
        /// The support tab
        /// </summary>
        private TabItem m_supportTab;

		/// <summary>
		/// The update tab
		/// </summary>
		private TabItem m_updateTab;

		/// <summary>
		/// The mainstream controller node which contains all the data for the common UI
		/// </summary>
		private Mainstream m_mainstream;

		/// <summary>
		/// The mainstream programming node, manages commands and triggers
		/// </summary>
		private Saitek.Branding.Mainstream.Programming m_programming;

		/// <summary>
		/// The RAT's programming section, shown in the middle of the programming page
		/// </summary>
		private RATS3Programming m_rats3Programming;

		/// <summary>
		/// The view model for the settings panel
		/// </summary>
		private SettingsViewModel m_settingsVm;

		/// <summary>
		/// The object which provides the profile slot UI and update profile button
		/// </summary>
		private ProfileUpload m_profileUpload;

		/// <summary>
		/// The view for the settings panel
		/// </summary>
		private SettingsView m_settingsView;

        /// <summary>
        /// The view for the support panel
        /// </summary>
        private SupportView m_supportView;

		/// <summary>
		/// The PackageUpdate branding version which holds the update page
		/// </summary>
		private PackageUpdate m_update;

		/// <summary>
		/// The view model for common settings view that allows specific programmable settings to be edited without a profile loaded
		/// </summary>
		private CommonSettingsViewModel m_commonSettingsVM;

	    /// <summary>
		/// True if a driver update is found
		/// </summary>
		private bool m_driverUpdateFound;

		/// <summary>
		/// True if a software update is found
		/// </summary>
		private bool m_softwareUpdateFound;

		/// <summary>
		/// The service which provides an object to launch urls
		/// </summary>
	    private IUrlLauncher m_urlService;

		/// <summary>
		/// The RAT's hardware service
		/// </summary>
		private ProfiledDeviceHardwareService m_hardwareService;
		
		/// <summary>
		/// Is this running in factory setting mode
		/// </summary>
		private bool IsFactorySetting
		{
			// A substring test on the whole command line, so any argument containing "-factory"
			// turns on factory mode.
			get { return Environment.CommandLine.Contains("-factory"); }
		}

		#endregion

		#region IProfileDevice Members

		/// <summary>
		/// Installs the seed for the RAT 3
		/// </summary>
		public void InstallSeed()
		{
			Seeds.Instance.AddSeed(Resources.Seed);
		}

		/// <summary>
		/// Gets the list of views provided by this controller
		/// </summary>
		/// <returns>
		/// A read only collection of profile views; this returns Null as all controllers (including non-profiled controllers) provide application views.
		/// To get the views for a profiled controller, use Views(int skinIndex).
		/// </returns>
		public System.Collections.ObjectModel.ReadOnlyCollection<IProfileView> Views()
		{
			// Callers must handle a null return; this controller supplies only an application
			// view.
			return null;
		}

		/// <summary>
		/// This method is unused.
		/// </summary>
		/// <param name="skinId">This parameter is unused.</param>
		/// <returns>This method is unused.</returns>
		public System.Collections.ObjectModel.ReadOnlyCollection<IProfileView> Views(string skinId)
		{
			return null;
		}

		/// <summary>
		/// Returns a control panel (as a framework element) of type Application view.
		/// This method is called by the framework (via the plugin wrapper) to obtain an application view for loading when a control panel is loaded.
		/// The control panel that is returned is wrapped in an application view in the framework (via  the plugin wrapper).
		/// If an application view already exists in the framework, a new view may not be created and an exception will be thrown in the framework.
		/// </summary>
		/// <param name="skinId">The integer index of a skin in the subset array provided to the constructor of the framework, corresponding to the skin the control panel should use.</param>
		/// <returns>A control panel (as a framework element) to load as an application view.</returns>
		public IApplicationView ApplicationView(string skinId)
		{
			// Must run first: the settings view model and support view model built below take
			// these services.
			SetupDependencies();

			RemoteProfile profile = new RemoteProfile();

			m_mainstream = new Mainstream(RatS3Interface.RATS3_ALIAS);
			m_mainstream.DeviceLogo = Resources.RATS3_logo;

			// The mediator is assigned again below; both assignments use the same profile.
			m_mainstream.Explorer.Mediator = profile;
			m_mainstream.ClearButton.Visibility = Visibility.Collapsed;
			m_mainstream.Explorer.ProfileRootDirectory = ControllerProfileDirectory;
			m_mainstream.Explorer.ProfileLinksFilename = ProfileLinksFilename;
			m_mainstream.Explorer.Mediator = profile;
			m_mainstream.Explorer.DefaultProfileData = Resources.Default;
            m_mainstream.DriverVersionVisibility = Visibility.Collapsed;

			m_mainstream.ViewInitialized += Event_ViewInitialized;
			m_mainstream.ViewUninitialized += Event_ViewUninitialized;
			m_mainstream.SizeChanged += Event_Mainstream_SizeChanged;

			// Factory mode shows only the reset page and returns early, so every other tab and
			// view stays null. Every later use of them is guarded by IsFactorySetting.
			if (IsFactorySetting)
			{
				TabItem factoryTab = m_mainstream.AddPage(0);
				factoryTab.Header = "Factory Settings";
				factoryTab.Content = new FactoryUpdate();

				return m_mainstream;
			}

			CheckAndCreateControllerProfileDirectory();

			ProfileSlotIndicator slotIndicator = new ProfileSlotIndicator(RatS3Interface.Instance, new FourColour());
			slotIndicator.HorizontalAlignment = HorizontalAlignment.Right;
			slotIndicator.VerticalAlignment = VerticalAlignment.Top;
			slotIndicator.Margin = new Thickness(0, 4, 50, 0);
			m_mainstream.AddUIElement(slotIndicator);

			// Every slot from the first is offered, one for each of the slot indicator's four
			// colours.
			m_profileUpload = new ProfileUpload(0, RatS3Interface.NUMBER_OF_PROFILE_SLOTS, new FourColour(), RatS3Interface.Instance, false);
			m_mainstream.AddExplorerUIElement(m_profileUpload);

			m_mainstream.Explorer_IsVisible_Changed += Event_Explorer_IsVisible_Changed;

			m_rats3Programming = new RATS3Programming(ref profile);                       
			m_programming = new Saitek.Branding.Mainstream.Programming(); 
            m_rats3Programming.ProgrammingParent = m_programming;                                            
            // The Programming tab is given its content only after the device section and parent
            // are linked.
            m_programmingTab = m_mainstream.AddPage((int)PageNumbers.Programming);                      
            m_programming.CommandEditor.EnableAdvancedEditor = true;  
            m_programming.DeviceProgrammingSection = m_rats3Programming;
            m_programmingTab.Content = m_programming;        
                     
			m_settingsTab = m_mainstream.AddPage((int)PageNumbers.Settings);
			m_settingsView = new SettingsView();
			m_commonSettingsVM = new CommonSettingsViewModel(m_hardwareService);
			m_settingsVm = new SettingsViewModel(new ProfileSettingsViewModel(), m_commonSettingsVM);
			m_settingsView.DataContext = m_settingsVm;
			m_settingsTab.Content = m_settingsView;

			m_kameleonTab = m_mainstream.AddPage((int)PageNumbers.Kameleon);
			m_kameleonTab.Content = new KameleonView() { DataContext = new KameleonViewModel() };

			m_supportTab = m_mainstream.AddPage((int)PageNumbers.Support);
			m_supportView = new SupportView();
			m_supportTab.Content = m_supportView;
			m_supportView.DataContext = new SupportViewModel(m_urlService);

			m_updateTab = m_mainstream.AddPage((int)PageNumbers.Update);
			m_update = new PackageUpdate();
			m_updateTab.Content = m_update;
			// Hidden until Event_UpdateInformation reports a driver or software update.
			m_updateTab.Visibility = Visibility.Collapsed;

			m_update.UpdateInformation += Event_UpdateInformation;

			// Runs last because it sets the headers of the tabs created above.
			ApplyLocalizationStrings();

			return m_mainstream;
		}

		internal static Saitek.Branding.Mainstream.MessageBox MessageBox(string title, string text)
		{
			return Saitek.Branding.Mainstream.MessageBox.Show(title, text);
		}

		/// <summary>
		/// Sets up the dependency injection objects before anything else.
		/// </summary>
		private void SetupDependencies()
		{
			m_urlService = new SaitekUrlLauncher();

			m_hardwareService = new RatS3ProfiledDeviceHardwareService();
			// Pid 3313 and Vid 4815 must match the ids passed to CheckForUpdatedPackage.
			m_hardwareService.Pid = 3313;
			m_hardwareService.Vid = 4815;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Applies the localization strings to each page
		/// </summary>
		private void ApplyLocalizationStrings()
		{
			// Runs in factory mode too, because the firmware string is shown on every page.
			UpdateFirmwareVersion();

			if (!IsFactorySetting)
			{
				m_programmingTab.Header = Pr0fileEditorForms.Localize.Programming.ToUpper();
				m_settingsTab.Header = Pr0fileEditorForms.Localize.Settings.ToUpper();
				m_kameleonTab.Header = Pr0fileEditorForms.Localize.Chameleon.ToUpper();
			    m_supportTab.Header = Pr0fileEditorForms.Localize.Support.ToUpper();
				m_updateTab.Header = Pr0fileEditorForms.Localize.Update.ToUpper(); 
			}
		}

		/// <summary>
		/// Checks for the existence of the controller's control panel and if it does not exist it creates it
		/// </summary>
		private void CheckAndCreateControllerProfileDirectory()
		{
			if (!Directory.Exists(ControllerProfileDirectory))
			{
				Directory.CreateDirectory(ControllerProfileDirectory);
			}
		}

		/// <summary>
		/// Updates the firmware version in the UI
		/// </summary>
		private void UpdateFirmwareVersion()
		{
			ushort fwVersion = RatS3Interface.Instance.GetFirmwareVersion();

			// A version of zero is treated as no device, and the firmware text is blanked.
			if (fwVersion != 0)
			{
				// The version is shown as four hex digits, for example 0x0112 gives "0112".
				Mainstream.Instance.FirmwareVersionString = "PMW3389 - " + Pr0fileEditorForms.Localize.FirmwareVersion + " - " + string.Format("{0:X4}", fwVersion);
			}
			else
			{
				Mainstream.Instance.FirmwareVersionString = string.Empty;
			}
		}

		/// <summary>
		/// Checks for updates
		/// </summary>
		private void CheckForUpdates()
		{
            // The version of the calling assembly is compared against the package available for
            // these ids.
            Version thisVer = System.Reflection.Assembly.GetCallingAssembly().GetName().Version;
            m_update.CheckForUpdatedPackage(Properties.Resources.PackageUpdateUrl, 4815u, 3313u, thisVer, PackageUpdate.PackageType.Driver);
		}

		/// <summary>
		/// Checks to see if the firmware version is correct and starts the firmware update if it is out of date
		/// </summary>
		private void CheckForFirmwareUpdate()
		{
			Uri uri = new Uri(System.Reflection.Assembly.GetEntryAssembly().GetName().CodeBase);

			// The updater is expected in the same folder as the entry assembly.
			string fwUpdatePath = Path.Combine(new FileInfo(uri.LocalPath).Directory.FullName, "GALRAZO S3 Firmware Update Tool.exe");

			FileVersionInfo fwUpdateFileVersionInfo = FileVersionInfo.GetVersionInfo(fwUpdatePath);

			if (RatS3Interface.Instance.GetFirmwareVersion() < fwUpdateFileVersionInfo.FilePrivatePart)
			{
				try
				{
					// Only one updater is started; the search uses the process name without
					// ".exe".
					if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension("GALRAZO S3 Firmware Update Tool.exe")).Length == 0)
					{
						Process fwUpdateProcess = Process.Start(fwUpdatePath);
						if (fwUpdateProcess != null && fwUpdateProcess.HasExited == false)
						{
							// This blocks the calling thread until the updater closes. Any failure
							// to start the updater is silently ignored.
							fwUpdateProcess.WaitForExit();
						}
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Setup the control panel when its view is initialized
		/// </summary>
		/// <param name="sender">Contains the mainstream controller object which was used to host the control panel.</param>
		/// <param name="e">Contains no event data.</param>
		private void Event_ViewInitialized(object sender, EventArgs e)
		{
			// Initializes the interface before subscribing and before the pages below, which rely
			// on it.
			RatS3Interface.Instance.Initialize();
			RatS3Interface.Instance.ProfileDeviceUpdated += Event_ProfileDeviceUpdated;
			RatS3Interface.Instance.FactoryReset += Event_FactoryReset;

			//Event Manager
			EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
			EventsInstance.Events.Command_ClearProfile.Register(Event_ClearProfile);

			if (!IsFactorySetting)
			{
				m_programming.Initialize();
				m_rats3Programming.Initialize();
				m_commonSettingsVM.Initialize();
                m_supportView.Initialize();
				m_update.Initialize();

				m_profileUpload.Initialize();
			}
		}

		/// <summary>
		/// Cleanup the control panel when its view is uninitialized
		/// </summary>
		/// <param name="sender">Contains the mainstream controller object which was used to host the control panel.</param>
		/// <param name="e">Contains no event data.</param>
		private void Event_ViewUninitialized(object sender, EventArgs e)
		{
			// The event unsubscription and Dispose follow Uninitialize. Instance is a shared
			// singleton, so this tears it down for the whole process.
			RatS3Interface.Instance.Uninitialize();
			RatS3Interface.Instance.ProfileDeviceUpdated -= Event_ProfileDeviceUpdated;
			RatS3Interface.Instance.FactoryReset -= Event_FactoryReset;
			RatS3Interface.Instance.Dispose();
			m_hardwareService.Uninitialize();

			//Event Manager
			EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
			EventsInstance.Events.Command_ClearProfile.Unregister(Event_ClearProfile);

			// The pages were never created in factory mode, so they are skipped.
			if (!IsFactorySetting)
			{
				m_programming.Uninitialize();
				m_rats3Programming.Uninitialize();
				m_commonSettingsVM.Uninitialize();
                m_supportView.Uninitialize();
				m_update.Uninitialize();

				m_profileUpload.Uninitialize();
			}
		}

		/// <summary>
		/// Respond to the profiled device update event
		/// </summary>
		/// <param name="sender">Contains the mainstream controller object which was used to host the control panel.</param>
		/// <param name="e">Contains no event data.</param>
		private void Event_ProfileDeviceUpdated(object sender, EventArgs e)
		{
			UpdateFirmwareVersion();

			if (!IsFactorySetting)
			{
				// A null ProfileDevice means no mouse is attached. Clear is disabled and the
				// firmware check is skipped.
				if (RatS3Interface.Instance.ProfileDevice == null)
				{
					m_mainstream.ClearButton.IsEnabled = false;
				}
				else
				{
					m_mainstream.ClearButton.IsEnabled = true;
					CheckForFirmwareUpdate();
				}
				// Runs on every device update, whether or not a device is attached.
				CheckForUpdates();
			}
		}

		/// <summary>
		/// Respond to the language changed event
		/// </summary>
		/// <param name="args">Contains no event data</param>
		private void Event_LanguageChanged(NoArgs args)
		{
			ApplyLocalizationStrings();
			// The update page does not exist in factory mode.
			if (!IsFactorySetting)
			{
				m_update.ApplyLocalizationStrings();
			}
		}

		/// <summary>
		/// Respond to the factory reset event
		/// </summary>
		/// <param name="sender">Contains the mainstream controller object which was used to host the control panel.</param>
		/// <param name="e">Contains no event data.</param>
		private void Event_FactoryReset(object sender, EventArgs e)
		{
			// The programming page does not exist in factory mode.
			if (!IsFactorySetting)
			{
				m_programming.Reset();
			}
		}

		/// <summary>
		/// Respond to the clear profile event
		/// </summary>
		/// <param name="args">Contains no event data</param>
		private void Event_ClearProfile(NoArgs args)
		{
			RatS3Interface.Instance.ClearProfile();
		}

		/// <summary>
		/// Handles the Update Information event
		/// </summary>
		/// <param name="sender">Contains the PackageUpdate object.</param>
		/// <param name="e">Contains information about driver or software update.</param>
		private void Event_UpdateInformation(object sender, UpdateInformationEventArgs e)
		{
			// Each flag keeps its last reported value, so one package type reporting false does
			// not hide an update found for the other.
			switch (e.PackageType)
			{
				case PackageUpdate.PackageType.Driver:
					{
						m_driverUpdateFound = e.UpdateAvaiable;
						break;
					}

				case PackageUpdate.PackageType.Software:
					{
						m_softwareUpdateFound = e.UpdateAvaiable;
						break;
					}
			}

			if (m_driverUpdateFound || m_softwareUpdateFound)
			{
				m_updateTab.Visibility = Visibility.Visible;
			}
			else
			{
				m_updateTab.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Attaches the RAT's message pump to the control panel
		/// </summary>
		/// <param name="sender">Contains the mainstream controller object which was used to host the control panel.</param>
		/// <param name="e">Contains the new size of the element</param>
		private void Event_Mainstream_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Starts the device and hardware service once, on the first layout with non-zero width
			// and height. The 0.0001 tolerance avoids an exact floating-point comparison.
			if (Math.Abs(e.NewSize.Width)>.0001)
			{
				if (Math.Abs(e.NewSize.Height)>.0001 && !m_visualsRendered)
				{
					// Set before starting so later size changes never start the device twice.
					m_visualsRendered = true;
					RatS3Interface.Instance.Start();
					m_hardwareService.Initialize();
				}
			}
		}

		/// <summary>
		/// Responds when the visibility of the explorer changes.
		/// Used here to update the loaded profile when the explorer is opened.
		/// </summary>
		/// <param name="sender">Contains the parent Mainstream control within the explorer.</param>
		/// <param name="e">Contains the previous and new values of the explorer's IsVisibleChanged property.</param>
		private void Event_Explorer_IsVisible_Changed(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Runs on both showing and hiding of the explorer, because the new value is not
			// checked.
			m_profileUpload.UpdateLoadedProfiles();
		}

		#endregion
	}
}
