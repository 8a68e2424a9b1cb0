/*
 * Tests the LED page's view model against the shared test mouse. Each test starts from
 * TestMouse.Fresh and loads the view model from the sensor settings. It then edits the view model
 * and either checks the settings through save and reset, or applies a document and reads the LED
 * bytes from the slot block that comes back.
 */
using RATS3.ViewModels;
using Saitek.Devices.Settings;
using Saitek.ProfileEditorControl;
using Xunit;

namespace RATS3.Tests
{
	/// <summary>
	/// The LED zones and effect as the chameleon page edits them and the mouse receives them.
	/// </summary>
	public class ChameleonTests
	{
		/// <summary>
		/// Offset of zone 0's LED record in a slot block.
		/// </summary>
		private const int LEDS = 160;
		/// <summary>
		/// Length of one zone record: zone n starts at 160 + n × 191, so zone 3 starts at 733.
		/// </summary>
		private const int ZONE = 191;

		[Fact]
		public void EditsStayLocalUntilSavedAndResetRestoresTheFactoryColours()
		{
			TestMouse.Fresh();
			KameleonViewModel kameleon = new KameleonViewModel();
			kameleon.LoadFromSettings();
			Assert.False(kameleon.IsDifferentFromProfile);
			Assert.Equal(255, kameleon.ZoneThree.R);

			// ZoneThree is index 2 of ColourZones, and the edit stays in the view model: the
			// settings still hold blue 0.
			kameleon.ZoneThree.B = 255;
			kameleon.Speed = 2000;

			Assert.True(kameleon.IsDifferentFromProfile);
			Assert.True(kameleon.ResetCommand.CanExecute(null));
			Assert.Equal(0, TestMouse.Settings.ColourZones[2].B);

			// Reset goes back to the values last loaded, so speed returns to 4000 and blue to 0.
			kameleon.ResetCommand.Execute(null);

			Assert.Equal(0, kameleon.ZoneThree.B);
			Assert.Equal(4000, kameleon.Speed);
			Assert.False(kameleon.IsDifferentFromProfile);

			kameleon.ZoneThree.B = 255;
			kameleon.EffectType = LedEffect.EffectType.Rainbow;
			// Once saved, settings and view model agree again, so IsDifferentFromProfile turns
			// false.
			kameleon.SaveToSettings();

			Assert.Equal(255, TestMouse.Settings.ColourZones[2].B);
			Assert.Equal(LedEffect.EffectType.Rainbow, TestMouse.Settings.LedEffect.CurrentEffectType);
			Assert.False(kameleon.IsDifferentFromProfile);

			// Reset acts on the settings themselves and restores the factory values: blue 0,
			// Constant effect, brightness 255.
			kameleon.Reset();

			Assert.Equal(0, TestMouse.Settings.ColourZones[2].B);
			Assert.Equal(LedEffect.EffectType.Constant, TestMouse.Settings.LedEffect.CurrentEffectType);
			Assert.Equal(255, TestMouse.Settings.LedEffect.Brightness);
		}

		/// <summary>
		/// Each effect the page's combo box offers, under the name the combo box gives it.
		/// </summary>
		[Theory]
		[InlineData(LedEffect.EffectType.NoEffect, 0x01, 1)]
		[InlineData(LedEffect.EffectType.Breathing, 0x05, 142)]
		[InlineData(LedEffect.EffectType.Rainbow, 0x03, 52)]
		[InlineData(LedEffect.EffectType.ColorCycle, 0x02, 5)]
		[InlineData(LedEffect.EffectType.ColorChase, 0x05, 142)]
		public void EachEffectIsWrittenInItsOwnLayout(LedEffect.EffectType effect, byte code, int speedOffset)
		{
			// Breathing and ColorChase share code 0x05 and speed offset 142, so the theory tells
			// them apart by where the colour list starts.
			TestMouse.Fresh();
			KameleonViewModel kameleon = new KameleonViewModel();
			kameleon.LoadFromSettings();
			kameleon.ZoneOne.G = 10;
			kameleon.ZoneTwo.G = 20;
			kameleon.ZoneThree.G = 30;
			kameleon.ZoneFour.G = 40;
			// The same 7000 is stored differently in each layout: 7 for code 0x02, 1000 for 0x03
			// and 1750 for 0x05.
			kameleon.Speed = 7000;
			kameleon.Brightness = 100;
			kameleon.EffectType = effect;

			byte[] block = TestMouse.Apply(new ProfileDoc("Lights"), 0);

			// Every zone record begins with the effect code.
			for (int zone = 0; zone < 4; zone++)
				Assert.Equal(code, block[LEDS + zone * ZONE]);

			switch (code)
			{
				// Bytes 161 to 164 hold brightness 100, then ZoneFour's colour: red 255, green 40,
				// blue 0.
				case 0x01:
					// Zone 0 shows colour 3.
					Assert.Equal(new byte[] { 100, 255, 40, 0 }, block[(LEDS + 1)..(LEDS + 5)]);
					break;

				case 0x02:
					// The speed is little-endian at offset 5, and the flag, brightness and colour
					// follow at offset 11.
					Assert.Equal(new byte[] { 7, 0 }, block[(LEDS + speedOffset)..(LEDS + speedOffset + 2)]);
					Assert.Equal(new byte[] { 0x01, 100, 255, 40, 0 }, block[(LEDS + 11)..(LEDS + 16)]);
					break;

				case 0x03:
					// Little-endian 1000 at offset 52; brightness sits alone at offset 55, which
					// is byte 215.
					Assert.Equal(new byte[] { 1000 & 0xFF, 1000 >> 8 }, block[(LEDS + speedOffset)..(LEDS + speedOffset + 2)]);
					Assert.Equal(100, block[LEDS + 55]);
					break;

				case 0x05:
					// The speed is shared by the four zones and written twice, then the zone count.
					Assert.Equal(new byte[] { 1750 & 0xFF, 1750 >> 8, 1750 & 0xFF, 1750 >> 8, 4 }, block[(LEDS + speedOffset)..(LEDS + speedOffset + 5)]);
					// Colours start 9 bytes past the speed: 160 + 142 + 9 = 311.
					int colours = LEDS + speedOffset + 9;
					if (effect == LedEffect.EffectType.ColorChase)
					{
						// Zone 1 starts its four colours at colour 1.
						int zoneOne = colours + ZONE;
						// Zone one's colours start at 311 + 191 = 502 and hold ZoneTwo and
						// ZoneThree (green 20 and 30).
						Assert.Equal(new byte[] { 100, 255, 20, 0, 100, 255, 30, 0 }, block[zoneOne..(zoneOne + 8)]);
					}
					else
					{
						// Breathing starts zone 0 at colour 0, so ZoneOne and ZoneTwo (green 10
						// and 20) come first.
						Assert.Equal(new byte[] { 100, 255, 10, 0, 100, 255, 20, 0 }, block[colours..(colours + 8)]);
					}
					break;
			}
		}
	}
}
