// Stand-in for the framework's profile editing operations.
using System.Linq;
using SaiNode.Schema.SD;
using Saitek.ProfileEditorControl;

namespace Saitek.ProfileControl
{
	public static class ProfileOperations
	{
		/// <summary>
		/// The document being sent to a device.
		/// </summary>
		internal static ProfileDoc CurrentDocument { get; set; }

		/// <summary>
		/// Takes the command off a control of the document being sent.
		/// </summary>
		public static void RemoveCommandFromControl(int id, uint band)
		{
			if (CurrentDocument == null)
				return;

			foreach (ControlProgrammable control in CurrentDocument.Controls.OfType<ControlProgrammable>().Where(c => c.Hid == id))
				control.Remove(band);
		}
	}
}
