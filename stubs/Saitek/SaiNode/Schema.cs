// Stand-in for the framework's device schema: the controls of a profile document and their roles.
using System.Collections.Generic;

namespace SaiNode.Schema.SD
{
	public class PersistRole
	{
		/// <summary>
		/// Button and Axis are also named by what they carry: a command or a directional pair.
		/// </summary>
		public enum EnumRoleType
		{
			Button,
			Axis,
			Command = Button,
			Directional = Axis
		}
	}

	public class Directional
	{
		public enum AxisDirection
		{
			POSITIVE,
			NEGATIVE
		}

		/// <summary>
		/// The command assigned to one direction of an axis control, or null.
		/// </summary>
		public static object GetCommand(ControlProgrammable control, AxisDirection direction)
		{
			return control.Command(direction);
		}
	}

	/// <summary>
	/// A control that takes a command on each band, or on each direction of an axis.
	/// </summary>
	public class ControlProgrammable
	{
		private readonly Dictionary<uint, object> m_commands = new Dictionary<uint, object>();
		private readonly Dictionary<Directional.AxisDirection, object> m_directionalCommands = new Dictionary<Directional.AxisDirection, object>();

		public ControlProgrammable(int hid)
		{
			Hid = hid;
		}

		public int Hid { get; private set; }

		/// <summary>
		/// The id of the command assigned on a band, or null.
		/// </summary>
		public object Command(uint band)
		{
			return m_commands.TryGetValue(band, out object id) ? id : null;
		}

		internal object Command(Directional.AxisDirection direction)
		{
			return m_directionalCommands.TryGetValue(direction, out object id) ? id : null;
		}

		public void Assign(uint band, object commandId)
		{
			m_commands[band] = commandId;
		}

		public void Assign(Directional.AxisDirection direction, object commandId)
		{
			m_directionalCommands[direction] = commandId;
		}

		/// <summary>
		/// Takes off the command of a band and those of the axis directions.
		/// </summary>
		public void Remove(uint band)
		{
			m_commands.Remove(band);
			m_directionalCommands.Clear();
		}

		/// <summary>
		/// Takes off every command.
		/// </summary>
		public void Clear()
		{
			m_commands.Clear();
			m_directionalCommands.Clear();
		}
	}

	/// <summary>
	/// A button control and how it behaves when pressed.
	/// </summary>
	public class ControlButton
	{
		public ControlButton(int hid)
		{
			Hid = hid;
		}

		public int Hid { get; private set; }

		public bool Latched { get; set; }
	}
}
