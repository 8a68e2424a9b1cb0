/*
 * Wraps a WPF combo box that picks one mouse button, and keeps its selection and a ButtonId
 * dependency property in step both ways. Assigning ButtonId runs the property-changed callback,
 * which selects the matching item. Event_ButtonSelect_SelectionChanged covers the other direction:
 * it reads the selected item's Tag as an Image and that image's Tag as the id, and keeps the image
 * for SetImage. The inner combo box's SelectionChanged is also re-raised from this control, so
 * owners can react to a pick.
 */
using System.Windows;
using System.Windows.Controls;
using Pr0fileEditorForms;

namespace RATS3.Pages.Programming.PMW3389
{
	/// <summary>
	/// Interaction logic for ButtonComboBox.xaml
	/// </summary>
	public partial class ButtonComboBox : UserControl
	{
		#region Member Variables

        /// <summary>
        /// Image of the last picked item, stored by the selection handler and null until it runs;
        /// Image and SetImage both read it.
        /// </summary>
        Image m_selectedImage = null;

		#endregion

		#region Constructors

		public ButtonComboBox()
		{
			InitializeComponent();

            // Setting Button Image And Assignments
            w_noButtonImage.Tag = RatS3Interface.ButtonId.UnSelected;
            // Each image's Tag carries its ButtonId, so when a selected item's Tag yields one of
            // these images the selection handler can turn it straight into an id.
            w_rightButtonImage.Tag = RatS3Interface.ButtonId.RightMouseButton;
            w_scrollWheelButtonImage.Tag = RatS3Interface.ButtonId.ScrollWheelClick;
            w_forwardsButtonImage.Tag = RatS3Interface.ButtonId.Forwards;
            w_backButtonImage.Tag = RatS3Interface.ButtonId.Back;
            w_dpiButtonImage.Tag = RatS3Interface.ButtonId.DpiButton;
            w_precisionAimImage.Tag = RatS3Interface.ButtonId.PrecisionAimButton;
            w_scrollWheelForwardImage.Tag = RatS3Interface.ButtonId.ScrollWheelForwards;
            w_scrollWheelBackImage.Tag = RatS3Interface.ButtonId.ScrollWheelBack;
            
            // Subscribed after InitializeComponent so the inner combo box exists; every inner
            // selection change is re-raised through this control's own SelectionChanged event.
            w_buttonSelection.SelectionChanged += Event_ButtonSelection_SelectionChanged;
		}

		#endregion

		#region Properties
        /// <summary>
        /// Read-only view of the last picked image; null before any selection.
        /// </summary>
        public  Image Image
        {
            get 
            {
                return m_selectedImage;
            }
        }

        /// <summary>
        /// Backed by ButtonIdProperty, so an assignment goes through
        /// Event_OnButtonIdPropertyChanged and moves the selection; assigning the value it already
        /// holds does nothing, because WPF calls the callback only when the value changes.
        /// </summary>
        [System.ComponentModel.Category("Button Combo Box")]
        public RatS3Interface.ButtonId ButtonId
        {
            get { return (RatS3Interface.ButtonId)this.GetValue(ButtonIdProperty); }
            set { this.SetValue(ButtonIdProperty, value); }
        }

        #endregion

		#region Public Methods

		public void ApplyLocalizationStrings()
		{
            w_noButtonItem.Content = Localize.NoButton;
            w_rightButtonItem.Content = Localize.RightMouseButton;
            w_scrollWheelButtonItem.Content = Localize.ScrollWheelButton;
            w_forwardsButtonItem.Content = Localize.ForwardsButton;
            w_backButtonItem.Content = Localize.BackButton;
            w_dpiButtonItem.Content = Localize.DpiButton;
            w_precisionAimItem.Content = Localize.PrecisionAim;
            w_scrollWheelForwardItem.Content = Localize.ScrollWheelForward;
            w_scrollWheelBackItem.Content = Localize.ScrollWheelBack;
		}

