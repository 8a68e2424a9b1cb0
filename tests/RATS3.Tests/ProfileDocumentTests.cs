/*
 * Tests the round trip of device settings through a profile document's XML. Page edits are saved
 * into the sensor settings, serialized under an element, reset and then deserialized. View models
 * created beforehand show the restored values, so they follow the shared settings instead of
 * keeping copies. A second test loads the built-in default document over edited values.
 */
using System.Xml;
using RATS3.Properties;
using RATS3.ViewModels;
using Saitek.Devices.Settings;
using Saitek.ProfileEditorControl;
using Xunit;

namespace RATS3.Tests
{
	/// <summary>
	/// The device settings a profile document carries, through the sensor settings the host
	/// saves and loads them with.
	/// </summary>
	public class ProfileDocumentTests
	{
		[Fact]
		public void SavedSettingsAreRestoredIntoChangedValuesAndShownOnTheirPages()
		{
			TestMouse.Fresh();
			ProfileSettingsViewModel profileSettings = new ProfileSettingsViewModel();
			KameleonViewModel kameleon = new KameleonViewModel();
			kameleon.LoadFromSettings();
			profileSettings.Dpi.ModeTwo.XValue = 2400;
			profileSettings.Dpi.ModeTwo.Linked = false;
			kameleon.ZoneFour.B = 99;
			kameleon.EffectType = LedEffect.EffectType.Rainbow;
			// Saving copies the page edits into the settings so that Serialize writes them.
			TestMouse.Settings.SaveProfileSettings();

			XmlDocument xmlDoc = new XmlDocument();
			XmlElement settings = xmlDoc.CreateElement("Settings");
			xmlDoc.AppendChild(settings);
			TestMouse.Settings.Serialize(xmlDoc, settings);

			// ResetToDefaults also reaches pages that are already open: DPI back to 1600, blue
			// back to 0.
			TestMouse.Settings.ResetToDefaults();
			Assert.Equal(1600, profileSettings.Dpi.ModeTwo.XValue);
			Assert.Equal(0, kameleon.ZoneFour.B);

			// Deserialize reports success with true and brings back both the stored values and the
			// open pages.
			Assert.True(TestMouse.Settings.Deserialize(settings));

			Assert.Equal(2400, TestMouse.Settings.SensorData.DpiValues[1].XAxis);
			Assert.False(TestMouse.Settings.SensorData.DpiValues[1].Linked);
			Assert.Equal(99, TestMouse.Settings.ColourZones[3].B);
			Assert.Equal(LedEffect.EffectType.Rainbow, TestMouse.Settings.LedEffect.CurrentEffectType);
			Assert.Equal(2400, profileSettings.Dpi.ModeTwo.XValue);
			Assert.Equal(99, kameleon.ZoneFour.B);
			Assert.False(kameleon.IsDifferentFromProfile);
		}

		[Fact]
		public void DefaultDocumentCarriesTheFactorySettings()
		{
			TestMouse.Fresh();
			ProfileSettingsViewModel profileSettings = new ProfileSettingsViewModel();
			KameleonViewModel kameleon = new KameleonViewModel();
			kameleon.LoadFromSettings();
			profileSettings.Dpi.ModeOne.XValue = 5000;
			kameleon.ZoneOne.G = 77;
			kameleon.Speed = 100;
			TestMouse.Settings.SaveProfileSettings();

			// The default document's Settings node replaces the DPI, colour and speed edits made
			// above.
			ProfileDoc doc = ProfileDoc.Load(Resources.Default);
			Assert.Equal("Default", doc.CurrentProfile.Name);
			Assert.True(TestMouse.Settings.Deserialize(doc.Settings));

			// Modes are linked, so X and Y agree and the four modes can be checked on either axis.
			Assert.Equal(new ushort[] { 800, 1600, 3200, 7200 }, new[] { profileSettings.Dpi.ModeOne.XValue, profileSettings.Dpi.ModeTwo.YValue, profileSettings.Dpi.ModeThree.XValue, profileSettings.Dpi.ModeFour.YValue });
			Assert.True(profileSettings.Dpi.ModeOne.Linked);
			foreach (ColourViewModel zone in new[] { kameleon.ZoneOne, kameleon.ZoneTwo, kameleon.ZoneThree, kameleon.ZoneFour })
				Assert.Equal(new byte[] { 255, 0, 0 }, new[] { zone.R, zone.G, zone.B });
			Assert.Equal(LedEffect.EffectType.Constant, kameleon.EffectType);
			Assert.Equal(4000, kameleon.Speed);
			Assert.Equal(255, kameleon.Brightness);
		}
	}
}
