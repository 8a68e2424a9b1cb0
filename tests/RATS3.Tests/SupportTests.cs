/*
 * Checks that each of the four support commands opens its own resource link through the launcher
 * passed to the view model, in the order the commands run.
 */
using System.Collections.Generic;
using RATS3.Properties;
using RATS3.ViewModels;
using Saitek.Branding.Mainstream.Services.UrlLauncher;
using Xunit;

namespace RATS3.Tests
{
	public class SupportTests
	{
		/// <summary>
		/// Records the addresses it is asked to open.
		/// </summary>
		private class RecordingLauncher : IUrlLauncher
		{
			/// <summary>
			/// Addresses in the order they were launched.
			/// </summary>
			public List<string> Launched { get; } = new List<string>();

			public void Launch(string url)
			{
				Launched.Add(url);
			}
		}

		[Fact]
		public void EachSupportCommandLaunchesItsOwnLink()
		{
			RecordingLauncher launcher = new RecordingLauncher();
			SupportViewModel support = new SupportViewModel(launcher);

			support.ManualCommand.Execute(null);
			support.QuickStartGuideCommand.Execute(null);
			support.DriversAndSoftwareCommand.Execute(null);
			support.ContactCommand.Execute(null);

			// The order of the list matches the order the commands ran.
			Assert.Equal(new[] { Resources.ManualUrl, Resources.QuickStartGuideUrl, Resources.DriversAndSoftwareUrl, Resources.ContactUrl }, launcher.Launched);
			// The four addresses are all different.
			Assert.Equal(4, new HashSet<string>(launcher.Launched).Count);
		}
	}
}