        /// <summary>
        /// Copies both picture and opacity so the destination looks exactly like the picked image,
        /// dimmed or not; a selection must have happened first, since Image is read without a null
        /// check.
        /// </summary>
        public void SetImage(Image destination)
        {
            destination.Source = Image.Source;
            destination.Opacity = Image.Opacity;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Maps the new id to its ComboBoxItem; setting SelectedItem raises the inner
        /// SelectionChanged, which is then forwarded to this control's listeners.
        /// </summary>
        protected void OnButtonIdPropertyChanged(RatS3Interface.ButtonId oldValue, RatS3Interface.ButtonId newValue)
        {
            switch (newValue)
            {
                case RatS3Interface.ButtonId.DpiButton:
                    w_buttonSelection.SelectedItem = w_dpiButtonItem;
                    break;

                case RatS3Interface.ButtonId.Back:
                    w_buttonSelection.SelectedItem = w_backButtonItem;
                    break;

                case RatS3Interface.ButtonId.Forwards:
                    w_buttonSelection.SelectedItem = w_forwardsButtonItem;
                    break;

                case RatS3Interface.ButtonId.PrecisionAimButton:
                    w_buttonSelection.SelectedItem = w_precisionAimItem;
                    break;

                case RatS3Interface.ButtonId.RightMouseButton:
                    w_buttonSelection.SelectedItem = w_rightButtonItem;
                    break;

                case RatS3Interface.ButtonId.ScrollWheelBack:
                    w_buttonSelection.SelectedItem = w_scrollWheelBackItem;
                    break;

                case RatS3Interface.ButtonId.ScrollWheelClick:
                    w_buttonSelection.SelectedItem = w_scrollWheelButtonItem;
                    break;

                case RatS3Interface.ButtonId.ScrollWheelForwards:
                    w_buttonSelection.SelectedItem = w_scrollWheelForwardItem;
                    break;

                default:
                    
                    // Undefined, which is the property default, lands here along with any unlisted
                    // id; only UnSelected changes the selection, and the rest leave the current
                    // item in place.
                    if (newValue == RatS3Interface.ButtonId.UnSelected)
                    {
                        w_buttonSelection.SelectedItem = w_noButtonItem;
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts at Undefined, which selects no item, so the combo box keeps its initial selection
        /// until a real id is assigned.
        /// </summary>
        public static readonly DependencyProperty ButtonIdProperty = DependencyProperty.Register("ButtonId", typeof(RatS3Interface.ButtonId), typeof(ButtonComboBox), new FrameworkPropertyMetadata(RatS3Interface.ButtonId.Undefined, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(Event_OnButtonIdPropertyChanged)));
        /// <summary>
        /// Static because the metadata is shared by every instance; it casts d back to a
        /// ButtonComboBox, ignores other owners and passes the old and new ids to the instance
        /// method.
        /// </summary>
        static void Event_OnButtonIdPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonComboBox comboBox = d as ButtonComboBox;

            if (comboBox != null)
            {
                comboBox.OnButtonIdPropertyChanged((RatS3Interface.ButtonId)e.OldValue, (RatS3Interface.ButtonId)e.NewValue);
            }
        }

        public event SelectionChangedEventHandler SelectionChanged;
        /// <summary>
        /// Re-raised with this control as sender but with the same args, so AddedItems and
        /// RemovedItems still hold the inner ComboBoxItems.
        /// </summary>
        private void Event_ButtonSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        /// <summary>
        /// Returns null when nothing is selected, when the selection isn't a ComboBoxItem, or when
        /// its Tag isn't an Image.
        /// </summary>
        private Image GetSelectedImage()
        {
            Image image = null;
            ComboBoxItem comboBoxItem = null;
            if (w_buttonSelection.SelectedItem != null)
            {
                comboBoxItem = w_buttonSelection.SelectedItem as ComboBoxItem;
                if (comboBoxItem != null)
                {
                    image = comboBoxItem.Tag as Image;
                }
            }
            return image;
        }

        #endregion

        #region Event Dispatch

        /// <summary>
        /// The selected item's Tag must be an image tagged with a ButtonId, because value.Tag is
        /// cast directly. Setting ButtonId here re-enters the callback only when the id differs,
        /// and then it selects the item that is already selected.
        /// </summary>
        private void Event_ButtonSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Image value = GetSelectedImage();

            m_selectedImage = value;
            ButtonId = (RatS3Interface.ButtonId)value.Tag;
        }

        #endregion

        
    }
}
