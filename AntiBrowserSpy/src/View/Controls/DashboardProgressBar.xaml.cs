/*
 * Draws a circular progress gauge: a background arc spanning CircleShownAngle degrees from
 * CircleOffsetAngle, and a foreground arc for CurrentCount out of OverallCount. The Loaded event
 * and changes to OverallCount, CurrentCount or CircleForeground call RenderArcs. At full count
 * RenderArcs draws one solid MainArc; otherwise it builds short Path arcs, each stroked with a
 * LinearGradientBrush between neighbouring stops of the sorted Gradients, and publishes them as
 * GradientArcs. RenderArc turns angles into points inside a square box of diameter plus thickness,
 * and brush endpoints are those points scaled into the unit square. _calculatedPathHeight and
 * _tempPathList carry state between these steps during one pass.
 */
using AlbeLix.Extensions.System.ComponentModel;
using AlbeLix.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AntiBrowserSpy.View.Controls
{
    /// <summary>
    /// Interaction logic for DashboardProgressBar.xaml
    /// </summary>
    [ContentProperty(nameof(InnerContent))]
    public sealed partial class DashboardProgressBar : UserControl, INotifyPropertyChanged
    {
        #region Properties
        public static readonly DependencyProperty InnerContentProperty =
            DependencyProperty.Register(nameof(InnerContent), typeof(object), typeof(DashboardProgressBar),
                new PropertyMetadata());

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(string), typeof(DashboardProgressBar),
                new PropertyMetadata(""));

        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register(nameof(Radius), typeof(double), typeof(DashboardProgressBar), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty OverlayThicknessProperty =
            DependencyProperty.Register(nameof(OverlayThickness), typeof(int), typeof(DashboardProgressBar), new PropertyMetadata(8));

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register(nameof(StrokeThickness), typeof(int), typeof(DashboardProgressBar), new UIPropertyMetadata(0));

        /// <summary>
        /// Has no default value, so OverallCount starts at 0.0; every change redraws through
        /// OverallCountCallback, which calls RenderArcs.
        /// </summary>
        public static readonly DependencyProperty OverallCountProperty =
            DependencyProperty.Register(nameof(OverallCount), typeof(double), typeof(DashboardProgressBar), new UIPropertyMetadata(new PropertyChangedCallback(OverallCountCallback)));

        /// <summary>
        /// A change first raises the label notifications, then redraws the arcs; see
        /// CurrentCountCallback.
        /// </summary>
        public static readonly DependencyProperty CurrentCountProperty =
            DependencyProperty.Register(nameof(CurrentCount), typeof(double), typeof(DashboardProgressBar),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(CurrentCountCallback)));

        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register(nameof(IconWidth), typeof(int), typeof(DashboardProgressBar), new UIPropertyMetadata(55));

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register(nameof(IconHeight), typeof(int), typeof(DashboardProgressBar), new UIPropertyMetadata(55));

        /// <summary>
        /// Active and ShowLabel share UpdateLabel as their change callback, so toggling either
        /// raises PropertyChanged for CurrentCount and Label, but only while ShowLabel is true.
        /// </summary>
        public static readonly DependencyProperty ActiveProperty =
            DependencyProperty.Register(nameof(Active), typeof(bool), typeof(DashboardProgressBar),
                new UIPropertyMetadata(new PropertyChangedCallback(UpdateLabel)));

        public static readonly DependencyProperty AutoStartProperty =
            DependencyProperty.Register(nameof(AutoStart), typeof(bool), typeof(DashboardProgressBar),
                new UIPropertyMetadata(false));


        private static readonly int _defaultAnimationTime = 500;


        /// <summary>
        /// Values of zero or less are replaced by the 500 default inside AnimationTimeCallback.
        /// </summary>
        public static readonly DependencyProperty AnimationTimeProperty =
            DependencyProperty.Register(nameof(AnimationTime), typeof(int), typeof(DashboardProgressBar),
                new UIPropertyMetadata(_defaultAnimationTime, AnimationTimeCallback));

        public static readonly DependencyProperty ShowLabelProperty =
            DependencyProperty.Register(nameof(ShowLabel), typeof(bool), typeof(DashboardProgressBar),
                new UIPropertyMetadata(new PropertyChangedCallback(UpdateLabel)));

        public static readonly DependencyProperty CircleBackgroundProperty =
            DependencyProperty.Register(nameof(CircleBackground), typeof(Brush), typeof(DashboardProgressBar),
                new PropertyMetadata(new SolidColorBrush(Color.FromRgb(16, 35, 85))));

        public static readonly DependencyProperty CircleForegroundProperty =
            DependencyProperty.Register(nameof(CircleForeground), typeof(Brush), typeof(DashboardProgressBar),
                new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 198, 106)), CircleForegroundCallback));

        public static readonly DependencyProperty LabelForegroundProperty =
            DependencyProperty.Register(nameof(LabelForeground), typeof(Brush), typeof(DashboardProgressBar),
                new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 0, 0))));

        /// <summary>
        /// Degrees of the full gauge; it has no change callback, so a new value is drawn only on
        /// the next RenderArcs pass.
        /// </summary>
        public static readonly DependencyProperty CircleShownAngleProperty =
            DependencyProperty.Register(nameof(CircleShownAngle), typeof(int), typeof(DashboardProgressBar),
                new PropertyMetadata(360));

        public static readonly DependencyProperty CircleOffsetAngleProperty =
            DependencyProperty.Register(nameof(CircleOffsetAngle), typeof(int), typeof(DashboardProgressBar),
                new PropertyMetadata(0));

        public static readonly DependencyProperty UseGradientProperty =
            DependencyProperty.Register(nameof(UseGradient), typeof(bool), typeof(DashboardProgressBar),
                new PropertyMetadata(false));

        /// <summary>
        /// The default List is a single object shared by every control that does not set its own;
        /// the code here only reads it.
        /// </summary>
        public static readonly DependencyProperty GradientsProperty =
            DependencyProperty.Register(nameof(Gradients), typeof(List<GradientStop>), typeof(DashboardProgressBar),
                new PropertyMetadata(new List<GradientStop>()));

        public static readonly DependencyProperty GradientArcsProperty =
            DependencyProperty.Register(nameof(GradientArcs), typeof(ObservableCollection<Path>), typeof(DashboardProgressBar),
                new PropertyMetadata(new ObservableCollection<Path>()));

        /// <summary>
        /// A fraction of CircleShownAngle: with 360 degrees and the default 0.1, each transition
        /// zone and each solid step is 36 degrees wide.
        /// </summary>
        public static readonly DependencyProperty TransitionProperty =
            DependencyProperty.Register(nameof(Transition), typeof(double), typeof(DashboardProgressBar),
                new PropertyMetadata(0.1));

        /// <summary>
        /// Setting Value redraws only MainArc, treating the value as an end angle in degrees from
        /// 0; it does not touch CurrentCount or the gradient arcs.
        /// </summary>
        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                RenderArc(ForegroundCircle, MainFigure, MainArc, value, OverlayThickness);
            }
        }

        public object InnerContent
        {
            get => GetValue(InnerContentProperty);
            set => SetValue(InnerContentProperty, value);
        }


        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public int OverlayThickness
        {
            get => (int)GetValue(OverlayThicknessProperty);
            set => SetValue(OverlayThicknessProperty, value);
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public int StrokeThickness
        {
            get => (int)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }


        private static void OverallCountCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((DashboardProgressBar)d).RenderArcs();
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public double OverallCount
        {
            get => (double)GetValue(OverallCountProperty);
            set => SetValue(OverallCountProperty, value);
        }


        private static void CurrentCountCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var element = (DashboardProgressBar)d;
            // Label notifications go out before the arcs are rebuilt, so the label refreshes even
            // when RenderArcs returns early because the control is not loaded.
            UpdateLabel(d, e);
            element.RenderArcs();
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public double CurrentCount
        {
            get => (double)GetValue(CurrentCountProperty);
            set
            {
                // Only assignments through this CLR setter store OverallCount minus the value:
                // with OverallCount 10, setting 3 stores 7. Code that calls SetValue on
                // CurrentCountProperty directly stores the value unchanged.
                var currentCount = OverallCount - value; // invert progress status
                SetValue(CurrentCountProperty, currentCount);
            }
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public int IconWidth
        {
            get => (int)GetValue(IconWidthProperty);
            set => SetValue(IconWidthProperty, value);
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public int IconHeight
        {
            get => (int)GetValue(IconHeightProperty);
            set => SetValue(IconHeightProperty, value);
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public bool Active
        {
            get => (bool)GetValue(ActiveProperty);
            set => SetValue(ActiveProperty, value);
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public bool AutoStart
        {
            get => (bool)GetValue(AutoStartProperty);
            set => SetValue(AutoStartProperty, value);
        }

        private static void AnimationTimeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (DashboardProgressBar)d;
            var animationTime = (int)e.NewValue;
            // For example, a new value of 0 or -5 is replaced by 500; that assignment fires this
            // callback again with 500, which is kept.
            element.AnimationTime = animationTime > 0 ? animationTime : _defaultAnimationTime;
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public int AnimationTime
        {
            get => (int)GetValue(AnimationTimeProperty);
            set => SetValue(AnimationTimeProperty, value);
        }

        [Browsable(true), Category(nameof(DashboardProgressBar))]
        public bool ShowLabel
        {
            get => (bool)GetValue(ShowLabelProperty);
            set => SetValue(ShowLabelProperty, value);
        }

        public Brush CircleBackground
        {
            get => (Brush)GetValue(CircleBackgroundProperty);
            set => SetValue(CircleBackgroundProperty, value);
        }

        private static void CircleForegroundCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((DashboardProgressBar)d).RenderArcs();
        }

        public Brush CircleForeground
        {
            get => (Brush)GetValue(CircleForegroundProperty);
            set => SetValue(CircleForegroundProperty, value);
        }
        public Brush LabelForeground
        {
            get => (Brush)GetValue(LabelForegroundProperty);
            set => SetValue(LabelForegroundProperty, value);
        }

        public int CircleShownAngle
        {
            get => (int)GetValue(CircleShownAngleProperty);
            set => SetValue(CircleShownAngleProperty, value);
        }

        public int CircleOffsetAngle
        {
            get => (int)GetValue(CircleOffsetAngleProperty);
            set => SetValue(CircleOffsetAngleProperty, value);
        }

        public bool UseGradient
        {
            get => (bool)GetValue(UseGradientProperty);
            set => SetValue(UseGradientProperty, value);
        }

        public List<GradientStop> Gradients
        {
            get => (List<GradientStop>)GetValue(GradientsProperty);
            set => SetValue(GradientsProperty, value);
        }

        public ObservableCollection<Path> GradientArcs
        {
            get => (ObservableCollection<Path>)GetValue(GradientArcsProperty);
            set => SetValue(GradientArcsProperty, value);
        }


        public double Transition
        {
            get => (double)GetValue(TransitionProperty);
            set => SetValue(TransitionProperty, value);
        }
        #endregion

        #region Fields
        /// <summary>
        /// Written only by CalculateRealHeight and used by CalculateGradientPoint as the divisor
        /// that scales Y into the brush's 0..1 box.
        /// </summary>
        private double _calculatedPathHeight;
        private double _value;
        #endregion

        #region Constructor
        public DashboardProgressBar()
        {
            InitializeComponent();

            // When in design mode dont proceed with the constructor
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // RenderArcs does nothing before IsLoaded is true, so this first render draws whatever
            // property values were set during XAML loading.
            Loaded += (a, b) => { RenderArcs(); };
        }
        #endregion

        #region Methods
        private static void UpdateLabel(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as DashboardProgressBar;
            // The label notifications are skipped entirely while ShowLabel is false.
            if (element == null || !element.ShowLabel)
                return;
            element.OnPropertyChanged(nameof(CurrentCount));
            element.OnPropertyChanged(nameof(Label));
        }

        /// <summary>
        /// Reused buffer: CreateGradientArcs clears it, RenderGradientArc appends to it, and
        /// RenderArcs copies it into GradientArcs.
        /// </summary>
        private readonly List<Path> _tempPathList = new List<Path>();


        private void RenderArcs()
        {
            // UseGradient becomes true on every call, even before the control is loaded; only the
            // full-progress branch sets it back to false.
            UseGradient = true;

            if (!IsLoaded)
                return;
            
            // clears debug points
            DebugCanvas.Children.Clear();

            // calculates the height of the arc path from its start and end point
            CalculateRealHeight(CircleShownAngle, CircleOffsetAngle, Radius);

            // erstellt Kreis Hintergrund Vollkreis
            RenderArc(BackgroundCircle, GreyFigure, GreyArc, CircleShownAngle, StrokeThickness);

            // At full progress, judged by the AlbeLix Equals overload with argument 1, this
            // draws one solid ForegroundCircle arc instead of segments. For example, 360 / 10 * 10
            // = 360 degrees.
            if (OverallCount.Equals(CurrentCount, 1))
            {
                //alles einfach kein Gradient
                UseGradient = false;

                RenderArc(ForegroundCircle, MainFigure, MainArc,
                    CircleShownAngle / OverallCount * CurrentCount, OverlayThickness);
                OnPropertyChanged(nameof(UseGradient));

                return;
            }


            // With no stops supplied, one stop at offset 0 taken from CircleForeground is used,
            // which requires CircleForeground to be a SolidColorBrush or the cast throws
            // InvalidCastException.
            var gradients = Gradients?.Count > 0
                ? Gradients
                : new List<GradientStop> { new GradientStop(((SolidColorBrush)CircleForeground).Color, 0.0) };

            CreateGradientArcs(gradients, CurrentCount, OverallCount);


            // GradientArcs gets a new collection copied from the buffer, so the next pass can
            // clear _tempPathList without changing what the view currently holds.
            GradientArcs = new ObservableCollection<Path>(_tempPathList);
            OnPropertyChanged(nameof(UseGradient));
        }


        /// <summary>
        /// Calculates the height of the arc path from its start and end point
        /// </summary>
        /// <param name="circleShownAngle"></param>
        /// <param name="circleOffsetAngle"></param>
        /// <param name="radius"></param>
        private void CalculateRealHeight(int circleShownAngle, int circleOffsetAngle, double radius)
        {
            var startAngle = circleOffsetAngle % 360;
            // The modulo binds to the offset only: shown 270 with offset 135 gives start 135 and
            // end 405.
            var endAngle = circleShownAngle + circleOffsetAngle % 360;

            var pStart = CalculateArcPoint(startAngle, Radius);
            var pEnd = CalculateArcPoint(endAngle, radius);

            // The height changes only when both start and end lie below 180 degrees, where sine is
            // non-negative and the point sits in the lower half. With offset 135 and shown 270,
            // 135 and 45 both qualify, so the larger Y is kept. Otherwise the previous value
            // stays.
            if (startAngle % 360 < 180 && (endAngle % 360) < 180)
                _calculatedPathHeight = pStart.Y > pEnd.Y ? pStart.Y : pEnd.Y;
        }


        private void CreateGradientArcs(List<GradientStop> gradients, double currentCount, double overallCount)
        {
            _tempPathList.Clear();

            var sortedGradients = SortGradients(gradients);
            // A current count above the overall count is clamped, so the arc never passes
            // CircleShownAngle.
            currentCount = overallCount < currentCount ? overallCount : currentCount;

            // For example, shown 360, overall 10 and current 7 give 252 degrees, which is 0.7 as
            // the percent below.
            var calculatedCurrentValueAngle = (CircleShownAngle / overallCount) * currentCount;


            var startAngle = 0d;

            for (var i = 0; i < sortedGradients.Count; i++)
            {
                var currentGradient = sortedGradients[i];

                var currentValuePercent = calculatedCurrentValueAngle / CircleShownAngle;

                // Used when the current stop is the last one, so the final arc blends into fully
                // transparent.
                var nextGradient = new GradientStop(Color.FromArgb(0, 0, 0, 0), 1);


                // True only for the last stop in the sorted list.
                if (i + 1 > sortedGradients.Count - 1)
                {
                    RenderEndGradientArc(startAngle, calculatedCurrentValueAngle, currentGradient, nextGradient);
                    break;
                }

                nextGradient = sortedGradients[i + 1];

                // Example with stops at 0, 0.5 and 1 and Transition 0.1: at 0.7, which is past
                // 0.6, a solid blend from stop 0 to stop 1 is drawn from 0 to 180 degrees. The
                // next pass compares 0.7 with 0.9 and draws the end arc from 180 to 252.
                if (currentValuePercent > nextGradient.Offset + Transition)
                {
                    var currentValueAngle = CircleShownAngle * nextGradient.Offset;
                    RenderGradientArc(startAngle, currentValueAngle, currentGradient, nextGradient);
                    startAngle = currentValueAngle;
                }
                else if (currentValuePercent < nextGradient.Offset - Transition)
                {
                    RenderEndGradientArc(startAngle, calculatedCurrentValueAngle, currentGradient, nextGradient);
                    break;
                }
                else
                {
                    // The value lies within Transition of the next stop's offset, so the plain arc
                    // stops one transition width short of it and a separate blend arc covers the
                    // zone around the value.
                    var currentValueAngle = calculatedCurrentValueAngle - CircleShownAngle * Transition;
                    RenderGradientArc(startAngle, currentValueAngle, currentGradient, nextGradient);

                    var currentValueAngleMax = calculatedCurrentValueAngle + CircleShownAngle * Transition;

                    // The blend arc may reach at most one degree short of CircleShownAngle.
                    if (currentValueAngleMax > CircleShownAngle)
                        currentValueAngleMax = CircleShownAngle - 1;


                    var whiteGradient = new GradientStop(Color.FromArgb(0, 0, 0, 0), 1);

                    // The blend arc always reaches at least 10 degrees.
                    var transitionArcEnd = currentValueAngleMax < 10 ? 10 : currentValueAngleMax;

                    var brush = GetGradientBrush(currentGradient, nextGradient,
                        currentValueAngle - 0.5, transitionArcEnd, 0.3);

                    // It starts half a degree before the plain arc ends so the two overlap.
                    // Because a brush is passed in, the stop arguments are not used for the
                    // stroke.
                    RenderGradientArc(currentValueAngle - 0.5, transitionArcEnd, nextGradient, whiteGradient,
                        brush);
                    break;
                }
            }


            // Only the outer ends get round caps; joins between neighbouring segments keep flat
            // caps so the overlaps do not show.
            if (_tempPathList.Count > 0)
            {
                _tempPathList[0].StrokeStartLineCap = PenLineCap.Round;
                _tempPathList[_tempPathList.Count - 1].StrokeEndLineCap = PenLineCap.Round;
            }
        }


        private void RenderEndGradientArc(double startAngle, double currentValueAngle,
            GradientStop currentGradient, GradientStop nextGradient)
        {
            // Step width in degrees, for example 360 * 0.1 = 36.
            var transition = CircleShownAngle * Transition;

            // The transition > 0 check keeps a zero or negative Transition from looping forever.
            // Example with startAngle 0 and value 108: one solid arc from 0 to 36 is drawn, then
            // the loop stops because 72 is not below 72.
            for (var i = transition; transition > 0 && i < currentValueAngle - transition; i += transition)
            {
                RenderGradientArc(startAngle, i, currentGradient, currentGradient);
                // Each next arc starts half a degree back, so adjoining arcs overlap.
                startAngle = i - 0.5;
            }

            Brush brush = null;
            // The last arc runs past the value by three quarters of its remaining span: from 35.5
            // with value 108 it ends at 35.5 + 72.5 * 1.75 = 162.375.
            var endAngle = startAngle + (currentValueAngle - startAngle) * 1.75;

            if (endAngle > CircleShownAngle)
            {
                endAngle = CircleShownAngle;

                // When the end is clamped at CircleShownAngle, the first colour's offset grows
                // with how far the value lies past startAngle, measured in double transition
                // widths and scaled by 0.9.
                var colorPercent = ((currentValueAngle - startAngle) / (transition * 2)) * 0.9;
                brush = GetGradientBrush(currentGradient, nextGradient, startAngle, endAngle, colorPercent);
            }

            RenderGradientArc(startAngle, endAngle, currentGradient, nextGradient, brush);
        }


        private void RenderGradientArc(double startAngle, double endAngle, GradientStop currentGradient,
            GradientStop nextGradient, Brush brush = null)
        {
            // Without a supplied brush, the stroke blends from currentGradient to nextGradient
            // along the arc's own start and end angles.
            var path = new Path
            {
                Stroke = brush ?? GetGradientBrush(currentGradient, nextGradient, startAngle,
                    endAngle),
                StrokeThickness = OverlayThickness,
                SnapsToDevicePixels = true
            };


            var geom = new PathGeometry();
            var pathFigure = new PathFigure();

            var arc = new ArcSegment();
            pathFigure.Segments.Add(arc);

            geom.Figures.Add(pathFigure);
            path.Data = geom;

            // The path is added to the buffer before its geometry is filled in, so the paths
            // appear in drawing order.
            _tempPathList.Add(path);
            RenderArc(path, pathFigure, arc, endAngle, OverlayThickness, startAngle);
        }


        private void RenderArc(Path path, PathFigure figure, ArcSegment arc, double endAngle,
            int thickness, double startAngle = 0)
        {
            var radius = Radius;
            var circleOffsetAngle = CircleOffsetAngle;


            // Both angles are shifted by CircleOffsetAngle, so angle 0 is the gauge's start rather
            // than the positive X axis.
            var pStart = CalculateArcPoint(startAngle + circleOffsetAngle, radius);
            var pEnd = CalculateArcPoint(endAngle + circleOffsetAngle, radius);

            // Every arc gets the same square box of diameter plus thickness, centred, so all paths
            // overlay on one circle.
            path.Width = radius * 2 + thickness;
            path.Height = radius * 2 + thickness;
            path.HorizontalAlignment = HorizontalAlignment.Center;
            path.VerticalAlignment = VerticalAlignment.Center;

            // set start point
            figure.StartPoint = pStart;

            // set end point and arc size
            var arcSize = new Size(radius, radius);

            arc.Point = pEnd;
            arc.Size = arcSize;
            // WPF needs the large-arc flag for spans of 180 degrees or more; otherwise it would
            // take the short way between the two points.
            arc.IsLargeArc = endAngle - startAngle >= 180;
            // Spans below 360 sweep clockwise, which follows increasing angle because Y grows
            // downward; spans of 360 or more use counterclockwise.
            arc.SweepDirection = endAngle - startAngle < 360
                ? SweepDirection.Clockwise
                : SweepDirection.Counterclockwise;
        }

        private static List<GradientStop> SortGradients(List<GradientStop> gradients)
        {
            // This sorts a copy, so the caller's Gradients keeps its order. List.Sort is unstable,
            // so stops equal under the AlbeLix Equals with 3 may come out in either order.
            var sortedList = new List<GradientStop>(gradients);

            // Sorts ascending by Offset: 1 when x is larger, otherwise 0 or -1 depending on the
            // AlbeLix Equals check with 3.
            sortedList.Sort((x, y) =>
            {
                if (x.Offset > y.Offset)
                    return 1;
                return x.Offset.Equals(y.Offset, 3) ? 0 : -1;
            });

            return sortedList;
        }




        private LinearGradientBrush GetGradientBrush(GradientStop currentGradient, GradientStop nextGradient,
            double startAngle, double endAngle, double gradientStartOffset = 0d)
        {
            var startPointGradientMatrix = CalculateGradientPoint(startAngle + CircleOffsetAngle, Radius);
            // The end angle is pushed 0.75 degrees further before it is scaled into the unit box.
            var endPointGradientMatrix = CalculateGradientPoint(endAngle + CircleOffsetAngle + 0.75, Radius);

            // The first colour starts at gradientStartOffset and the second ends at 1.0, so a
            // start offset of 0.3 keeps the first colour solid over the first 30 percent.
            var gradientStop = new GradientStopCollection
            {
                new GradientStop(currentGradient.Color, gradientStartOffset),
                new GradientStop(nextGradient.Color, 1.0)
            };

            // The points are relative to the path's bounding box, which is why
            // CalculateGradientPoint scales them into 0..1.
            var brush = new LinearGradientBrush(gradientStop)
            {
                MappingMode = BrushMappingMode.RelativeToBoundingBox,

                StartPoint = GetIntersectionPointInGradientMatrix(startPointGradientMatrix, endPointGradientMatrix,
                    true),

                EndPoint = GetIntersectionPointInGradientMatrix(startPointGradientMatrix, endPointGradientMatrix,
                    false)
            };

            return brush;
        }

        private static Point GetIntersectionPointInGradientMatrix(Point startpoint, Point endpoint,
            bool isStartPoint)
        {

            // Gets slope m and intercept n of the line through the two points, then picks where
            // that line meets the unit square's edges, preferring the edge point nearer the
            // requested end.
            CalculateFunction(startpoint, endpoint, out double m, out double n);

            // find Intersections with 0 and 1
            var intersecPoints = GetIntersections(m, n);

            //verify if intersections are in gradient matrix
            var finalPoints = intersecPoints.FindAll(p => IsPointInGradientMatrix(p));

            //get point closer to reference point
            return GetClosestPoint(startpoint, endpoint, finalPoints, isStartPoint);

        }

        /// <summary>
        /// Crossings with x = 1, y = 1, x = 0 and y = 0; for example m = -1 and n = 1 give (1,0),
        /// (0,1), (0,1) and (1,0). Points outside the square are filtered out by the caller.
        /// </summary>
        private static List<Point> GetIntersections(double m, double n)
        {
            var intersecPoints = new List<Point>();

            int one = 1;
            Point p11 = new Point(one, m * one + n);
            Point p12 = new Point((one - n) / m, one);

            int zero = 0;
            Point p21 = new Point(zero, m * zero + n);
            Point p22 = new Point((zero - n) / m, zero);

            intersecPoints.Add(p11);
            intersecPoints.Add(p12);
            intersecPoints.Add(p21);
            intersecPoints.Add(p22);

            return intersecPoints;
        }

        private static bool IsPointInGradientMatrix(Point point)
        {
            return (point.X >= 0 && point.X <= 1 && point.Y >= 0 && point.Y <= 1);
        }

        private static Point GetClosestPoint(Point startPoint, Point endPoint, List<Point> finalPoints, bool isStartPoint)
        {
            // Stays (0, 0) when no candidate qualifies.
            Point closestPoint = new Point(0, 0);
            double minDistanz = double.MaxValue;

            foreach (Point point in finalPoints)
            {
                double distanceStartPoint = CalculatePointDistance(startPoint, point);
                double distanceEndPoint = CalculatePointDistance(endPoint, point);

                // A point counts for the start only if it is strictly nearer the start than the
                // end, and the reverse for the end; ties qualify for neither.
                if (isStartPoint && distanceStartPoint < minDistanz && distanceStartPoint < distanceEndPoint)
                {

                    minDistanz = distanceStartPoint;
                    closestPoint = new Point(point.X, point.Y);
                }
                else if (!isStartPoint && distanceEndPoint < minDistanz && distanceEndPoint < distanceStartPoint)
                {
                    minDistanz = distanceEndPoint;
                    closestPoint = new Point(point.X, point.Y);
                }
            }
            return closestPoint;
        }

        private static double CalculatePointDistance(Point referencePoint, Point point)
        {
            double distance = Math.Sqrt(Math.Pow((referencePoint.X - point.X), 2) + Math.Pow((referencePoint.Y - point.Y), 2));
            return distance;
        }

        private static void CalculateFunction(Point startpoint, Point endpoint, out double m, out double n)
        {
            double x1 = startpoint.X;
            double y1 = startpoint.Y;

            double x2 = endpoint.X;
            double y2 = endpoint.Y;

            var differenceX = x2 - x1;

            // Slope of the line through the two points; the caller treats the line as y = m * x +
            // n.
            m = (y2 - y1) / differenceX;

            n = y1 - m * x1;
        }


        private Point CalculateGradientPoint(double angle, double radius)
        {
            var p = CalculateArcPoint(angle, radius);
            p.X = p.X / (radius * 2 + OverlayThickness);
            // X is divided by the path width and Y by _calculatedPathHeight, so
            // CalculateRealHeight must run first; RenderArcs calls it before any brush is built.
            p.Y = p.Y / _calculatedPathHeight;
            return p;
        }

        private Point CalculateArcPoint(double angle, double radius)
        {
            var arcPoint = ComputeCartesianCoordinate(angle, radius);
            // An angle or radius that yields NaN gives the point (0, 0) instead of an unshifted
            // NaN.
            if (double.IsNaN(arcPoint.X) || double.IsNaN(arcPoint.Y))
                return new Point();

            // Moves the origin from the circle's centre to the box's top left, leaving half the
            // stroke as margin. OverlayThickness / 2 is integer division: radius 50 and thickness
            // 8 put angle 0 at (104, 54) and angle 90 at (54, 104).
            arcPoint.X += radius + OverlayThickness / 2;
            arcPoint.Y += radius + OverlayThickness / 2;
            return arcPoint;
        }

        private static Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // convert to radians
            var rad = (Math.PI / 180) * angle;

            var x = radius * Math.Cos(rad);
            var y = radius * Math.Sin(rad);

            return new Point(x, y);
        }
        #endregion

        #region Property Changed Event
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills the name when none is passed; raising the event is delegated to
        /// the AlbeLix InvokePropertyChanged extension.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.InvokePropertyChanged(PropertyChanged, propertyName);
        }
        #endregion
    }
}
