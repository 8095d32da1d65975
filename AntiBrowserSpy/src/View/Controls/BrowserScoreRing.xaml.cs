/*
 * Draws a circular score gauge: Update shows or hides the track, progress, not-installed and badge
 * parts from Score, and for partial scores gives the progress and track parts complementary
 * opacity masks. Any change to Score or FadeAngle reruns Update, and BrowserScoreRingMask renders
 * each mask as a 96×96 alpha bitmap whose pixels come from GetAlpha and SmoothStep.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AntiBrowserSpy.View.Controls
{
    /// <summary>
    /// Anti Browser Spy Score Ring UserControl
    /// </summary>
    public sealed partial class BrowserScoreRing : UserControl
    {
        private const double _maxScore = 100.0;

        /// <summary>
        /// The default of -1 means no score, and a score of 100 or more counts as perfect.
        /// </summary>
        public static readonly DependencyProperty ScoreProperty = DependencyProperty.Register(
            "Score", 
            typeof(int), 
            typeof(BrowserScoreRing), 
            new PropertyMetadata(-1, OnRingPropertyChanged));

        public static readonly DependencyProperty FadeAngleProperty = DependencyProperty.Register(
            "FadeAngle",
            typeof(double),
            typeof(BrowserScoreRing),
            new PropertyMetadata(30.0, OnRingPropertyChanged));

        public int Score
        {
            get { return (int)GetValue(ScoreProperty); }
            set { SetValue(ScoreProperty, value); }
        }

        public double FadeAngle
        {
            get { return (double)GetValue(FadeAngleProperty); }
            set { SetValue(FadeAngleProperty, value); }
        }

        /// <summary>
        /// Creates an instance of BrowserScoreRing
        /// </summary>
        public BrowserScoreRing()
        {
            this.InitializeComponent();
            // Property callbacks do not fire for default values, so this call sets the initial
            // no-score layout.
            Update();
        }

        private static void OnRingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BrowserScoreRing)d).Update();
        }

        private void Update()
        {
            int score = Score;
            // Cases: -1 shows only the not-installed ring, 0 shows a bare track, 1 to 99 show the
            // track plus a masked progress arc, and 100 or more show progress and badge without
            // the track.
            bool hasScore = score >= 0;
            bool isPerfect = score >= _maxScore;
            bool hasProgress = hasScore && score > 0;

            TrackRing.Visibility = hasScore && !isPerfect ? Visibility.Visible : Visibility.Collapsed;
            ProgressHost.Visibility = hasProgress ? Visibility.Visible : Visibility.Collapsed;
            NotInstalledRing.Visibility = hasScore ? Visibility.Collapsed : Visibility.Visible;
            BadgeHost.Visibility = isPerfect ? Visibility.Visible : Visibility.Collapsed;

            if (!hasProgress || isPerfect)
            {
                ProgressHost.OpacityMask = null;
                TrackRing.OpacityMask = null;
                return;
            }

            double arcEndAngle = 360.0 * score / _maxScore;
            ProgressHost.OpacityMask = new ImageBrush(BrowserScoreRingMask.CreateMask(arcEndAngle, FadeAngle, false))
            {
                Stretch = Stretch.Fill
            };

            // The inverted mask shows the track exactly where the progress fades out, so the two
            // blend at each end of the arc.
            TrackRing.OpacityMask = new ImageBrush(BrowserScoreRingMask.CreateMask(arcEndAngle, FadeAngle, true))
            {
                Stretch = Stretch.Fill
            };
        }
    }

    internal static class BrowserScoreRingMask
    {
        private const int _maskSize = 96;

        /// <summary>
        /// Alpha is 1 inside 0..arcEndAngle, with smooth ramps of width fadeAngle at both ends and
        /// 0 outside; the fade is capped at half the arc so the two ramps cannot cross.
        /// </summary>
        public static double GetAlpha(double angle, double arcEndAngle, double fadeAngle)
        {
            if (angle < 0.0 || angle > arcEndAngle)
            {
                return 0.0;
            }

            double halfFade = System.Math.Min(System.Math.Max(fadeAngle, 0.0), arcEndAngle / 2.0);
            if (halfFade <= 0.0)
            {
                return 1.0;
            }

            return SmoothStep(angle / halfFade) *
                   SmoothStep((arcEndAngle - angle) / halfFade);
        }

        public static ImageSource CreateMask(double arcEndAngle, double fadeAngle, bool invert)
        {
            var pixels = new System.Byte[_maskSize * _maskSize * 4];
            // The arc is widened by half the fade on each side so each ramp is centred on the true
            // arc end, e.g. score 25 and fade 30 give a shifted span of 0..120, which covers real
            // angles -15..105 and ramps in over -15..15 and out over 75..105.
            double overflow = System.Math.Max(fadeAngle, 0.0) / 2.0;

            for (int y = 0; y < _maskSize; y++)
            {
                for (int x = 0; x < _maskSize; x++)
                {
                    double offsetX = (x + 0.5) / _maskSize * 2.0 - 1.0;
                    double offsetY = (y + 0.5) / _maskSize * 2.0 - 1.0;
                    // Atan2(x, -y) puts 0 at the top and increases clockwise, so the right edge is
                    // 90 and the bottom is 180.
                    double angle = System.Math.Atan2(offsetX, -offsetY) * 180.0 / System.Math.PI;
                    if (angle < 0.0)
                    {
                        angle += 360.0;
                    }

                    // The second call shifts by a full turn so pixels just left of the top, with
                    // angles near 360, get the ramp that starts before 0.
                    double alpha = System.Math.Max(
                        GetAlpha(angle + overflow, arcEndAngle + 2.0 * overflow, fadeAngle),
                        GetAlpha(angle + overflow - 360.0, arcEndAngle + 2.0 * overflow, fadeAngle));

                    // Only the alpha byte, at offset 3 of each BGRA pixel, is written; the colour
                    // bytes stay zero, which an opacity mask ignores.
                    pixels[(y * _maskSize + x) * 4 + 3] = (System.Byte)System.Math.Round((invert ? 1.0 - alpha : alpha) * 255.0);
                }
            }

            var mask = BitmapSource.Create(_maskSize, _maskSize, 96.0, 96.0, PixelFormats.Pbgra32, null, pixels, _maskSize * 4);
            mask.Freeze();
            return mask;
        }

        private static double SmoothStep(double t)
        {
            // Computes 3t²−2t³ on the clamped t, so 0, 0.5 and 1 map to themselves, with zero
            // slope at both ends.
            t = System.Math.Min(System.Math.Max(t, 0.0), 1.0);
            return t * t * (3.0 - 2.0 * t);
        }
    }
}
