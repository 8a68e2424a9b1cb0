/*
 * Tests RatS3Interface against the shared test mouse, which HidManager attaches and detaches.
 * Covered here are finding the mouse's profile interface and reading and writing slot names and
 * data. Also covered are failed replies, clearing and factory reset, rotax and lift height writes
 * to the four slots, and the device's own slot and DPI-level notices. Most tests begin with
 * TestMouse.Fresh so the interface and settings start from a newly attached mouse.
 */
using System;
using System.Linq;
using System.Threading;
using RATS3.ViewModels;
using Saitek.Devices;
using Saitek.Devices.Sensors.PMW3389;
using Saitek.ProfileEditorControl;
using Xunit;

namespace RATS3.Tests
{
	/// <summary>
	/// The mouse as the interface finds it, reads it and clears it.
	/// </summary>
	public class DeviceTests
	{
		/// <summary>
		/// Every test shares the one interface that TestMouse holds.
		/// </summary>
		private static RatS3Interface Rat
		{
			get { return TestMouse.Rat; }
		}

		[Fact]
		public void StartedInterfaceReadsTheAttachedMouse()
		{
			// The host's view closes and opens again: the interface is let go, then initialized and
			// started on the first layout, as Controller does.
			Rat.Uninitialize();
			// The mouse is attached between Dispose and Initialize, so ProfileDevice stays null
			// until Start.
			Rat.Dispose();
			HidDevice mouse = new HidDevice();
			HidManager.Attach(mouse);
			Assert.Null(Rat.ProfileDevice);

			Rat.Initialize();
			Rat.Start();

			Assert.NotNull(Rat.ProfileDevice);
			// Interface 1 is the profile interface; the next test shows that interface 0 is
			// rejected.
			Assert.Equal(1, Rat.ProfileDevice.Interface);
			Assert.Equal(3, Rat.ProfileDevice.InterfaceColumn);
			Assert.Equal(mouse.FirmwareVersion, Rat.GetFirmwareVersion());

			Assert.True(Rat.SetSelectedProfile(2));
			Assert.True(Rat.GetSelectedProfile(out byte slot));
			Assert.Equal(2, slot);

			Assert.True(Rat.SetProfileName(1, "Sniper"));
			Assert.Equal("Sniper", Rat.GetProfileName(1));
			// A slot that was never named reads back as an empty string.
			Assert.Equal(string.Empty, Rat.GetProfileName(3));
		}

		[Fact]
		public void OnlyTheProfileInterfaceOfTheMouseIsValid()
		{
			HidDevice mouse = TestMouse.Fresh();

			Assert.False(Rat.IsDeviceValid(mouse.Interfaces[0]));
			Assert.True(Rat.IsDeviceValid(mouse.Interfaces[1]));
		}

		[Fact]
		public void WithoutMouseNothingIsReadOrWritten()
		{
			TestMouse.Fresh();
			int updates = 0;
			EventHandler counter = (sender, args) => updates++;
			// The handler is attached before Detach and removed after it, so the count of 1 shows
			// a single update raised by the detach.
			Rat.ProfileDeviceUpdated += counter;

			// The device is kept so its slot name can still be checked after detaching.
			HidDevice mouse = HidManager.Mouse;
			HidManager.Detach();
			Rat.ProfileDeviceUpdated -= counter;

			Assert.Equal(1, updates);
			Assert.Null(Rat.ProfileDevice);
			Assert.Equal(string.Empty, Rat.GetProfileName(0));
			// With no device, reads give neutral values: firmware 0, an empty name and slot 0xFF
			// with false.
			Assert.Equal(0, Rat.GetFirmwareVersion());
			Assert.False(Rat.GetSelectedProfile(out byte slot));
			Assert.Equal(0xFF, slot);
			Assert.False(Rat.SetProfileName(0, "Lost"));

			// Sending to the null ProfileDevice writes nothing, so slot 0's name stays all zero
			// bytes.
			Rat.SendProfileToDevice(new ProfileDoc("Lost"), Rat.ProfileDevice, 0);
			Assert.Equal(new byte[HidDevice.NAME_SIZE], mouse.GetName(0));
		}

		[Fact]
		public void RepliesWithBadChecksumsAndUnacknowledgedWritesFail()
		{
			HidDevice mouse = TestMouse.Fresh();
			byte[] before = mouse.GetSlot(1);
			// With corrupted replies, every read returns null and every write reports false.
			mouse.CorruptReplies = true;

			Assert.Null(Rat.GetProfileData(1));
			Assert.False(Rat.SetProfileName(1, "Never"));
			Assert.False(Rat.SetMacroData(5, new byte[] { 0x04, 0x84 }));

			mouse.CorruptReplies = false;
			Assert.Equal(string.Empty, Rat.GetProfileName(1));
			Assert.Null(mouse.GetMacro(5));
			// After the failed calls, the first 920 bytes of slot 1 match what was there before.
			Assert.Equal(before.Take(920), Rat.GetProfileData(1));
		}

