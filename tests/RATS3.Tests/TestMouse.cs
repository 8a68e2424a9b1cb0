using System.Collections.Generic;
using RATS3.Pages.Programming.PMW3389;
using SaiNode.Schema.SD;
using Saitek.Devices;
using Saitek.ProfileControl.StoredProfiles;
using Saitek.ProfileEditorControl;
using Saitek.RATPro;
using Xunit;

// RatS3Interface is one instance for the process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RATS3.Tests
{
	/// <summary>
	/// The simulated mouse and the interface the program talks to it through.
	/// </summary>
	internal static class TestMouse
	{
		/// <summary>
		/// The offset of a button table position in a profile block.
		/// </summary>
		public const int BUTTON_TABLE = 80;

		public static RatS3Interface Rat
		{
			get { return RatS3Interface.Instance; }
		}

		public static SensorSettings Settings
		{
			get { return (SensorSettings)Rat.GetSensorSettings(RatProInterface.SupportedSensors.PMW3389); }
		}

		/// <summary>
		/// Plugs in a new mouse and resets the interface to factory defaults, which also drops
		/// what it cached of the last mouse.
		/// </summary>
		public static HidDevice Fresh()
		{
			Rat.Initialize();
			HidDevice mouse = new HidDevice();
			HidManager.Attach(mouse);

			Rat.ResetToFactoryDefaults();
			Rat.ButtonFor = 0;
			Rat.GetSelectedProfile(out byte slot);
			return mouse;
		}

		/// <summary>
		/// Sends a document to a slot as the host's auto-apply does, and returns the block the
		/// mouse then holds.
		/// </summary>
		public static byte[] Apply(ProfileDoc doc, byte slot)
		{
			Rat.SendProfileToDevice(doc, Rat.ProfileDevice, slot);
			return HidManager.Mouse.GetSlot(slot);
		}

		/// <summary>
		/// The 5-byte entry at a button table position.
		/// </summary>
		public static byte[] Entry(byte[] block, int position)
		{
			byte[] entry = new byte[5];
			System.Array.Copy(block, BUTTON_TABLE + position * 5, entry, 0, 5);
			return entry;
		}

		/// <summary>
		/// A document whose control of the given section carries the command.
		/// </summary>
		public static ProfileDoc DocumentWith(RatS3Interface.ButtonId section, Command command)
		{
			ControlAssignment assignment = Rat.ControlAssignments[(int)section];
			ControlProgrammable control = new ControlProgrammable(assignment.Id);
			control.Assign((uint)assignment.Band, command.Id);

			ProfileDoc doc = new ProfileDoc("Test");
			doc.Commands.Add(command);
			doc.Controls.Add(control);
			return doc;
		}

		public static Action Key(int usage, int value, int timeout = 0)
		{
			return new Action(Action.EndPointType.Keyboard, 0x07, usage, value, timeout);
		}

		/// <summary>
		/// A command whose press plays the actions.
		/// </summary>
		public static Command Pressing(string name, params Action[] actions)
		{
			Command command = new Command(name);
			command.SetActionBlock(ActionBlock.Type.ButtonDown, new ActionBlock(actions));
			return command;
		}
	}

	/// <summary>
	/// The programming page (RATS3Programming) is WPF and cannot be built in a test, so this hands
	/// the section assignments in through Events.SetProgrammableSectionCommand the way its
	/// Event_SetProgrammableSectionCommand does: every section whose control matches gets the
	/// control's command for the section's band or direction.
	/// </summary>
	public abstract class ProgrammingPageTest : System.IDisposable
	{
		protected ProgrammingPageTest()
		{
			Saitek.ProfileEvents.EventsInstance.Events.SetProgrammableSectionCommand.Register(AssignSections);
		}

		public void Dispose()
		{
			Saitek.ProfileEvents.EventsInstance.Events.SetProgrammableSectionCommand.Unregister(AssignSections);
		}

		private static void AssignSections(ControlProgrammable control, Profile profile)
		{
			foreach (KeyValuePair<int, ControlAssignment> item in RatS3Interface.Instance.ControlAssignments)
			{
				if (item.Value.Id != control.Hid)
					continue;

				if (item.Value.Role == PersistRole.EnumRoleType.Directional)
					profile.ProgrammableSections[item.Key].Assignment = Directional.GetCommand(control, item.Value.DirectionalAxis);
				else
					profile.ProgrammableSections[item.Key].Assignment = control.Command((uint)item.Value.Band);
			}
		}
	}
}
