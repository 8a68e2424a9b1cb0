// Stand-in for the host shell's update page, which checks a list of the newest packages.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Pr0fileEditorForms;

namespace Saitek.Branding.Mainstream
{
	/// <summary>
	/// The result of a check for a newer package.
	/// </summary>
	public class UpdateInformationEventArgs : EventArgs
	{
		public UpdateInformationEventArgs(PackageUpdate.PackageType packageType, bool updateAvaiable)
		{
			PackageType = packageType;
			UpdateAvaiable = updateAvaiable;
		}

		public PackageUpdate.PackageType PackageType { get; private set; }

		/// <summary>
		/// True when the newest version found is newer than the one checked.
		/// </summary>
		public bool UpdateAvaiable { get; private set; }
	}

	/// <summary>
	/// The update page: it reads the newest version of each package type from a list and reports
	/// whether it is newer than the installed one.
	/// </summary>
	public class PackageUpdate : UserControl
	{
		public enum PackageType
		{
			Driver,
			Software
		}

		#region Data Members

		/// <summary>
		/// How long an http request for the list may take.
		/// </summary>
		private static readonly HttpClient s_httpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(5) };

		private readonly TextBlock m_title;
		private readonly TextBlock m_newestVersion;
		private readonly TextBlock m_device;

		/// <summary>
		/// Cancelled by Uninitialize, so a check still running reports nothing afterwards.
		/// </summary>
		private CancellationTokenSource m_cancel = new CancellationTokenSource();

		#endregion

		#region Constructors

		public PackageUpdate()
		{
			m_title = new TextBlock() { FontWeight = FontWeights.Bold, Margin = new Thickness(8) };
			m_newestVersion = new TextBlock() { Margin = new Thickness(8, 0, 8, 4), Text = "No update information" };
			m_device = new TextBlock() { Margin = new Thickness(8, 0, 8, 4) };

			StackPanel panel = new StackPanel();
			panel.Children.Add(m_title);
			panel.Children.Add(m_newestVersion);
			panel.Children.Add(m_device);
			Content = panel;

			ApplyLocalizationStrings();
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised on the page's dispatcher with the result of each check.
		/// </summary>
		public event EventHandler<UpdateInformationEventArgs> UpdateInformation;

		#endregion

		#region Methods

		public void Initialize()
		{
			if (m_cancel.IsCancellationRequested)
				m_cancel = new CancellationTokenSource();

			ApplyLocalizationStrings();
		}

		public void Uninitialize()
		{
			m_cancel.Cancel();
		}

		public void ApplyLocalizationStrings()
		{
			m_title.Text = Localize.Update.ToUpper();
		}

		/// <summary>
		/// Reads, off the UI thread, the list at url (an http or https address, a file path or a
		/// file: URI) of lines "Type Version", and raises UpdateInformation on the page's
		/// dispatcher: an update is available when the list's version for type is newer than
		/// version. An unreadable list or a missing line reports no update.
		/// </summary>
		public void CheckForUpdatedPackage(string url, uint vid, uint pid, Version version, PackageType type)
		{
			CancellationToken token = m_cancel.Token;

			Task.Run(async () =>
			{
				Version newest = null;
				try
				{
					newest = FindVersion(await ReadListAsync(url, token), type);
				}
				catch (Exception)
				{
					// An unreachable address or a bad file means no update is known.
				}

				if (token.IsCancellationRequested)
					return;

				_ = Dispatcher.BeginInvoke(new Action(() => ReportUpdate(vid, pid, version, type, newest)));
			});
		}

		private static async Task<string> ReadListAsync(string url, CancellationToken token)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
			{
				if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
					return await s_httpClient.GetStringAsync(uri, token);

				if (uri.IsFile)
					return await File.ReadAllTextAsync(uri.LocalPath, token);
			}

			return await File.ReadAllTextAsync(url, token);
		}

		/// <summary>
		/// The version on the list's line for type, or null; blank lines and lines starting with #
		/// are skipped.
		/// </summary>
		private static Version FindVersion(string list, PackageType type)
		{
			foreach (string rawLine in list.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;

				string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length >= 2 &&
					Enum.TryParse(parts[0], true, out PackageType lineType) &&
					lineType == type &&
					Version.TryParse(parts[1], out Version lineVersion))
				{
					return lineVersion;
				}
			}

			return null;
		}

		private void ReportUpdate(uint vid, uint pid, Version version, PackageType type, Version newest)
		{
			bool available = newest != null && newest > version;

			m_newestVersion.Text = newest == null
				? "No update information for " + type
				: "Newest " + type + ": " + newest + (available ? " (update available)" : " (up to date)");
			m_device.Text = string.Format("Device VID {0:X4} PID {1:X4}", vid, pid);

			UpdateInformation?.Invoke(this, new UpdateInformationEventArgs(type, available));
		}

		#endregion
	}
}
