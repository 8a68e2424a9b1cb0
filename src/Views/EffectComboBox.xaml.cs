namespace RATS3.Views
{
    using Saitek.CustomArgs;
    using Saitek.Devices.Settings;
    using Saitek.ProfileEvents;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// User control for selecting LED Effects
    /// </summary>
    public partial class EffectComboBox : UserControl
    {
        /// <summary>
        /// Dependency property for the selected effect
        /// </summary>
        public static readonly DependencyProperty SelectedEffectProperty =
            DependencyProperty.Register("SelectedEffect", typeof(LedEffect.EffectType), typeof(EffectComboBox),
                                        new FrameworkPropertyMetadata(default(LedEffect.EffectType),
                                                                      FrameworkPropertyMetadataOptions.AffectsRender,
                                                                      Event_SelectedEffectPropertyChanged));

        /// <summary>
        /// Dependency property for the selected effect changed event
        /// </summary>
        public static readonly RoutedEvent SelectedEffectChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedEffectChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                                             typeof(EffectComboBox));

        /// <summary>
        /// Creates an instance of LED effect combobox
        /// </summary>
        public EffectComboBox()
        {
            this.InitializeComponent();
            // The Tag on each item holds its effect value, and the selection handler reads it back
            // with a direct cast. Any item added to the list needs a Tag of this type, or that
            // cast will throw.
            this.w_noEffect.Tag    = LedEffect.EffectType.NoEffect;
            this.w_breathing.Tag   = LedEffect.EffectType.Breathing;
            this.w_colourChase.Tag = LedEffect.EffectType.ColorChase;
            this.w_colourCycle.Tag = LedEffect.EffectType.ColorCycle;
            this.w_rainbow.Tag     = LedEffect.EffectType.Rainbow;
            EventsInstance.Events.LanguageChanged.Register(this.Event_LanguageChanged);
            this.ApplyLocalization();
        }
        
        /// <summary>
        /// Event triggered when the selection has changed
        /// </summary>
        public event RoutedEventHandler SelectedEffectChanged
        {
            add
            {
                this.AddHandler(SelectedEffectChangedEvent, value);
            }

            remove
            {
                this.RemoveHandler(SelectedEffectChangedEvent, value); 
            }
        }

        /// <summary>
        /// Gets or sets the selected LED Effect
        /// </summary>
        [System.ComponentModel.Category("Led Effect")]
        public LedEffect.EffectType SelectedEffect
        {
            get
            {
                // The cast is safe because the property is registered with the type
                // LedEffect.EffectType.
                return (LedEffect.EffectType) this.GetValue(SelectedEffectProperty);
            }

            set
            {
                this.SetValue(SelectedEffectProperty, value);
            }
        }

        /// <summary>
        /// Called when the selected LED Effect has changed
        /// </summary>
        /// <param name="dependencyObject">Object owner of the property triggering the event</param>
        /// <param name="dependencyPropertyChangedEventArgs">Event arguments</param>
        private static void Event_SelectedEffectPropertyChanged(DependencyObject dependencyObject,
                                                                DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The callback is static, so it finds the instance through the owner object and passes
            // both values on to it.
            var control = dependencyObject as EffectComboBox;

            if (control != null)
            {
                control.OnSelectedEffectPropertyChanged((LedEffect.EffectType) dependencyPropertyChangedEventArgs.OldValue,
                                                        (LedEffect.EffectType) dependencyPropertyChangedEventArgs.NewValue);
            }
        }

        /// <summary>
        /// Called when the selected LED effect has changed
        /// </summary>
        /// <param name="oldValue">Previously existing LED effect</param>
        /// <param name="newValue">New LED effect</param>
        private void OnSelectedEffectPropertyChanged(LedEffect.EffectType oldValue, LedEffect.EffectType newValue)
        {
            // This moves the combo box to the item that matches the new value. That raises
            // SelectionChanged, which sets SelectedEffect to the same value again. Because the
            // value is unchanged, the property callback does not run a second time, so the loop
            // stops there.
            switch (newValue)
            {
                case LedEffect.EffectType.NoEffect:
                        this.w_comboBox.SelectedItem = this.w_noEffect;
                        break;
                case LedEffect.EffectType.Breathing:
                        this.w_comboBox.SelectedItem = this.w_breathing;
                        break;
                case LedEffect.EffectType.Rainbow:
                        this.w_comboBox.SelectedItem = this.w_rainbow;
                        break;
                case LedEffect.EffectType.ColorCycle:
                        this.w_comboBox.SelectedItem = this.w_colourCycle;
                        break;
                case LedEffect.EffectType.ColorChase:
                        this.w_comboBox.SelectedItem = this.w_colourChase;
                        break;
                // Any value outside the five listed effects throws here, so adding a new effect
                // type means adding a new case and a new ComboBoxItem.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Applies the current localization to the static UI elements
        /// </summary>
        private void ApplyLocalization()
        {
            this.w_noEffect.Content   = Pr0fileEditorForms.Localize.NoEffect;
            this.w_breathing.Content  = Pr0fileEditorForms.Localize.Breathing;
            this.w_rainbow.Content    = Pr0fileEditorForms.Localize.Rainbow;
            this.w_colourCycle.Content  = Pr0fileEditorForms.Localize.ColorCycle;
            this.w_colourChase.Content = Pr0fileEditorForms.Localize.ColorChase;
        }

        /// <summary>
        /// Event triggered when the language has changed
        /// </summary>
        /// <param name="argument">Custom event argument</param>
        private void Event_LanguageChanged(NoArgs argument)
        {
            this.ApplyLocalization();
        }

        /// <summary>
        /// Event triggered when the combobox selection has changed
        /// </summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">Selection changed event arguments</param>
        private void Event_ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem can be null when the selection is cleared, and in that case the
            // property keeps its last effect.
            if (this.w_comboBox.SelectedItem != null)
            {
                var comboBoxItem = this.w_comboBox.SelectedItem as ComboBoxItem;
                if (comboBoxItem != null)
                {
                    LedEffect.EffectType selectedEffect = (LedEffect.EffectType) comboBoxItem.Tag;
                    // Setting the property first means listeners of SelectedEffectChanged read the
                    // new value. The event fires on every user selection, and also when the
                    // selection is changed from code through the property.
                    this.SelectedEffect = selectedEffect;
                    // The event is registered with the Bubble strategy, so parent elements can
                    // handle it without a direct reference to this control.
                    RoutedEventArgs args = new RoutedEventArgs(SelectedEffectChangedEvent);
                    this.RaiseEvent(args);
                }
            }
        }
    }
}
