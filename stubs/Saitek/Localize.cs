// Stand-in for the host's localized strings, in English.
namespace Pr0fileEditorForms
{
	public static class Localize
	{
		public static string AngleSnap { get { return "Angle snap"; } }
		public static string AngleSnapDescription { get { return "Angle snap straightens the line the pointer draws when the mouse moves nearly straight."; } }
		public static string Apply { get { return "Apply"; } }
		public static string Axes { get { return "Axes"; } }
		public static string Axis { get { return "Axis"; } }
		public static string BackButton { get { return "Back button"; } }
		public static string Breathing { get { return "Breathing"; } }
		public static string Brightness { get { return "Brightness"; } }
		public static string CalibrationNotStartException { get { return "The calibration could not be started."; } }
		public static string Chameleon { get { return "Chameleon"; } }
		public static string ChameleonDescription { get { return "Choose the colour of each lighting zone and the effect they show."; } }
		public static string ColorChase { get { return "Colour chase"; } }
		public static string ColorCycle { get { return "Colour cycle"; } }
		public static string CommonSettings { get { return "Common settings"; } }
		public static string CommonSettingsDescription { get { return "These settings apply to every profile slot of the mouse."; } }
		public static string ContactUs { get { return "Contact us"; } }
		public static string DataNotReloadException { get { return "The mouse could not reload its data."; } }
		public static string DownloadDriversAndSoftware { get { return "Download drivers and software"; } }
		public static string DpiButton { get { return "DPI button"; } }
		public static string DpiButtons_FeatureMap_Description { get { return "Choose the buttons that cycle, raise and lower the D.P.I. level."; } }
		public static string DpiControlDescription { get { return "Set the D.P.I. of each level, for both axes together or apart."; } }
		public static string DpiCycle { get { return "D.P.I. cycle"; } }
		public static string DpiLevel { get { return "D.P.I. level"; } }
		public static string DPIMultiplyDescription { get { return "Multiply the D.P.I. of every level."; } }
		public static string DpiSwitch { get { return "D.P.I. switch"; } }
		public static string EffectType { get { return "Effect type"; } }
		public static string FactoryDefaultReset { get { return "The mouse has been reset to its factory defaults."; } }
		public static string FirmwareVersion { get { return "Firmware version"; } }
		public static string FirmwareVersionNotRetrieveException { get { return "The firmware version could not be read."; } }
		public static string ForwardsButton { get { return "Forwards button"; } }
		public static string LEDBrightness { get { return "LED brightness"; } }
		public static string LEDBrightnessDescription { get { return "Set the brightness of the D.P.I. and mode indicators."; } }
		public static string LiftOffHeight { get { return "Lift-off height"; } }
		public static string LiftOffHeightDescription { get { return "Set how high the mouse can be lifted before tracking stops: {0}, {1} or {2} mm, or calibrate it to your surface."; } }
		public static string LinkAxis { get { return "Link axis"; } }
		public static string MacroDataNotSetException { get { return "Macro {0} could not be written."; } }
		public static string MouseResponseDpi { get { return "Mouse response (D.P.I.)"; } }
		public static string NoButton { get { return "No button"; } }
		public static string NoEffect { get { return "No effect"; } }
		public static string Off { get { return "Off"; } }
		public static string On { get { return "On"; } }
		public static string PollRate { get { return "Poll rate"; } }
		public static string PollRateDescription { get { return "Set how often the mouse reports its movement."; } }
		public static string PrecisionAim { get { return "Precision aim"; } }
		public static string PrecisionAimDescription { get { return "Choose the precision aim button and the D.P.I. it holds while pressed."; } }
		public static string PresisionAim { get { return "Precision aim"; } }
		public static string ProfileApplied { get { return "Profile applied"; } }
		public static string ProfileClearingException { get { return "The profile could not be cleared."; } }
		public static string ProfileDataNotGet { get { return "The profile data could not be read."; } }
		public static string ProfileDataReadingException { get { return "An error occurred while reading the profile data."; } }
		public static string ProfileDataSlotWritingException { get { return "The profile data of slot {0} could not be written."; } }
		public static string ProfiledSettings { get { return "Profiled settings"; } }
		public static string ProfileNameNotRetrieveException { get { return "The name of slot {0} could not be read."; } }
		public static string ProfileNameNotSet { get { return "The profile name could not be written."; } }
		public static string ProfileNameNotSetException { get { return "An error occurred while writing the profile name."; } }
		public static string ProfileNotApplied { get { return "The profile could not be applied."; } }
		public static string ProfileNotReloaded { get { return "The mouse did not reload the profile."; } }
		public static string Programming { get { return "Programming"; } }
		public static string QuickStartGuide { get { return "Quick start guide"; } }
		public static string Rainbow { get { return "Rainbow"; } }
		public static string ReadProgrammingManual { get { return "Read the programming manual"; } }
		public static string Reset { get { return "Reset"; } }
		public static string ResetToDefaults { get { return "Reset to defaults"; } }
		public static string ResetToFactoryDefaults { get { return "Reset to factory defaults"; } }
		public static string RightMouseButton { get { return "Right mouse button"; } }
		public static string RollRateDescription { get { return "1000 Hz gives the smoothest tracking; lower rates use less of the computer."; } }
		public static string Rotax { get { return "Rotax"; } }
		public static string Rotax_Description { get { return "Rotate the sensor's axes to match the way you hold the mouse."; } }
		public static string ScrollWheelBack { get { return "Scroll wheel back"; } }
		public static string ScrollWheelButton { get { return "Scroll wheel button"; } }
		public static string ScrollWheelForward { get { return "Scroll wheel forward"; } }
		public static string SelectedProfileNotRetrieveException { get { return "The selected slot could not be read."; } }
		public static string SelectedProfileNotSetException { get { return "The slot could not be selected."; } }
		public static string Settings { get { return "Settings"; } }
		public static string Speed { get { return "Speed"; } }
		public static string Support { get { return "Support"; } }
		public static string Update { get { return "Update"; } }
		public static string WindowsMouseSettings { get { return "Windows mouse settings"; } }
	}
}
