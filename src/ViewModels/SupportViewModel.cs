/*
 * Builds the support page's four link commands, each opening an address from the program's
 * resources through the launcher it is given.
 */
namespace RATS3.ViewModels
{
    using RATS3.Properties;
    using Saitek.Branding.Mainstream.Services.UrlLauncher;
    using Saitek.WPF_ControlLib.MVVM;

    /// <summary>
    /// The support page's links.
    /// </summary>
    public class SupportViewModel
    {
        /// <summary>
        /// Each command's lambda captures the launcher, and the launcher is called only when a
        /// command executes, never while constructing.
        /// </summary>
        public SupportViewModel(IUrlLauncher urlLauncher)
        {
            // The address is read from Resources each time the command runs, not once here.
            this.ManualCommand = new DelegateCommand(a => urlLauncher.Launch(Resources.ManualUrl), null);
            this.QuickStartGuideCommand = new DelegateCommand(a => urlLauncher.Launch(Resources.QuickStartGuideUrl), null);
            this.DriversAndSoftwareCommand = new DelegateCommand(a => urlLauncher.Launch(Resources.DriversAndSoftwareUrl), null);
            this.ContactCommand = new DelegateCommand(a => urlLauncher.Launch(Resources.ContactUrl), null);
        }

        public DelegateCommand ManualCommand { get; private set; }

        public DelegateCommand QuickStartGuideCommand { get; private set; }

        public DelegateCommand DriversAndSoftwareCommand { get; private set; }

        public DelegateCommand ContactCommand { get; private set; }
    }
}
