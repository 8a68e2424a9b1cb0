/*
 * Tests what applying a profile document writes into a slot block: the name, the settings from the
 * pages, the five-byte button entries, and the macros that are written when a command does not fit
 * an entry. TestMouse.Entry reads entry n of a block. Features from the settings pages compete
 * with programmed commands through Rat.ButtonFor, and the last two tests show which one wins.
 */
using RATS3.ViewModels;
using SaiNode.Schema.SD;
using Saitek.Devices;
using Saitek.ProfileControl.StoredProfiles;
using Saitek.ProfileEditorControl;
using Xunit;

namespace RATS3.Tests
{
	/// <summary>
	/// A profile document sent to the mouse: its name, settings and button assignments.
	/// </summary>
	public class ProgrammingTests : ProgrammingPageTest
	{
		/// <summary>
		/// Every test shares the one interface that TestMouse holds.
		/// </summary>
		private static RatS3Interface Rat
		{
			get { return TestMouse.Rat; }
		}

		/// <summary>
		/// Ctrl+C as recorded: Ctrl down, C down, C up, Ctrl up.
		/// </summary>
		private static Command CtrlC()
		{
			// Each key is a usage code followed by 1 for down or 0 for up.
			return TestMouse.Pressing("Copy", TestMouse.Key(0xE0, 1), TestMouse.Key(0x06, 1), TestMouse.Key(0x06, 0), TestMouse.Key(0xE0, 0));
		}

