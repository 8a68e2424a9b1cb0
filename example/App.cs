using System;
using System.Windows;

namespace RATS3.Example
{
	/// <summary>
	/// Plays the host program: installs the plug-in's seed and shows its control panel.
	/// Start with -factory for the factory settings page.
	/// </summary>
	public static class App
	{
		[STAThread]
		public static void Main()
		{
			Controller controller = new Controller();
			controller.InstallSeed();

			Window window = new Window()
			{
				Title = "RATS3",
				Width = 1024,
				Height = 720,
				Content = controller.ApplicationView("")
			};

			new Application().Run(window);
		}
	}
}
