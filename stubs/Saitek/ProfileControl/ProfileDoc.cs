// Stand-in for the framework's profile document: its name, commands, controls and device settings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SaiNode.Schema.SD;
using Saitek.ProfileControl.StoredProfiles;
using Action = Saitek.ProfileControl.StoredProfiles.Action;

namespace Saitek.ProfileEditorControl
{
	public class ProfileDoc
	{
		public ProfileDoc(string name)
		{
			CurrentProfile = new ProfileInfo() { Name = name };
			Commands = new List<Command>();
			Controls = new List<object>();
		}

		public ProfileInfo CurrentProfile { get; private set; }

		public List<Command> Commands { get; private set; }

		/// <summary>
		/// The controls of the document: ControlProgrammable and ControlButton.
		/// </summary>
		public List<object> Controls { get; private set; }

		/// <summary>
		/// The device settings the document carries, or null.
		/// </summary>
		public XmlElement Settings { get; set; }

		/// <summary>
		/// Reads a document: the root's Name attribute; its Commands, each a Command element with a
		/// Name and, per action block (ButtonDown, ButtonUp, ActiveCondition), Action elements with
		/// an EndPoint, a hexadecimal Page and Usage, a Value and a Timeout in milliseconds (each 0
		/// when absent); its Controls (Programmable and Button elements with a hexadecimal Hid), where
		/// a Programmable element's Assign elements give a command by name to a Band or to an axis
		/// Direction; and its Settings element.
		/// </summary>
		public static ProfileDoc Load(string xml)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xml);

			ProfileDoc doc = new ProfileDoc(xmlDoc.DocumentElement.GetAttribute("Name"));
			foreach (XmlElement element in xmlDoc.DocumentElement.SelectNodes("Commands/Command"))
			{
				Command command = new Command(element.GetAttribute("Name"));
				foreach (XmlElement block in element.ChildNodes.OfType<XmlElement>())
				{
					List<Action> actions = new List<Action>();
					foreach (XmlElement action in block.SelectNodes("Action"))
					{
						actions.Add(new Action(Enum.Parse<Action.EndPointType>(action.GetAttribute("EndPoint")),
							ReadNumber(action, "Page", 16), ReadNumber(action, "Usage", 16),
							ReadNumber(action, "Value", 10), ReadNumber(action, "Timeout", 10)));
					}
					command.SetActionBlock(Enum.Parse<ActionBlock.Type>(block.Name), new ActionBlock(actions.ToArray()));
				}
				doc.Commands.Add(command);
			}

			foreach (XmlElement control in xmlDoc.DocumentElement.SelectNodes("Controls/*"))
			{
				int hid = Convert.ToInt32(control.GetAttribute("Hid"), 16);
				if (control.Name == "Programmable")
				{
					ControlProgrammable programmable = new ControlProgrammable(hid);
					foreach (XmlElement assign in control.SelectNodes("Assign"))
					{
						Guid commandId = doc.Commands.First(c => c.Name == assign.GetAttribute("Command")).Id;
						if (assign.HasAttribute("Direction"))
							programmable.Assign(Enum.Parse<Directional.AxisDirection>(assign.GetAttribute("Direction")), commandId);
						else
							programmable.Assign(uint.Parse(assign.GetAttribute("Band")), commandId);
					}
					doc.Controls.Add(programmable);
				}
				else if (control.Name == "Button")
					doc.Controls.Add(new ControlButton(hid));
			}
			doc.Settings = xmlDoc.DocumentElement["Settings"];
			return doc;
		}

		/// <summary>
		/// A number attribute in the base; 0 when it is absent.
		/// </summary>
		private static int ReadNumber(XmlElement element, string name, int fromBase)
		{
			return element.HasAttribute(name) ? Convert.ToInt32(element.GetAttribute(name), fromBase) : 0;
		}

		public class ProfileInfo
		{
			public string Name { get; set; }
		}
	}
}
