// Stand-in for the framework's profile document: its name, commands, controls and device settings.
using System;
using System.Collections.Generic;
using System.Xml;
using SaiNode.Schema.SD;
using Saitek.ProfileControl.StoredProfiles;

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
		/// Reads a document: the root's Name attribute, its Controls (Programmable and Button
		/// elements with a hexadecimal Hid) and its Settings element.
		/// </summary>
		public static ProfileDoc Load(string xml)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xml);

			ProfileDoc doc = new ProfileDoc(xmlDoc.DocumentElement.GetAttribute("Name"));
			foreach (XmlElement control in xmlDoc.DocumentElement.SelectNodes("Controls/*"))
			{
				int hid = Convert.ToInt32(control.GetAttribute("Hid"), 16);
				if (control.Name == "Programmable")
					doc.Controls.Add(new ControlProgrammable(hid));
				else if (control.Name == "Button")
					doc.Controls.Add(new ControlButton(hid));
			}
			doc.Settings = xmlDoc.DocumentElement["Settings"];
			return doc;
		}

		public class ProfileInfo
		{
			public string Name { get; set; }
		}
	}
}
