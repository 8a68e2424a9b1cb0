// Stand-in for the framework's stored profile: the commands of a profile document and the
// assignment of each programmable section, as they are sent to a device.
using System;
using System.Collections.Generic;
using System.Text;

namespace Saitek.ProfileControl.StoredProfiles
{
	public class Profile
	{
		public Profile(int sectionCount)
		{
			ProgrammableSections = new List<ProgrammableSection>();
			for (int i = 0; i < sectionCount; i++)
				ProgrammableSections.Add(new ProgrammableSection());
			Commands = new List<Command>();
		}

		public List<ProgrammableSection> ProgrammableSections { get; private set; }

		public List<Command> Commands { get; private set; }
	}

	public class ProgrammableSection
	{
		[Flags]
		public enum Flags
		{
			None = 0,
			Latched = 1
		}

		/// <summary>
		/// The id of the command assigned to the section, or null.
		/// </summary>
		public object Assignment { get; set; }

		public bool IsAssigned
		{
			get { return Assignment != null; }
		}

		public Flags SectionFlags { get; set; }
	}

	/// <summary>
	/// A command: the actions played when a control is pressed, released or held.
	/// </summary>
	public class Command
	{
		private readonly Dictionary<ActionBlock.Type, ActionBlock> m_blocks = new Dictionary<ActionBlock.Type, ActionBlock>();

		public Command(string name, bool playBack = false)
		{
			Id = Guid.NewGuid();
			Name = name;
			PlayBack = playBack;
		}

		public Guid Id { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// True when the press plays the actions recorded for the release.
		/// </summary>
		public bool PlayBack { get; private set; }

		public ActionBlock GetActionBlock(ActionBlock.Type type)
		{
			return m_blocks.TryGetValue(type, out ActionBlock block) ? block : null;
		}

		public void SetActionBlock(ActionBlock.Type type, ActionBlock block)
		{
			m_blocks[type] = block;
		}
	}

	public class ActionBlock
	{
		public enum Type
		{
			ButtonDown,
			ButtonUp,
			ActiveCondition
		}

		public ActionBlock(params Action[] actions)
		{
			Children = new List<Action>(actions);
		}

		public List<Action> Children { get; private set; }

		public int Count
		{
			get { return Children.Count; }
		}
	}

	/// <summary>
	/// One step of a command: a key or button usage pressed (Value 1) or released (Value 0),
	/// after Timeout milliseconds, or a wait of Usage milliseconds.
	/// </summary>
	public class Action
	{
		public enum EndPointType
		{
			Keyboard,
			Button,
			Wait
		}

		public Action(EndPointType endPoint, int page, int usage, int value, int timeout = 0)
		{
			EndPoint = endPoint;
			Page = page;
			Usage = usage;
			Value = value;
			Timeout = timeout;
		}

		public EndPointType EndPoint { get; private set; }
		public int Page { get; private set; }
		public int Usage { get; private set; }
		public int Value { get; private set; }
		public int Timeout { get; private set; }
	}

	/// <summary>
	/// Strings as a device stores them: UTF-16, little-endian.
	/// </summary>
	public static class ProfileStrings
	{
		/// <summary>
		/// Reads up to the first null character or the end of data.
		/// </summary>
		public static string GetString(byte[] data, int offset)
		{
			int end = offset;
			while (end + 1 < data.Length && (data[end] != 0 || data[end + 1] != 0))
				end += 2;
			return Encoding.Unicode.GetString(data, offset, end - offset);
		}

		/// <summary>
		/// Throws when the string does not fit after offset.
		/// </summary>
		public static void SetString(byte[] data, int offset, string value)
		{
			Encoding.Unicode.GetBytes(value, 0, value.Length, data, offset);
		}
	}
}
