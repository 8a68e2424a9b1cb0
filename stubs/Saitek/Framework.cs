// Stand-in for the framework's small shared parts: folders, event arguments, handler and
// plug-in interfaces, device seeds and XML helpers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;

namespace Saitek
{
	public static class Folders
	{
		/// <summary>
		/// The folder under the user's application data where the control panels keep their files.
		/// </summary>
		public static string GalraZoRoot
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalraZo"); }
		}
	}
}

namespace Saitek.CustomArgs
{
	/// <summary>
	/// The argument of an event that carries no data.
	/// </summary>
	public class NoArgs
	{
	}
}

namespace Saitek.Interfaces
{
	public delegate void Handler<T>(T argument);

	public delegate void Handler<T1, T2>(T1 first, T2 second);

	/// <summary>
	/// A control panel plug-in as the host loads it.
	/// </summary>
	public interface IProfileDevice
	{
		ReadOnlyCollection<IProfileView> Views();
		ReadOnlyCollection<IProfileView> Views(string skinId);
		IApplicationView ApplicationView(string skinId);
	}

	/// <summary>
	/// A plug-in that brings the seed of its device.
	/// </summary>
	public interface IControllerDllContainsSeed
	{
		void InstallSeed();
	}

	public interface IProfileView
	{
	}

	/// <summary>
	/// The control panel the host shows for a plug-in.
	/// </summary>
	public interface IApplicationView
	{
	}
}

namespace Saitek.DeviceSeeds
{
	/// <summary>
	/// The device seeds installed by the plug-ins: XML that names each device and its controls.
	/// </summary>
	public class Seeds
	{
		private static readonly Seeds s_instance = new Seeds();
		private readonly List<XmlDocument> m_seeds = new List<XmlDocument>();

		public static Seeds Instance
		{
			get { return s_instance; }
		}

		/// <summary>
		/// Installs a seed, in place of an installed one with the same root name.
		/// </summary>
		public void AddSeed(string seed)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(seed);

			m_seeds.RemoveAll(s => s.DocumentElement.GetAttribute("Name") == xmlDoc.DocumentElement.GetAttribute("Name"));
			m_seeds.Add(xmlDoc);
		}
	}
}

namespace Saitek.Helpers
{
	public static class Xml
	{
		/// <summary>
		/// The first child element of parent with the tag, or null.
		/// </summary>
		public static XmlNode FindNode(XmlNode parent, string tag)
		{
			return parent == null ? null : parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.Name == tag);
		}
	}
}
