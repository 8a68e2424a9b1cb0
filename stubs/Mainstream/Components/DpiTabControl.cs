// Stand-in for the host shell's tab control of DPI levels, which shows a header above its tabs.
using System.Windows;
using System.Windows.Controls;

namespace Saitek.Branding.Mainstream.Components.DpiTabControl
{
	/// <summary>
	/// A tab control with a header above its tabs; items without a tab header are numbered from 1.
	/// Its look is in Themes/Generic.xaml.
	/// </summary>
	public class DpiTabControl : TabControl
	{
		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
			"Header", typeof(object), typeof(DpiTabControl), new FrameworkPropertyMetadata(null));

		static DpiTabControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DpiTabControl), new FrameworkPropertyMetadata(typeof(DpiTabControl)));
		}

		/// <summary>
		/// The content shown above the tabs.
		/// </summary>
		public object Header
		{
			get { return GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}

		/// <summary>
		/// Gives a tab with no header its item's position, counted from 1.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);

			if (element is TabItem tab && tab.Header == null)
				tab.Header = (Items.IndexOf(item) + 1).ToString();
		}
	}
}
