/*
 * Tests the settings page's view models. DPI edits stay in the view model until saved, and reset
 * undoes them. Assigning DPI switch and precision aim puts their feature codes into button
 * entries. The LED brightness view model reads from and writes to whichever mouse is attached
 * through the hardware service.
 */
using RATS3.ViewModels;
using Saitek.Devices;
using Saitek.ProfileEditorControl;
using Xunit;

namespace RATS3.Tests
{
	/// <summary>
	/// The settings page's view models on the sensor settings and the mouse.
	/// </summary>
	public class SettingsTests
	{
		[Fact]
		public void DpiEditsStayLocalUntilSavedAndResetUndoesThem()
		{
			TestMouse.Fresh();
			ProfileSettingsViewModel profileSettings = new ProfileSettingsViewModel();
			DpiViewModel dpi = profileSettings.Dpi;
			// The view model refers to the settings' own DpiValues object rather than a copy.
			Assert.Same(TestMouse.Settings.SensorData.DpiValues, dpi.SettingReference);
			Assert.False(dpi.IsDifferentFromProfile);
			// Reset stays disabled until something differs from the settings.
			Assert.False(dpi.ResetCommand.CanExecute(null));

			dpi.ModeTwo.XValue = 2000;

			Assert.True(dpi.IsDifferentFromProfile);
			Assert.True(dpi.ResetCommand.CanExecute(null));
			// The edit has not reached the settings yet.
			Assert.Equal(1600, TestMouse.Settings.SensorData.DpiValues[1].XAxis);

			dpi.ResetCommand.Execute(null);

			Assert.Equal(1600, dpi.ModeTwo.XValue);
			Assert.False(dpi.IsDifferentFromProfile);

			dpi.ModeThree.Linked = false;
			dpi.ModeThree.YValue = 400;
			// Saving writes the unlinked mode and its Y value into the settings.
			dpi.SaveToSettings();

			Assert.False(TestMouse.Settings.SensorData.DpiValues[2].Linked);
			Assert.Equal(400, TestMouse.Settings.SensorData.DpiValues[2].YAxis);

			// Reset resets the settings to factory values: linked again, Y back to 3200.
			dpi.Reset();

			Assert.True(TestMouse.Settings.SensorData.DpiValues[2].Linked);
			Assert.Equal(3200, TestMouse.Settings.SensorData.DpiValues[2].YAxis);
		}

		[Fact]
		public void DpiSwitchAndPrecisionAimButtonsCarryTheirFeatures()
		{
			TestMouse.Fresh();
			ProfileSettingsViewModel profileSettings = new ProfileSettingsViewModel();
			profileSettings.DpiSwitch.DpiUp = RatS3Interface.ButtonId.Back;
			profileSettings.DpiSwitch.DpiDown = RatS3Interface.ButtonId.ScrollWheelClick;
			profileSettings.PrecisionAim.Button = RatS3Interface.ButtonId.Forwards;
			profileSettings.PrecisionAim.XValue = 400;
			profileSettings.PrecisionAim.YValue = 600;

			// Activating precision aim gives it ButtonFor 3; the DPI button at entry 7 still takes
			// 0x0B.
			profileSettings.PrecisionAim.IsActivated = true;
			byte[] block = TestMouse.Apply(new ProfileDoc("Features"), 0);

			Assert.Equal(3, TestMouse.Rat.ButtonFor);
			Assert.Equal(0x0B, TestMouse.Entry(block, 7)[0]);
			Assert.Equal(0x0A, TestMouse.Entry(block, 3)[0]);
			Assert.Equal(0x09, TestMouse.Entry(block, 2)[0]);
			// Precision aim stores Y and then X at the DPI scale of 50: 600 → 12, 400 → 8.
			Assert.Equal(new byte[] { 0x10, 12, 8 }, TestMouse.Entry(block, 4)[0..3]);

			profileSettings.DpiSwitch.DpiUp = RatS3Interface.ButtonId.UnSelected;
			block = TestMouse.Apply(new ProfileDoc("Features"), 0);

			// Once DpiUp is unassigned, Back's entry returns to its default bytes.
			Assert.Equal(new byte[] { 0x01, 0x08, 0x00, 0x00, 0x00 }, TestMouse.Entry(block, 3));
		}

		[Fact]
		public void LedBrightnessIsWrittenToTheMouseAndReadBackWhenItArrives()
		{
			HidDevice mouse = TestMouse.Fresh();
			RatS3ProfiledDeviceHardwareService hardware = new RatS3ProfiledDeviceHardwareService();
			hardware.Pid = 3313;
			hardware.Vid = 4815;
			LedBrightnessViewModel brightness = new LedBrightnessViewModel(hardware);

			// Before the mouse has been read there is nothing to go back to, and nothing to write to.
			Assert.False(brightness.ResetCommand.CanExecute(null));
			brightness.DpiBrightness = 100;
			brightness.ApplyCommand.Execute(null);
			// Before Initialize no mouse has been read, so apply changes nothing.
			Assert.Equal(new byte[] { 255, 255 }, mouse.LedBrightness);

			// Initialize reads the mouse's brightness, and apply stays disabled until a value
			// changes.
			hardware.Initialize();

			try
			{
				Assert.Equal(255, brightness.DpiBrightness);
				Assert.False(brightness.ApplyCommand.CanExecute(null));

				brightness.DpiBrightness = 100;
				brightness.ModeBrightness = 50;
				Assert.True(brightness.ApplyCommand.CanExecute(null));
				brightness.ApplyCommand.Execute(null);

				Assert.Equal(new byte[] { 100, 50 }, mouse.LedBrightness);
				// After a write the values match the mouse, so apply is disabled again.
				Assert.False(brightness.ApplyCommand.CanExecute(null));

				HidDevice other = new HidDevice();
				// The new mouse's feature reply carries brightness 30 and 40, which the view model
				// picks up when it attaches.
				other.Interfaces[1].SetFeature(new byte[] { 12, 30, 40 });
				HidManager.Attach(other);

				Assert.Equal(30, brightness.DpiBrightness);
				Assert.Equal(40, brightness.ModeBrightness);

				// Unplugged, the change is not written, so it stays pending and Reset undoes it.
				HidManager.Detach();
				brightness.DpiBrightness = 100;
				// Nothing is attached, so the write fails and the change stays pending.
				brightness.ApplyCommand.Execute(null);

				Assert.True(brightness.ApplyCommand.CanExecute(null));
				brightness.ResetCommand.Execute(null);
				// Reset brings DpiBrightness back to 255.
				Assert.Equal(255, brightness.DpiBrightness);
			}
			finally
			{
				// Uninitialize runs even when an assert fails, so the service does not stay
				// initialized into later tests.
				hardware.Uninitialize();
			}
		}
	}
}