		[Fact]
		public void ClearEmptiesOnlyTheSelectedSlot()
		{
			TestMouse.Fresh();
			Rat.SetProfileName(1, "Kept");
			Rat.SetProfileName(2, "Cleared");
			// ClearProfile works on SelectedProfile, so only slot 2 loses its name.
			Rat.SelectedProfile = 2;

			Rat.ClearProfile();

			Assert.Equal("Kept", Rat.GetProfileName(1));
			Assert.Equal(string.Empty, Rat.GetProfileName(2));
		}

		[Fact]
		public void FactoryResetClearsEverySlotAndDropsTheCache()
		{
			HidDevice mouse = TestMouse.Fresh();
			// The angle is set away from 0 first so the reset can be seen to zero it.
			TestMouse.Settings.SensorData.Rotax.Angle = 20;
			Rat.SetRotax();
			Rat.SetProfileName(3, "Gone");
			int resets = 0;
			EventHandler counter = (sender, args) => resets++;
			Rat.FactoryReset += counter;

			// One FactoryReset event follows; byte 7 becomes 0 in the device's slots and in what
			// GetProfileData returns.
			Rat.ResetToFactoryDefaults();
			Rat.FactoryReset -= counter;

			Assert.Equal(1, resets);
			Assert.Equal(0, TestMouse.Settings.SensorData.Rotax.Angle);
			for (byte slot = 0; slot < 4; slot++)
			{
				Assert.Equal(0, mouse.GetSlot(slot)[7]);
				Assert.Equal(0, Rat.GetProfileData(slot)[7]);
			}
			Assert.Equal(string.Empty, Rat.GetProfileName(3));
		}

		[Fact]
		public void RotaxIsWrittenToEverySlotAndReadBackSigned()
		{
			HidDevice mouse = TestMouse.Fresh();
			TestMouse.Settings.SensorData.Rotax.Angle = -10;

			// The angle is written as a signed byte at index 7 of all four slots: -10 becomes 256
			// - 10 = 0xF6, and GetCurrentRotax turns it back into -10.
			Rat.SetRotax();

			for (byte slot = 0; slot < 4; slot++)
				Assert.Equal(0xF6, mouse.GetSlot(slot)[7]);
			Assert.Equal(-10, Rat.GetCurrentRotax());
		}

		[Fact]
		public void LiftHeightApplyWritesEverySlotAndCalibrateStartsTheSensor()
		{
			HidDevice mouse = TestMouse.Fresh();
			LiftHeightSettingVm liftHeight = new LiftHeightSettingVm(TestMouse.Settings, (ushort)LiftHeight.Distance.Value3);
			int applied = 0;
			liftHeight.ValueAppliedEvent += (sender, args) => applied++;

			// Applying Value3 writes 3 into byte 3 of every slot.
			liftHeight.ApplyCommand.Execute(null);

			for (byte slot = 0; slot < 4; slot++)
				Assert.Equal(3, mouse.GetSlot(slot)[3]);
			Assert.Equal(LiftHeight.Distance.Value3, Rat.GetCurrentLiftHeight());

			// Calibration reports through events, so the test waits up to five seconds for each of
			// them.
			using (ManualResetEventSlim started = new ManualResetEventSlim())
			using (ManualResetEventSlim succeeded = new ManualResetEventSlim())
			{
				EventHandler onStarted = (sender, args) => started.Set();
				EventHandler onSucceeded = (sender, args) => succeeded.Set();
				Rat.CalibrateStarted += onStarted;
				Rat.CalibrateSucceeded += onSucceeded;

				// Calibrating counts as a second applied value, and slot 0 keeps the lift height 3
				// written before.
				liftHeight.Value = (ushort)LiftHeight.Distance.CALIBRATE;
				liftHeight.ApplyCommand.Execute(null);

				Assert.True(started.Wait(TimeSpan.FromSeconds(5)));
				Assert.True(succeeded.Wait(TimeSpan.FromSeconds(5)));
				Rat.CalibrateStarted -= onStarted;
				Rat.CalibrateSucceeded -= onSucceeded;
			}

			Assert.Equal(2, applied);
			Assert.Equal(3, mouse.GetSlot(0)[3]);
		}

		[Fact]
		public void SlotNoticeIsFollowedAndDpiLevelNoticeIsWrittenWithTheProfile()
		{
			HidDevice mouse = TestMouse.Fresh();
			int changes = 0;
			EventHandler counter = (sender, args) => changes++;
			Rat.SelectedProfileChanged += counter;

			// A slot switch on the mouse raises SelectedProfileChanged once.
			mouse.SwitchSlot(2);
			Rat.SelectedProfileChanged -= counter;

			Assert.Equal(1, changes);
			// As the slot indicator does on the notice: the selected slot is read again.
			Assert.Equal(2, Rat.SelectedProfile);

			// The DPI level the mouse reported goes into the low nibble of byte 17 of the next
			// block written.
			mouse.SwitchDpiLevel(3);
			byte[] block = TestMouse.Apply(new ProfileDoc("Level"), 2);

			Assert.Equal(3, block[17] & 0x0F);
		}
	}
}
