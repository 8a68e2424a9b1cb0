/*
 * Drives a preview of four lighting zones. The selected effect type decides which option panels
 * show and sets each zone's base glow. It also fills one shared, endlessly repeating storyboard
 * with keyframe animations, and the speed slider scales how fast they play. Breath and heartbeat
 * animate glow opacity, rainbow steps through a fixed colour list, and colour cycle and chase step
 * through the four user-picked colours, read from the zone controls when the storyboard is built.
 * Because those colours are copied into keyframes, changes to any zone in the view model trigger a
 * rebuild, wired up in OnApplyTemplate. Checking a zone's radio button points the colour editor at
 * that zone, and a language change reapplies the localized labels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using RATS3.Controls;
using RATS3.ViewModels;
using Saitek;
using Saitek.CustomArgs;
using Saitek.Devices.Settings;
using Saitek.Interfaces;
using Saitek.WPF_ControlLib.MVVM;
using Pr0fileEditorForms;

namespace RATS3.Views
{
    /// <summary>
    ///     Interaction logic for KameleonView.xaml
    /// </summary>
    public partial class KameleonView : UserControl
    {
        #region Private Fields

        /// <summary>
        /// The only storyboard for the preview. Every effect clears and refills its children
        /// instead of creating a new storyboard. It stays null until the constructor assigns it
        /// after InitializeComponent.
        /// </summary>
        private readonly Storyboard m_currentStoryboard;

        /// <summary>
        /// Colours the rainbow keyframes step through, in list order. The list starts and ends on
        /// Orange, so when the storyboard repeats, the jump from the last keyframe back to the
        /// first shows no colour change.
        /// </summary>
        private List<Color> m_rainbowColourOrder;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="T:RATS3.Views.KameleonView" /> class.
        /// </summary>
        public KameleonView()
        {
            // The named controls from the XAML must exist before the lines below touch
            // w_customColour and the localized text blocks.
            InitializeComponent();

            Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);

            // The colour editor starts on a fresh ColourViewModel of its own until a zone radio
            // button is checked and RadioButtonCheckedHandle rebinds it to that zone.
            w_customColour.DataContext = new ColourViewModel();
            
            ApplyLocalization();

            m_currentStoryboard = new Storyboard();
            // Forever repeat makes each effect loop. At a speed ratio of 1, one pass of breath,
            // heartbeat or rainbow spans about 1000 ms, and one pass of cycle or chase spans 1332
            // ms.
            m_currentStoryboard.RepeatBehavior = RepeatBehavior.Forever;

            // Ten entries, with Red and Orange each appearing twice, so the rainbow keyframes end
            // at 9 × 100 + 80 = 980 ms.
            m_rainbowColourOrder = new List<Color>();
            m_rainbowColourOrder.Add(Colors.Orange);
            m_rainbowColourOrder.Add(Colors.Yellow);
            m_rainbowColourOrder.Add(Colors.Green);
            m_rainbowColourOrder.Add(Colors.Cyan);
            m_rainbowColourOrder.Add(Colors.Blue);
            m_rainbowColourOrder.Add(Colors.Magenta);
            m_rainbowColourOrder.Add(Colors.Red);
            m_rainbowColourOrder.Add(Colors.White);
            m_rainbowColourOrder.Add(Colors.Red);
            m_rainbowColourOrder.Add(Colors.Orange);
        }

        #endregion

        #region Override Functions

        /// <summary>
        /// Hooks zone colour changes to the preview rebuild. The hook is made only if DataContext
        /// is already a KameleonViewModel when this runs; otherwise no zone change reaches
        /// Event_ColourChanged.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var viewModel = DataContext as KameleonViewModel;

            if (viewModel != null)
            {
                viewModel.ZoneOne.PropertyChanged += Event_ColourChanged;
                viewModel.ZoneTwo.PropertyChanged += Event_ColourChanged;
                viewModel.ZoneThree.PropertyChanged += Event_ColourChanged;
                viewModel.ZoneFour.PropertyChanged += Event_ColourChanged;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Button and heading text is upper-cased, while the three option labels keep their
        /// localized casing. Called from the constructor and again on each language change, so the
        /// visible text follows the current language.
        /// </summary>
        private void ApplyLocalization()
        {
            // apply localization
            w_apply.Content = Localize.Apply.ToUpper();
            w_reset.Content = Localize.Reset.ToUpper();
            TextBlock_Line3.Text = Localize.ChameleonDescription.ToUpper();
            TextBlock_Line1.Text = Localize.Chameleon.ToUpper();
            TextBlock_EffectType.Text = Localize.EffectType;
            TextBlock_Speed.Text = Localize.Speed;
            TextBlock_Brightness.Text = Localize.Brightness;
        }

        /// <summary>
        /// Handler registered with the shared language event in the constructor. Its argument
        /// carries no data, so it only redoes the labels.
        /// </summary>
        private void Event_LanguageChanged(NoArgs argument)
        {
            ApplyLocalization();
        }

        /// <summary>
        /// Rebinds the colour editor to the zone behind the checked callout, so edits there change
        /// that zone. A null button, which is what a sender of another type becomes, leaves the
        /// editor as it is.
        /// </summary>
        private void RadioButtonCheckedHandle(ColourCalloutControl button)
        {
            if (button == null)
            {
                return;
            }

            // Set datacontext for the radio button selection
            w_customColour.DataContext = button.ColourZone;
        }

        /// <summary>
        /// Shared checked handler for the zone callouts. The cast yields null for any other sender,
        /// and RadioButtonCheckedHandle ignores null.
        /// </summary>
        private void Event_RadioButtonChecked(object sender, RoutedEventArgs e)
        {
            RadioButtonCheckedHandle(sender as ColourCalloutControl);
        }

        /// <summary>
        /// Applies a new speed by stopping and restarting the storyboard, so the running effect
        /// starts again from its first keyframe at the new rate.
        /// </summary>
        private void Event_SpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The field is null until the constructor assigns it after InitializeComponent, so a
            // value change raised while the XAML loads is skipped here.
            if (m_currentStoryboard != null)
            {
                m_currentStoryboard.Stop();
                // The ratio works out to 1000 divided by the slider value. A value of 1000 gives
                // 1, so a breath pass takes 1000 ms; 500 gives 2 and halves it to 500 ms; 2000
                // gives 0.5 and doubles it. Larger slider values therefore mean slower effects.
                m_currentStoryboard.SpeedRatio = (1.0f/ (w_speedSlider.Value / 1000.0f));
                m_currentStoryboard.Begin();
            }
        }

        /// <summary>
        /// Reconfigures the panels, base glow and storyboard whenever the effect type changes. The
        /// first block sets the glow opacity that shows when no animation holds the property, and
        /// the switch below picks the animations.
        /// </summary>
        private void Event_EffectChanged(object sender, RoutedEventArgs e)
        {
            // Static, cycle and chase keep every zone fully lit. Cycle and chase also show the
            // speed slider, since their colours move over time.
            if (w_effectType.SelectedEffect == LedEffect.EffectType.Static)
            {
                w_speedContainer.Visibility = Visibility.Collapsed;
                w_brightnessContainer.Visibility = Visibility.Collapsed;
                w_zoneOneRect.GlowOpacity = 1;
                w_zoneTwoRect.GlowOpacity = 1;
                w_zoneThreeRect.GlowOpacity = 1;
                w_zoneFourRect.GlowOpacity = 1;
            }
            else if (w_effectType.SelectedEffect == LedEffect.EffectType.ColourCycle || 
                w_effectType.SelectedEffect == LedEffect.EffectType.ColourChase)
            {
                w_speedContainer.Visibility = Visibility.Visible;
                w_brightnessContainer.Visibility = Visibility.Collapsed;
                w_zoneOneRect.GlowOpacity = 1;
                w_zoneTwoRect.GlowOpacity = 1;
                w_zoneThreeRect.GlowOpacity = 1;
                w_zoneFourRect.GlowOpacity = 1;
            }
            else if (w_effectType.SelectedEffect == LedEffect.EffectType.Rainbow)
            {
                // Rainbow is the only effect where the brightness slider changes the preview, so
                // the zones glow at the slider's brightness, as the brightness handler sets it.
                w_speedContainer.Visibility = Visibility.Visible;
                w_brightnessContainer.Visibility = Visibility.Visible;
                // Dividing by 255 maps the slider onto opacity: 255 gives 1, and 128 gives about
                // 0.5.
                w_zoneOneRect.GlowOpacity = w_brightnessSlider.Value / 255;
                w_zoneTwoRect.GlowOpacity = w_brightnessSlider.Value / 255;
                w_zoneThreeRect.GlowOpacity = w_brightnessSlider.Value / 255;
                w_zoneFourRect.GlowOpacity = w_brightnessSlider.Value / 255;
            }
            else
            {
                // Breath and heartbeat land here, as does any other effect value, which the switch
                // below then rejects. Breath and heartbeat start from glow 0 and animate it
                // themselves, so the base is dark and only speed is offered.
                w_speedContainer.Visibility = Visibility.Visible;
                w_brightnessContainer.Visibility = Visibility.Collapsed;
                w_zoneOneRect.GlowOpacity = 0;
                w_zoneTwoRect.GlowOpacity = 0;
                w_zoneThreeRect.GlowOpacity = 0;
                w_zoneFourRect.GlowOpacity = 0;
            }

            // Stopping first removes the old effect's animated values, so the base opacities set
            // above show, and the children can be replaced before Begin.
            m_currentStoryboard.Stop();

            switch (w_effectType.SelectedEffect)
            {
                case LedEffect.EffectType.Static:
                    // Static leaves the storyboard stopped with its old children, so nothing
                    // animates and the zones stay at the base values set above.
                    return;
                case LedEffect.EffectType.Breath:
                    // Each zone gets its own animation instance because one timeline carries a
                    // single target. All four share the same keyframes, so the zones pulse
                    // together.
                    m_currentStoryboard.Children.Clear();
                    m_currentStoryboard.Children.Add(SetupBreathAnimation(w_zoneOneRect));
                    m_currentStoryboard.Children.Add(SetupBreathAnimation(w_zoneTwoRect));
                    m_currentStoryboard.Children.Add(SetupBreathAnimation(w_zoneThreeRect));
                    m_currentStoryboard.Children.Add(SetupBreathAnimation(w_zoneFourRect));
                    break;
                case LedEffect.EffectType.Heartbeat:
                    m_currentStoryboard.Children.Clear();
                    m_currentStoryboard.Children.Add(SetupHeartbeatAnimation(w_zoneOneRect));
                    m_currentStoryboard.Children.Add(SetupHeartbeatAnimation(w_zoneTwoRect));
                    m_currentStoryboard.Children.Add(SetupHeartbeatAnimation(w_zoneThreeRect));
                    m_currentStoryboard.Children.Add(SetupHeartbeatAnimation(w_zoneFourRect));
                    break;
                case LedEffect.EffectType.Rainbow:
                    m_currentStoryboard.Children.Clear();
                    // Rainbow animates the visible colour, not the glow, so the brightness-driven
                    // opacity set above stays in effect while the colours change.
                    m_currentStoryboard.Children.Add(SetupRainbowAnimation(w_zoneOneRect));
                    m_currentStoryboard.Children.Add(SetupRainbowAnimation(w_zoneTwoRect));
                    m_currentStoryboard.Children.Add(SetupRainbowAnimation(w_zoneThreeRect));
                    m_currentStoryboard.Children.Add(SetupRainbowAnimation(w_zoneFourRect));
                    break;
                case LedEffect.EffectType.ColourCycle:
                    // The cycle and chase builders clear and refill the children themselves,
                    // reading the zone colours as they are now.
                    BuildColourCycle();
                    break;
                case LedEffect.EffectType.ColourChase:
                    BuildColourChase();
                    break;
                default:
                    // Any effect value without a case throws here, after the panels and glow were
                    // already set in the else branch above.
                    throw new ArgumentOutOfRangeException();
            }
            
            // Same 1000 / slider value ratio as in the speed handler. It is set before Begin so
            // the new effect starts at the current speed.
            m_currentStoryboard.SpeedRatio = (1.0f / (w_speedSlider.Value / 1000.0f));
            m_currentStoryboard.Begin();
        }

        /// <summary>
        /// Glow opacity rises to full over 300 ms, holds until 500 ms, falls to 0 by 800 ms, then
        /// stays dark until 1000 ms, when the storyboard repeats. Spline keyframes with the default
        /// spline blend linearly between values.
        /// </summary>
        private DoubleAnimationUsingKeyFrames SetupBreathAnimation(DependencyObject obj)
        {
            var animation = new DoubleAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation, obj);
            Storyboard.SetTargetProperty(animation, new PropertyPath(BackgroundColourEffectsControl.GlowOpacityProperty));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(1f, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(1f, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(500))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(800))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1000))));
            return animation;
        }

        /// <summary>
        /// Two quick pulses peak at 100 ms and 300 ms and go dark again at 200 ms and 400 ms. A
        /// dark pause to 1000 ms follows before the repeat, which gives the double beat its rhythm.
        /// </summary>
        private DoubleAnimationUsingKeyFrames SetupHeartbeatAnimation(DependencyObject obj)
        {
            var animation = new DoubleAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation, obj);
            Storyboard.SetTargetProperty(animation, new PropertyPath(BackgroundColourEffectsControl.GlowOpacityProperty));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(100))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(200))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(400))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1000))));
            return animation;
        }

        /// <summary>
        /// Builds a colour timeline from the rainbow list. Each colour gets a key at index × 100 ms
        /// and another 80 ms later, so it holds for 80 ms and blends into the next colour over 20
        /// ms. For example, index 3 (Cyan) holds from 300 to 380 ms and reaches Blue at 400 ms.
        /// </summary>
        private ColorAnimationUsingKeyFrames SetupRainbowAnimation(DependencyObject obj)
        {
            var animation = new ColorAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation, obj);
            Storyboard.SetTargetProperty(animation, new PropertyPath(BackgroundColourEffectsControl.VisibleColourProperty));
            
            // The byte counter is widened to int by the multiplication, so index × 100 does not
            // wrap for this ten-entry list.
            byte loop = 0;
            foreach (var rainbowColour in m_rainbowColourOrder)
            {
                animation.KeyFrames.Add(new SplineColorKeyFrame(rainbowColour, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(loop * 100))));
                animation.KeyFrames.Add(new SplineColorKeyFrame(rainbowColour, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(loop * 100 + 80))));
                loop++;
            }

            return animation;
        }

        /// <summary>
        /// Zone colours are copied into keyframes when the storyboard is built, so any property
        /// change on a zone rebuilds and restarts cycle or chase. Other effects do not use zone
        /// colours and keep running untouched.
        /// </summary>
        private void Event_ColourChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (w_effectType.SelectedEffect == LedEffect.EffectType.ColourCycle)
            {
                // Stop, rebuild, then Begin is the order the builders need, since they only
                // replace children and neither stop nor start the storyboard.
                m_currentStoryboard.Stop();
                BuildColourCycle();
                m_currentStoryboard.Begin();
            }
            else if (w_effectType.SelectedEffect == LedEffect.EffectType.ColourChase)
            {
                m_currentStoryboard.Stop();
                BuildColourChase();
                m_currentStoryboard.Begin();
            }
        }

        /// <summary>
        /// Fills the storyboard with four identical colour timelines, one per zone rectangle, so
        /// every zone shows the same colour at the same moment. Each zone colour holds about 300 ms
        /// and blends into the next over about 20 ms: zone one until 300, two from 333 to 650,
        /// three from 666 to 980, four from 999 to 1313, and back to one at 1332 ms, matching the 0
        /// ms key so the repeat is seamless.
        /// </summary>
        private void BuildColourCycle()
        {
            m_currentStoryboard.Children.Clear();
            var animation1 = new ColorAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation1, w_zoneOneRect);
            Storyboard.SetTargetProperty(animation1, new PropertyPath(BackgroundColourEffectsControl.VisibleColourProperty));
            
            // Only R, G and B are taken, and Color.FromRgb makes the result fully opaque, so any
            // alpha in the zone colour is not carried into the preview.
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(333))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(650))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(666))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(980))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(999))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1313))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1332))));
            m_currentStoryboard.Children.Add(animation1);

            // The second to fourth timelines differ from the first only in their target rectangle.
            var animation2 = new ColorAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation2, w_zoneTwoRect);
            Storyboard.SetTargetProperty(animation2, new PropertyPath(BackgroundColourEffectsControl.VisibleColourProperty));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(333))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(650))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(666))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(980))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(999))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1313))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1332))));
            m_currentStoryboard.Children.Add(animation2);

            var animation3 = new ColorAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation3, w_zoneThreeRect);
            Storyboard.SetTargetProperty(animation3, new PropertyPath(BackgroundColourEffectsControl.VisibleColourProperty));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(333))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(650))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(666))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(980))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(999))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1313))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1332))));
            m_currentStoryboard.Children.Add(animation3);

            var animation4 = new ColorAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation4, w_zoneFourRect);
            Storyboard.SetTargetProperty(animation4, new PropertyPath(BackgroundColourEffectsControl.VisibleColourProperty));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(333))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(650))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(666))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(980))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(999))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1313))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1332))));
            m_currentStoryboard.Children.Add(animation4);
        }

        /// <summary>
        /// Builds the storyboard for colour chase. Its keyframe list matches BuildColourCycle's
        /// entry for entry, and all four zone rectangles again get the same sequence, so the two
        /// effects preview alike. As with the cycle, callers must stop the storyboard before this
        /// and begin it after.
        /// </summary>
        private void BuildColourChase()
        {
            m_currentStoryboard.Children.Clear();
            var animation1 = new ColorAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation1, w_zoneOneRect);
            Storyboard.SetTargetProperty(animation1, new PropertyPath(BackgroundColourEffectsControl.VisibleColourProperty));

            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(333))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(650))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(666))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(980))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(999))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1313))));
            animation1.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1332))));
            m_currentStoryboard.Children.Add(animation1);

            var animation2 = new ColorAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation2, w_zoneTwoRect);
            Storyboard.SetTargetProperty(animation2, new PropertyPath(BackgroundColourEffectsControl.VisibleColourProperty));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(333))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(650))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(666))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(980))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(999))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1313))));
            animation2.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1332))));
            m_currentStoryboard.Children.Add(animation2);

            var animation3 = new ColorAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation3, w_zoneThreeRect);
            Storyboard.SetTargetProperty(animation3, new PropertyPath(BackgroundColourEffectsControl.VisibleColourProperty));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(333))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(650))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(666))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(980))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(999))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1313))));
            animation3.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1332))));
            m_currentStoryboard.Children.Add(animation3);

            var animation4 = new ColorAnimationUsingKeyFrames();
            Storyboard.SetTarget(animation4, w_zoneFourRect);
            Storyboard.SetTargetProperty(animation4, new PropertyPath(BackgroundColourEffectsControl.VisibleColourProperty));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(333))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneTwo.ColourZone.R, w_zoneTwo.ColourZone.G, w_zoneTwo.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(650))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(666))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneThree.ColourZone.R, w_zoneThree.ColourZone.G, w_zoneThree.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(980))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(999))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneFour.ColourZone.R, w_zoneFour.ColourZone.G, w_zoneFour.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1313))));
            animation4.KeyFrames.Add(new SplineColorKeyFrame(Color.FromRgb(w_zoneOne.ColourZone.R, w_zoneOne.ColourZone.G, w_zoneOne.ColourZone.B), KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1332))));
            m_currentStoryboard.Children.Add(animation4);
        }

        /// <summary>
        /// Brightness changes the preview only under rainbow, where glow is not animated. Breath
        /// and heartbeat animations would override the value, and static, cycle and chase keep full
        /// glow. Slider 0 gives opacity 0, and 255 gives 1.
        /// </summary>
        private void Event_BrightnessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (w_effectType.SelectedEffect == LedEffect.EffectType.Rainbow)
            {
                double opacity = w_brightnessSlider.Value / 255;
                w_zoneOneRect.GlowOpacity = opacity;
                w_zoneTwoRect.GlowOpacity = opacity;
                w_zoneThreeRect.GlowOpacity = opacity;
                w_zoneFourRect.GlowOpacity = opacity;
            }
        }

        #endregion
    }
}
