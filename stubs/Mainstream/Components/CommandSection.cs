// Stand-in for the framework's programmable section on a programming page.
using System.Windows;
using System.Windows.Controls;
using SaiNode.Schema.SD;

namespace Saitek.ProfileControl
{
	/// <summary>
	/// The place of one programmable section on the programming page: it shows its Tag (the
	/// section number), role, band and, for axes, direction as its content.
	/// </summary>
	public class CommandSection : ContentControl
	{
		#region Dependency Properties

		public static readonly DependencyProperty BandProperty = DependencyProperty.Register(
			"Band", typeof(uint), typeof(CommandSection), new FrameworkPropertyMetadata(0u, Event_SectionChanged));

		public static readonly DependencyProperty RoleProperty = DependencyProperty.Register(
			"Role", typeof(PersistRole.EnumRoleType), typeof(CommandSection), new FrameworkPropertyMetadata(PersistRole.EnumRoleType.Button, Event_SectionChanged));

		public static readonly DependencyProperty DirectionalAxisProperty = DependencyProperty.Register(
			"DirectionalAxis", typeof(Directional.AxisDirection), typeof(CommandSection), new FrameworkPropertyMetadata(Directional.AxisDirection.POSITIVE, Event_SectionChanged));

		static CommandSection()
		{
			TagProperty.OverrideMetadata(typeof(CommandSection), new FrameworkPropertyMetadata(null, Event_SectionChanged));
		}

		#endregion

		#region Data Members

		private readonly TextBlock m_text = new TextBlock() { Margin = new Thickness(2) };

		#endregion

		#region Constructors

		public CommandSection()
		{
			Content = m_text;
			UpdateText();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The band of the control the section takes its command from.
		/// </summary>
		public uint Band
		{
			get { return (uint)GetValue(BandProperty); }
			set { SetValue(BandProperty, value); }
		}

		public PersistRole.EnumRoleType Role
		{
			get { return (PersistRole.EnumRoleType)GetValue(RoleProperty); }
			set { SetValue(RoleProperty, value); }
		}

		/// <summary>
		/// The direction of the axis the section takes its command from, when its role is Axis.
		/// </summary>
		public Directional.AxisDirection DirectionalAxis
		{
			get { return (Directional.AxisDirection)GetValue(DirectionalAxisProperty); }
			set { SetValue(DirectionalAxisProperty, value); }
		}

		#endregion

		#region Methods

		private void UpdateText()
		{
			string text = "Section " + Tag + ": " + Role + ", band " + Band;
			if (Role == PersistRole.EnumRoleType.Axis)
				text += ", " + DirectionalAxis;
			m_text.Text = text;
		}

		private static void Event_SectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((CommandSection)d).UpdateText();
		}

		#endregion
	}
}
