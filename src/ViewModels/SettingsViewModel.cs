namespace RATS3.ViewModels
{
    /// <summary>
    /// The settings page: the settings kept in each profile and those common to every slot.
    /// </summary>
    public class SettingsViewModel
    {
        public SettingsViewModel(ProfileSettingsViewModel profileSettings, CommonSettingsViewModel commonSettings)
        {
            this.ProfileSettings = profileSettings;
            this.CommonSettings = commonSettings;
        }

        public ProfileSettingsViewModel ProfileSettings { get; private set; }

        public CommonSettingsViewModel CommonSettings { get; private set; }
    }
}
