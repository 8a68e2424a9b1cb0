// Stand-in for the control library's editor of one D.P.I. level (X and Y values, optionally linked).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Saitek.WPF_ControlLib.Mice
{
	/// <summary>
	/// Edits one D.P.I. level: an X and a Y value between MINIMUM and MAXIMUM. While IsLinked,
	/// Y follows X.
	/// </summary>
	[TemplatePart(Name = "PART_X", Type = typeof(RangeBase))]
	[TemplatePart(Name = "PART_Y", Type = typeof(RangeBase))]
	public class DpiControl : Control
	{
		#region Dependency properties and events

		public static readonly DependencyProperty XValueProperty = DependencyProperty.Register(
			"XValue", typeof(ushort), typeof(DpiControl),
			new FrameworkPropertyMetadata((ushort)50, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, Event_XValueChanged));

		public static readonly DependencyProperty YValueProperty = DependencyProperty.Register(
			"YValue", typeof(ushort), typeof(DpiControl),
			new FrameworkPropertyMetadata((ushort)50, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, Event_YValueChanged));

		public static readonly DependencyProperty IsLinkedProperty = DependencyProperty.Register(
			"IsLinked", typeof(bool), typeof(DpiControl),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, Event_IsLinkedPropertyChanged));

		public static readonly DependencyProperty AxesLabelProperty = DependencyProperty.Register(
			"AxesLabel", typeof(string), typeof(DpiControl), new PropertyMetadata(null));

		public static readonly DependencyProperty AxisLabelProperty = DependencyProperty.Register(
			"AxisLabel", typeof(string), typeof(DpiControl), new PropertyMetadata(null));

		public static readonly DependencyProperty LinkAxisLabelProperty = DependencyProperty.Register(
			"LinkAxisLabel", typeof(string), typeof(DpiControl), new PropertyMetadata(null));

		public static readonly DependencyProperty IsLinkedLabelProperty = DependencyProperty.Register(
			"IsLinkedLabel", typeof(string), typeof(DpiControl), new PropertyMetadata(null));

		/// <summary>Raised (bubbling) whenever IsLinked changes.</summary>
		public static readonly RoutedEvent IsLinkedChangedEvent = EventManager.RegisterRoutedEvent(
			"IsLinkedChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DpiControl));

		#endregion

		/// <summary>The sliders' range.</summary>
		private const ushort MINIMUM = 50;
		private const ushort MAXIMUM = 12750;

		private RangeBase m_xSlider;
		private RangeBase m_ySlider;
		private bool m_updatingSliders;

		static DpiControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DpiControl), new FrameworkPropertyMetadata(typeof(DpiControl)));
		}

		#region Properties

		/// <summary>The X axis value; while IsLinked, setting it sets YValue too.</summary>
		public ushort XValue
		{
			get { return (ushort)GetValue(XValueProperty); }
			set { SetValue(XValueProperty, value); }
		}

		public ushort YValue
		{
			get { return (ushort)GetValue(YValueProperty); }
			set { SetValue(YValueProperty, value); }
		}

		/// <summary>Whether Y follows X; becoming linked copies X into Y.</summary>
		public bool IsLinked
		{
			get { return (bool)GetValue(IsLinkedProperty); }
			set { SetValue(IsLinkedProperty, value); }
		}

		public string AxesLabel
		{
			get { return (string)GetValue(AxesLabelProperty); }
			set { SetValue(AxesLabelProperty, value); }
		}

		public string AxisLabel
		{
			get { return (string)GetValue(AxisLabelProperty); }
			set { SetValue(AxisLabelProperty, value); }
		}

		public string LinkAxisLabel
		{
			get { return (string)GetValue(LinkAxisLabelProperty); }
			set { SetValue(LinkAxisLabelProperty, value); }
		}

		/// <summary>The link check box's text (the view sets it to On or Off).</summary>
		public string IsLinkedLabel
		{
			get { return (string)GetValue(IsLinkedLabelProperty); }
			set { SetValue(IsLinkedLabelProperty, value); }
		}

		public event RoutedEventHandler IsLinkedChanged
		{
			add { AddHandler(IsLinkedChangedEvent, value); }
			remove { RemoveHandler(IsLinkedChangedEvent, value); }
		}

		#endregion

		#region Template and sliders

		public override void OnApplyTemplate()
		{
			if (m_xSlider != null)
			{
				m_xSlider.ValueChanged -= Event_SliderValueChanged;
			}
			if (m_ySlider != null)
			{
				m_ySlider.ValueChanged -= Event_SliderValueChanged;
			}
			base.OnApplyTemplate();
			m_xSlider = GetTemplateChild("PART_X") as RangeBase;
			m_ySlider = GetTemplateChild("PART_Y") as RangeBase;
			UpdateSliders();
			if (m_xSlider != null)
			{
				m_xSlider.ValueChanged += Event_SliderValueChanged;
			}
			if (m_ySlider != null)
			{
				m_ySlider.ValueChanged += Event_SliderValueChanged;
			}
		}

		/// <summary>
		/// Puts the range and the control's values on the sliders; the sliders' own changes meanwhile
		/// (coercion into the range) are not taken back.
		/// </summary>
		private void UpdateSliders()
		{
			m_updatingSliders = true;
			try
			{
				UpdateSlider(m_xSlider, XValue);
				UpdateSlider(m_ySlider, YValue);
			}
			finally
			{
				m_updatingSliders = false;
			}
		}

		private void UpdateSlider(RangeBase slider, ushort value)
		{
			if (slider == null)
			{
				return;
			}
			slider.Minimum = MINIMUM;
			slider.Maximum = MAXIMUM;
			slider.Value = value;
		}

		private void Event_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (m_updatingSliders)
			{
				return;
			}
			ushort value = (ushort)Math.Max(ushort.MinValue, Math.Min(ushort.MaxValue, Math.Round(e.NewValue)));
			if (sender == m_xSlider)
			{
				XValue = value;
			}
			else if (sender == m_ySlider)
			{
				YValue = value;
			}
		}

		#endregion

		#region Property change handlers

		private static void Event_XValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DpiControl control = (DpiControl)d;
			if (control.IsLinked)
			{
				control.YValue = control.XValue;
			}
			control.UpdateSliders();
		}

		private static void Event_YValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DpiControl)d).UpdateSliders();
		}

		private static void Event_IsLinkedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DpiControl control = (DpiControl)d;
			if (control.IsLinked)
			{
				control.YValue = control.XValue;
			}
			control.RaiseEvent(new RoutedEventArgs(IsLinkedChangedEvent, control));
		}

		#endregion
	}
}
