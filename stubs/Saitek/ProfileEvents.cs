// Stand-in for the framework's event hub, through which the host and the plug-ins tell each
// other of language changes, the Clear command and the sections of a profile being sent.
using System.Collections.Generic;
using SaiNode.Schema.SD;
using Saitek.CustomArgs;
using Saitek.Interfaces;
using Saitek.ProfileControl.StoredProfiles;

namespace Saitek.ProfileEvents
{
	public static class EventsInstance
	{
		private static readonly ProfileEventHub s_events = new ProfileEventHub();

		public static ProfileEventHub Events
		{
			get { return s_events; }
		}
	}

	public class ProfileEventHub
	{
		public EventRegistrar<NoArgs> LanguageChanged { get; } = new EventRegistrar<NoArgs>();

		public EventRegistrar<NoArgs> Command_ClearProfile { get; } = new EventRegistrar<NoArgs>();

		/// <summary>
		/// Raised for each programmable control of a document being sent to a device, so the
		/// device's page assigns its command to the matching sections.
		/// </summary>
		public EventRegistrar<ControlProgrammable, Profile> SetProgrammableSectionCommand { get; } = new EventRegistrar<ControlProgrammable, Profile>();

		/// <summary>
		/// Raised for each button control of a document being sent, so the device's page sets the
		/// flags of the matching sections.
		/// </summary>
		public EventRegistrar<ControlButton, Profile> SetProgrammableSectionFlag { get; } = new EventRegistrar<ControlButton, Profile>();
	}

	/// <summary>
	/// Handlers are matched by delegate equality, so a new delegate for the same method and target
	/// unregisters the one registered.
	/// </summary>
	public class EventRegistrar<T>
	{
		private readonly List<Handler<T>> m_handlers = new List<Handler<T>>();

		public void Register(Handler<T> handler)
		{
			m_handlers.Add(handler);
		}

		public void Unregister(Handler<T> handler)
		{
			m_handlers.Remove(handler);
		}

		public void Raise(T argument)
		{
			foreach (Handler<T> handler in m_handlers.ToArray())
				handler(argument);
		}
	}

	public class EventRegistrar<T1, T2>
	{
		private readonly List<Handler<T1, T2>> m_handlers = new List<Handler<T1, T2>>();

		public void Register(Handler<T1, T2> handler)
		{
			m_handlers.Add(handler);
		}

		public void Unregister(Handler<T1, T2> handler)
		{
			m_handlers.Remove(handler);
		}

		public void Raise(T1 first, T2 second)
		{
			foreach (Handler<T1, T2> handler in m_handlers.ToArray())
				handler(first, second);
		}
	}
}