		[Fact]
		public void ApplyWritesTheNameAndTheSettingsIntoTheSlot()
		{
			HidDevice mouse = TestMouse.Fresh();
			ProfileSettingsViewModel profileSettings = new ProfileSettingsViewModel();
			KameleonViewModel kameleon = new KameleonViewModel();
			kameleon.LoadFromSettings();
			profileSettings.PollRate = 2;
			profileSettings.AngleSnap = true;
			profileSettings.Dpi.ModeOne.XValue = 1000;
			profileSettings.Dpi.ModeFour.XValue = 12000;
			kameleon.ZoneOne.G = 128;
			kameleon.Brightness = 200;

			// As the programming page's apply does before the host's auto-apply.
			Rat.ButtonFor = 1;
			// Apply sends the document to slot 0 and returns that slot's block.
			byte[] block = TestMouse.Apply(new ProfileDoc("Arena"), 0);

			Assert.Equal("Arena", Rat.GetProfileName(0));
			// PollRate 2 is stored at byte 0, and AngleSnap sets 0x80 at byte 2.
			Assert.Equal(0x02, block[0]);
			Assert.Equal(0x80, block[2]);
			// The DPI table stores X divided by 50: 1000 → 20, 1600 → 32, 3200 → 64, 12000 → 240.
			Assert.Equal(new byte[] { 20, 32, 64, 240 }, block[18..22]);
			// Zone 0 shows colour 3 and zone 1 colour 0.
			Assert.Equal(new byte[] { 0x01, 200, 255, 0, 0 }, block[160..165]);
			// Zone 1's record is at 160 + 191 = 351 and carries brightness 200 and ZoneOne's
			// colour.
			Assert.Equal(new byte[] { 0x01, 200, 255, 128, 0 }, block[351..356]);
			Assert.Equal(new byte[] { 0x01, 0x02, 0x00, 0x00, 0x00 }, TestMouse.Entry(block, 1));
			Assert.Equal(new byte[] { 0x10, 0x04, 0x04, 0x00, 0x00 }, TestMouse.Entry(block, 6));
			Assert.Equal(new byte[] { 0x0B, 0x00, 0x00, 0x00, 0x00 }, TestMouse.Entry(block, 7));
			Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0x00, 0x00 }, TestMouse.Entry(block, 8));
		}

		[Fact]
		public void KeyboardChordFitsTheButtonEntry()
		{
			TestMouse.Fresh();

			byte[] block = TestMouse.Apply(TestMouse.DocumentWith(RatS3Interface.ButtonId.Back, CtrlC()), 0);

			// A chord fits one entry: type 0x02, modifier 0x01, key 0x06.
			Assert.Equal(new byte[] { 0x02, 0x01, 0x06, 0x00, 0x00 }, TestMouse.Entry(block, 3));
		}

		[Fact]
		public void TimedSequenceBecomesAMacroNumberedBySlot()
		{
			HidDevice mouse = TestMouse.Fresh();
			// The 300 delay on the key-up cannot go in an entry, so the button gets macro type
			// 0x06.
			Command command = TestMouse.Pressing("Ab", TestMouse.Key(0x04, 1), TestMouse.Key(0x04, 0, 300));

			byte[] block = TestMouse.Apply(TestMouse.DocumentWith(RatS3Interface.ButtonId.Forwards, command), 2);

			Assert.Equal(0x06, TestMouse.Entry(block, 4)[0]);
			// Forwards is table position 4, so slot 2 gives macro 24.
			byte[] macro = mouse.GetMacro(24);
			Assert.NotNull(macro);
			Assert.Equal(new byte[] { 0x05, 0x00, 0x03, 5, 0, 4 }, macro[0..6]);
			Assert.Equal((byte)'A', macro[6]);
			// The macro's actions run from byte 56: key 0x04 down, a wait of 0x012C = 300, then
			// 0x84 for its release.
			Assert.Equal(new byte[] { 0x04, 0x01, 0x2C, 0x01, 0x84 }, macro[56..]);
		}

		[Fact]
		public void RepeatedKeyAndWheelActionsNeedAMacro()
		{
			HidDevice mouse = TestMouse.Fresh();
			Command twice = TestMouse.Pressing("CC", TestMouse.Key(0x06, 1), TestMouse.Key(0x06, 0), TestMouse.Key(0x06, 1), TestMouse.Key(0x06, 0));
			Command scroll = TestMouse.Pressing("Up", new Action(Action.EndPointType.Button, 0x01, 0x38, 1), new Action(Action.EndPointType.Wait, 0, 500, 0));
			ProfileDoc doc = TestMouse.DocumentWith(RatS3Interface.ButtonId.RightMouseButton, twice);
			ProfileDoc other = TestMouse.DocumentWith(RatS3Interface.ButtonId.ScrollWheelClick, scroll);
			doc.Commands.AddRange(other.Commands);
			doc.Controls.AddRange(other.Controls);

			byte[] block = TestMouse.Apply(doc, 0);

			Assert.Equal(0x06, TestMouse.Entry(block, 1)[0]);
			// In slot 0 the macro number equals the entry position: RightMouseButton is entry 1
			// and gets macro 1, ScrollWheelClick is entry 2 and gets macro 2.
			Assert.Equal(new byte[] { 0x06, 0x86, 0x06, 0x86 }, mouse.GetMacro(1)[56..]);
			Assert.Equal(0x06, TestMouse.Entry(block, 2)[0]);
			// The wheel action and the 500 wait (0x01F4) are written as macro 2.
			Assert.Equal(new byte[] { 0xFE, 0x03, 0xF4, 0x01, 0x00, 0x03, 0x00, 0x00, 0x00 }, mouse.GetMacro(2)[56..]);
		}

		[Fact]
		public void ProgrammedCommandWinsOverAFeatureFromTheProgrammingPage()
		{
			TestMouse.Fresh();
			ProfileDoc doc = TestMouse.DocumentWith(RatS3Interface.ButtonId.DpiButton, CtrlC());

			// ButtonFor 1 alone does not displace the command programmed on the DPI button.
			Rat.ButtonFor = 1;
			byte[] block = TestMouse.Apply(doc, 0);

			Assert.Equal(new byte[] { 0x02, 0x01, 0x06, 0x00, 0x00 }, TestMouse.Entry(block, 7));
			// The command stays on band 1 of the document's control.
			Assert.NotNull(((ControlProgrammable)doc.Controls[0]).Command(1));
		}

		[Fact]
		public void FeatureWinsFromTheDpiSwitchPageAndTheCommandIsRemoved()
		{
			TestMouse.Fresh();
			ProfileDoc doc = TestMouse.DocumentWith(RatS3Interface.ButtonId.DpiButton, CtrlC());
			DpiSwitchViewModel dpiSwitch = new DpiSwitchViewModel(TestMouse.Settings.FeatureMap);

			// Activating the DPI switch makes it the owner of the button: ButtonFor becomes 2,
			// entry 7 gets the feature and the apply removes the command from the document.
			dpiSwitch.IsActivated = true;
			byte[] block = TestMouse.Apply(doc, 0);

			Assert.Equal(2, Rat.ButtonFor);
			Assert.Equal(0x0B, TestMouse.Entry(block, 7)[0]);
			Assert.Null(((ControlProgrammable)doc.Controls[0]).Command(1));
		}
	}
}
