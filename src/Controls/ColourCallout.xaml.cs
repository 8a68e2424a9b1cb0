using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using Saitek.WPF_ControlLib;
using RATS3.ViewModels;


namespace RATS3.Controls
{
    /// <summary>
    /// This is a control that represents the colour zone callout line and the colour zone button.
    /// </summary>
    public class ColourCalloutControl : RadioButton
    {
        /// <summary>
        /// Dependency and interface property mapped to the dependency property ColourZoneProperty
        /// </summary>
        public static readonly DependencyProperty ColourZoneProperty;
        /// <summary>
        /// Dependency and interface property mapped to the dependency property PathDataProperty
        /// </summary>
        public static readonly DependencyProperty PathDataProperty;
        /// <summary>
        /// Dependency and interface property mapped to the dependency property ContainerCanvasTopProperty
        /// </summary>
        public static readonly DependencyProperty ContainerCanvasTopProperty;
        /// <summary>
        /// Dependency and interface property mapped to the dependency property ContainerCanvasLeftProperty
        /// </summary>
        public static readonly DependencyProperty ContainerCanvasLeftProperty;
        /// <summary>
        /// Dependency and interface property mapped to the dependency property DefaultDisplayProperty
        /// </summary>
        public static readonly DependencyProperty DefaultDisplayProperty;
        /// <summary>
        /// Dependency and interface property mapped to the dependency property OverDisplayProperty
        /// </summary>
        public static readonly DependencyProperty OverDisplayProperty;
        /// <summary>
        /// Dependency and interface property mapped to the dependency property CheckedDisplayProperty
        /// </summary>
        public static readonly DependencyProperty CheckedDisplayProperty;
        /// <summary>
        /// Static constructor to setup the dependency properties.
        /// </summary>
        static ColourCalloutControl()
        {
            // Register the dependency property and provide it with metadata.
            ColourZoneProperty = DependencyProperty.Register
            (
                "ColourZone", //name
                typeof(ColourViewModel), // value type
                typeof(ColourCalloutControl), // owner
                new FrameworkPropertyMetadata(new ColourViewModel()) // default value
            );
            // No default is supplied, so the callout path is null until a style or binding sets
            // it.
            PathDataProperty = DependencyProperty.Register
            (
                "PathData", //name
                typeof(Geometry), // value type
                typeof(ColourCalloutControl), // owner
                new UIPropertyMetadata() // default value
            );
            // Defaults to 0.0, meaning the top of the containing canvas. The value is only stored
            // here and has to be passed on to the canvas to take effect.
            ContainerCanvasTopProperty = DependencyProperty.Register
            (
                "ContainerCanvasTop", //name
                typeof(double), // value type
                typeof(ColourCalloutControl), // owner
                new UIPropertyMetadata(0.0) // default value
            );
            // Defaults to 0.0, the left edge of the containing canvas, and like the top value it
            // is applied by the canvas, not by this control.
            ContainerCanvasLeftProperty = DependencyProperty.Register
            (
                "ContainerCanvasLeft", //name
                typeof(double), // value type
                typeof(ColourCalloutControl), // owner
                new UIPropertyMetadata(0.0) // default value
            );
            // These three hold the content for the normal, hover and checked states. They are
            // typed object so any content can be given, and each defaults to null.
            DefaultDisplayProperty = DependencyProperty.Register("DefaultDisplay", typeof(object), typeof(ColourCalloutControl), new PropertyMetadata(null));
            OverDisplayProperty = DependencyProperty.Register("OverDisplay", typeof(object), typeof(ColourCalloutControl), new PropertyMetadata(null));
            CheckedDisplayProperty = DependencyProperty.Register("CheckedDisplay", typeof(object), typeof(ColourCalloutControl), new PropertyMetadata(null));

            // Override the default style key for this control.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata
            (
                typeof(ColourCalloutControl),
                new FrameworkPropertyMetadata(typeof(ColourCalloutControl))
            );
        }

        /// <summary>
        /// Each callout starts with a colour zone of its own, which a set or bound value replaces.
        /// </summary>
        public ColourCalloutControl()
        {
            ColourZone = new ColourViewModel();
        }

		/// <summary>
		/// WPF property mapped to the dependency property DefaultDisplayProperty
		/// </summary>
        public object DefaultDisplay
        {
            // Returns whatever was set, with no cast, because the property is typed object.
            get { return GetValue(DefaultDisplayProperty); }
            set { SetValue(DefaultDisplayProperty, value); }
        }

        /// <summary>
        /// WPF property mapped to the dependency property OverDisplayProperty
        /// </summary>
        public object OverDisplay
        {
            // The hover content is stored as object like the other two state displays, and reads
            // null when unset.
            get { return GetValue(OverDisplayProperty); }
            set { SetValue(OverDisplayProperty, value); }
        }

        /// <summary>
        /// WPF property mapped to the dependency property CheckedDisplayProperty
        /// </summary>
        public object CheckedDisplay
        {
            // Content for the checked state. Since the control is a RadioButton, only one checked
            // button per group shows this content at a time.
            get { return GetValue(CheckedDisplayProperty); }
            set { SetValue(CheckedDisplayProperty, value); }
        }
        /// <summary>
        /// WPF property mapped to the dependency property ColourZoneProperty
        /// The viewmodel for this colour zone.
        /// </summary>
        public ColourViewModel ColourZone
        {
            // Never null: each instance starts with its own ColourViewModel, and the registered
            // default is left for a binding that cannot resolve.
            get { return (ColourViewModel)GetValue(ColourZoneProperty); }
            set { SetValue(ColourZoneProperty, value); }
        }


        /// <summary>
        /// WPF property mapped to the dependency property PathDataProperty
        /// </summary>
        public Geometry PathData
        {
            // Can return null, since the property has no registered default.
            get { return (Geometry)GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }


        /// <summary>
        /// WPF property mapped to the dependency property ContainerCanvasTopProperty
        /// This one needs to be passed to the containing canvas.
        /// </summary>
        public double ContainerCanvasTop 
        {
            // The cast is valid because the property is registered as double with a double
            // default.
            get { return (double)GetValue(ContainerCanvasTopProperty); }
            set { SetValue(ContainerCanvasTopProperty, value); }
        }

        /// <summary>
        /// WPF property mapped to the dependency property ContainerCanvasLeftProperty
        /// This one needs to be passed to the containing canvas.
        /// </summary>
        public double ContainerCanvasLeft
        {
            // Written like the top value and read by the containing canvas to place the callout
            // horizontally.
            get { return (double)GetValue(ContainerCanvasLeftProperty); }
            set { SetValue(ContainerCanvasLeftProperty, value); }
        }
    }
}
