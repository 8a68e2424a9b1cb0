// Stand-in for the host shell's message box; it writes the message to standard output.
using System;

namespace Saitek.Branding.Mainstream
{
	/// <summary>
	/// A message shown to the user, written as a line to standard output.
	/// </summary>
	public class MessageBox
	{
		/// <summary>
		/// Writes "title: text" (only the text when the title is empty) and returns the message.
		/// </summary>
		public static MessageBox Show(string title, string text)
		{
			Console.Out.WriteLine(string.IsNullOrEmpty(title) ? text : title + ": " + text);
			return new MessageBox();
		}
	}
}
