/*
 * Draws a circular progress gauge: a 260-degree arc split into 14 segments by white tick lines,
 * filled in proportion to CurrentCount over OverallCount. Dependency-property callbacks refresh
 * the label and raise change notifications for the computed properties. Several of them also call
 * StartTimer, which either sets the filled angle directly or, with AutoStart, animates it with a
 * DispatcherTimer in equal steps. Setting AngleValue redraws the main arc through RenderArc, while
 * the background arc and tick overlay are drawn once the control has loaded. All geometry shares
 * one centre at (RadiusInclStroke, RadiusInclStroke), with angles in degrees from the positive
 * x-axis.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace AntiBrowserSpy.View.Controls
{
    public partial class ProgressGauge : INotifyPropertyChanged
    {
        /// <summary>
        /// Tick paths that RenderOverlay added to MainGrid, kept so a later render can remove them
        /// before adding new ones.
        /// </summary>
        private readonly List<Path> _currentOverLayPaths;

        /// <summary>
        /// Left at its default of 0, so every arc starts at angle 0, the point to the right of the
        /// centre.
        /// </summary>
        private readonly double _angleStart;
        /// <summary>
        /// Full sweep of the gauge in degrees: a complete count fills all 260 degrees, and each
        /// animation step adds 260 / OverallCount.
        /// </summary>
        private readonly double _angleEnd = 260;

        public string Label { get; set; }

        /// <summary>
        /// Half the side of the square drawing area and the centre coordinate of all arcs; for
        /// example, Radius 50 and StrokeThickness 10 give 60, so paths are 120 by 120.
        /// </summary>
        public double RadiusInclStroke => Radius + StrokeThickness;

        private bool _timerStarted;
        private double _angleValue;
        /// <summary>
        /// Filled angle of the main arc in degrees; every set redraws the arc immediately, which is
        /// how the timer animates the gauge.
        /// </summary>
        public double AngleValue
        {
            get => _angleValue;
            set
            {
                _angleValue = value;
                RenderArc(MainCircle, MainFigure, MainArc, _angleStart, _angleValue);
            }
        }

        /// <summary>
        /// Exact double comparison: the full brush is used only when CurrentCount equals
        /// OverallCount, and the active brush otherwise.
        /// </summary>
        public Brush MainCircleBrush => CurrentCount != OverallCount ? ActiveSegmentBrush : FullSegmentBrush;

        /// <summary>
        /// Number of segments; RenderOverlay draws one fewer tick lines between them.
        /// </summary>
        private readonly int _segmentCount = 14;

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Dependecy Properties
        public static readonly DependencyProperty ActiveSegmentBrushProperty = DependencyProperty.Register("ActiveSegmentBrush", typeof(Brush), typeof(ProgressGauge), new UIPropertyMetadata(Brushes.Gray, BrushCallback));

        [Browsable(true), Category("Common")]
        public Brush ActiveSegmentBrush
        {
            get => (Brush)GetValue(ActiveSegmentBrushProperty);
            set => SetValue(ActiveSegmentBrushProperty, value);
        }

        public static readonly DependencyProperty ActiveProperty = DependencyProperty.Register("Active", typeof(bool), typeof(ProgressGauge), new UIPropertyMetadata(LabelCallback));

        [Browsable(true), Category("Common")]
        public bool Active
        {
            get => (bool)GetValue(ActiveProperty);
            set => SetValue(ActiveProperty, value);
        }

        private static readonly int _defaultAnimationTime = 500;
        /// <summary>
        /// Milliseconds the whole fill animation should take; GetPeriod divides it by the number of
        /// steps.
        /// </summary>
        public static readonly DependencyProperty AnimationTimeProperty = DependencyProperty.Register("AnimationTime", typeof(int), typeof(ProgressGauge), new UIPropertyMetadata(_defaultAnimationTime, AnimationTimeCallback));

        [Browsable(true), Category("Common")]
        public int AnimationTime
        {
            get => (int)GetValue(AnimationTimeProperty);
            set => SetValue(AnimationTimeProperty, value);
        }

        public static readonly DependencyProperty AutoStartProperty = DependencyProperty.Register("AutoStart", typeof(bool), typeof(ProgressGauge), new UIPropertyMetadata(false, AutostartCallback));

        [Browsable(true), Category("Common")]
        public bool AutoStart
        {
            get => (bool)GetValue(AutoStartProperty);
            set => SetValue(AutoStartProperty, value);
        }

        public static readonly DependencyProperty BackgroundSegmentBrushProperty = DependencyProperty.Register("BackgroundSegmentBrush", typeof(Brush), typeof(ProgressGauge), new UIPropertyMetadata(Brushes.Black));

        [Browsable(true), Category("Common")]
        public Brush BackgroundSegmentBrush
        {
            get => (Brush)GetValue(BackgroundSegmentBrushProperty);
            set => SetValue(BackgroundSegmentBrushProperty, value);
        }

        public static readonly DependencyProperty CurrentCountProperty = DependencyProperty.Register("CurrentCount", typeof(double), typeof(ProgressGauge), new UIPropertyMetadata(CurrentCountCallback));

        [Browsable(true), Category("Common")]
        public double CurrentCount
        {
            get => (double)GetValue(CurrentCountProperty);
            set => SetValue(CurrentCountProperty, value);
        }

        public static readonly DependencyProperty FullSegmentBrushProperty = DependencyProperty.Register("FullSegmentBrush", typeof(Brush), typeof(ProgressGauge), new UIPropertyMetadata(Brushes.Green, BrushCallback));

        [Browsable(true), Category("Common")]
        public Brush FullSegmentBrush
        {
            get => (Brush)GetValue(FullSegmentBrushProperty);
            set => SetValue(FullSegmentBrushProperty, value);
        }

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(UserControl), typeof(ProgressGauge), new UIPropertyMetadata());

        [Browsable(true), Category("Common")]
        public UserControl Icon
        {
            get => (UserControl)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register("IconHeight", typeof(double), typeof(ProgressGauge), new UIPropertyMetadata(55.0));

        [Browsable(true), Category("Common")]
        public double IconHeight
        {
            get => (double)GetValue(IconHeightProperty);
            set
            {
                SetValue(IconHeightProperty, value);
                OnPropertyChanged("IconHeight");
            }
        }

        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register("IconWidth", typeof(double), typeof(ProgressGauge), new UIPropertyMetadata(55.0));

        [Browsable(true), Category("Common")]
        public double IconWidth
        {
            get => (double)GetValue(IconWidthProperty);
            set
            {
                SetValue(IconWidthProperty, value);
                OnPropertyChanged("IconWidth");
            }
        }

        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(string), typeof(ProgressGauge), new UIPropertyMetadata());

        [Browsable(true), Category("Common")]
        public string ImageSource
        {
            get => (string)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public static readonly DependencyProperty OverallCountProperty = DependencyProperty.Register("OverallCount", typeof(double), typeof(ProgressGauge), new UIPropertyMetadata(OverallCountCallback));

        [Browsable(true), Category("Common")]
        public double OverallCount
        {
            get => (double)GetValue(OverallCountProperty);
            set => SetValue(OverallCountProperty, value);
        }

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(ProgressGauge), new UIPropertyMetadata(0.0, RefreshRadiusInclStrokeCallback));

        [Browsable(true), Category("Common")]
        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public static readonly DependencyProperty ShowLabelProperty = DependencyProperty.Register("ShowLabel", typeof(bool), typeof(ProgressGauge), new UIPropertyMetadata(false, LabelCallback));

        [Browsable(true), Category("Common")]
        public bool ShowLabel
        {
            get => (bool)GetValue(ShowLabelProperty);
            set => SetValue(ShowLabelProperty, value);
        }

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(int), typeof(ProgressGauge), new UIPropertyMetadata(0, RefreshRadiusInclStrokeCallback));

        [Browsable(true), Category("Common")]
        public int StrokeThickness
        {
            get => (int)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        public static readonly DependencyProperty HideProgressBarProperty = DependencyProperty.Register("HideProgressBar", typeof(bool), typeof(ProgressGauge), new PropertyMetadata(false));

        [Browsable(true), Category("Common")]
        public bool HideProgressBar
        {
            get => (bool)GetValue(HideProgressBarProperty);
            set => SetValue(HideProgressBarProperty, value);
        }

        /// <summary>
        /// Replaces zero or negative times with the 500 ms default, so GetPeriod never works from a
        /// non-positive duration.
        /// </summary>
        private static void AnimationTimeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ProgressGauge)d;
            var number = (int)e.NewValue;
            control.AnimationTime = number > 0 ? number : _defaultAnimationTime;
        }

        /// <summary>
        /// Turning AutoStart on or off refreshes the label and redraws the fill, animated only when
        /// AutoStart is now true.
        /// </summary>
        private static void AutostartCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ProgressGauge)d;
            control.UpdateLabel();
            control.StartTimer();
        }

        /// <summary>
        /// MainCircleBrush is computed, so a brush change must be raised by name for bindings to
        /// read it again.
        /// </summary>
        private static void BrushCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ProgressGauge)d;
            control.OnPropertyChanged("MainCircleBrush");
        }

        /// <summary>
        /// A new current count can change the label text, the brush choice and the target angle, so
        /// all three are refreshed.
        /// </summary>
        private static void CurrentCountCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ProgressGauge)d;
            control.UpdateLabel();
            control.OnPropertyChanged("MainCircleBrush");
            control.StartTimer();
        }

        /// <summary>
        /// Same refresh as for CurrentCount, since the total also feeds the label, the brush and
        /// the angle.
        /// </summary>
        private static void OverallCountCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ProgressGauge)d;
            control.UpdateLabel();
            control.OnPropertyChanged("MainCircleBrush");
            control.StartTimer();
        }

        /// <summary>
        /// Shared by Active and ShowLabel, whose changes only affect the label text.
        /// </summary>
        private static void LabelCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ProgressGauge)d;
            control.UpdateLabel();
        }

        /// <summary>
        /// RadiusInclStroke is derived from Radius and StrokeThickness, so its change is raised
        /// here for bindings.
        /// </summary>
        private static void RefreshRadiusInclStrokeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ProgressGauge)d;
            control.OnPropertyChanged("RadiusInclStroke");
        }

        #endregion

        /// <summary>
        /// Static arcs and the first fill are drawn on Loaded rather than here, once the size
        /// properties set in markup are in place.
        /// </summary>
        public ProgressGauge()
        {
            InitializeComponent();

            _currentOverLayPaths = new List<Path>();
            AnimationTime = _defaultAnimationTime;

            Loaded += (_, _) =>
            {
                RenderStaticArcs();
                StartTimer();
            };
        }

        /// <summary>
        /// With AutoStart and a positive total, animates the fill from zero; otherwise jumps
        /// straight to the final angle, snapping to the full 260 degrees when the counts differ by
        /// at most 0.1.
        /// </summary>
        public void StartTimer()
        {
            if (AutoStart && OverallCount > 0)
            {
                // Only one animation runs at a time and later calls are ignored, but the running
                // timer reads GetAngle on each tick, so a changed count still moves its stopping
                // point.
                if (_timerStarted)
                {
                    return;
                }

                _timerStarted = true;
                // Each animation restarts from an empty arc.
                AngleValue = 0;

                var timerPeriod = GetPeriod();

                var timer = new DispatcherTimer
                {
                    Interval = new TimeSpan(0, 0, 0, 0, timerPeriod)
                };

                timer.Tick += (_, _) =>
                {
                    // Example: OverallCount 10, CurrentCount 4 and 500 ms give 26-degree steps
                    // every 125 ms: 26, 52, 78, 104; the next step, 130, reaches 104 + 1, so the
                    // timer stops at 104. The extra degree still lets a sum slightly above the
                    // target through.
                    var angleValueNext = AngleValue + _angleEnd / OverallCount;
                    if (angleValueNext >= GetAngle() + 1)
                    {
                        timer.Stop();
                        // Cleared so that a later count change can start a new animation.
                        _timerStarted = false;
                    }
                    else
                    {
                        AngleValue = angleValueNext;
                    }
                };
                timer.Start();
            }
            else
            {
                // Nearly equal counts are treated as complete and draw the whole arc.
                if (Math.Abs(OverallCount - CurrentCount) <= 0.1)
                {
                    AngleValue = _angleEnd;
                }
                else
                {
                    AngleValue = GetAngle();
                }
            }
        }

        /// <summary>
        /// Tick interval in ms so the animation lasts about AnimationTime. When the count is
        /// complete there are OverallCount steps, otherwise CurrentCount steps, with at least 1 so
        /// that zero or fractional counts below 1 divide by 1. Example: 500 ms with 10 of 10 gives
        /// 50 ms ticks.
        /// </summary>
        private int GetPeriod() => OverallCount <= CurrentCount 
            ? (int)(AnimationTime / OverallCount) 
            : (int)(AnimationTime / Math.Max(CurrentCount, 1));

        /// <summary>
        /// Label is a plain property, so its change is raised through PropertyChanged. While
        /// ShowLabel is off the old text is kept; when it is on, the text reads for example "4 /
        /// 10" while Active and is empty otherwise.
        /// </summary>
        private void UpdateLabel()
        {
            if (!ShowLabel)
            {
                return;
            }

            Label = Active ? $"{CurrentCount} / {OverallCount}" : "";
            OnPropertyChanged("Label");
        }

        /// <summary>
        /// Does nothing until the control is loaded, then draws the tick overlay and the
        /// full-length background arc from the current Radius and StrokeThickness.
        /// </summary>
        private void RenderStaticArcs()
        {
            if (!IsLoaded)
            {
                return;
            }

            RenderOverlay();
            RenderArc(BackgroundCircle, BackgroundFigure, BackgroundArc, _angleStart, _angleEnd);
        }

        /// <summary>
        /// Proportional fill angle, e.g. 4 of 10 gives 104 degrees; it is not clamped, so a count
        /// above the total yields more than 260.
        /// </summary>
        private double GetAngle() => _angleEnd * CurrentCount / OverallCount;

        /// <summary>
        /// Sizes the path to the full square, then sets the figure's start point and the arc
        /// segment's end, size and flags so the arc runs from angleStart to angleEnd around the
        /// shared centre.
        /// </summary>
        private void RenderArc(Path path, PathFigure figure, ArcSegment arc, double angleStart, double angleEnd)
        {
            var startPos = ComputeCartesianCoordinate(angleStart, Radius, RadiusInclStroke, RadiusInclStroke);
            var endPos = ComputeCartesianCoordinate(angleEnd, Radius, RadiusInclStroke, RadiusInclStroke);

            //The path is set over the complete area
            path.Width = RadiusInclStroke * 2;
            path.Height = RadiusInclStroke * 2;

            //We need the StrokeThickness as the margin, because the path is drawn in the center of its borders
            //If we wouldn't to this, the arc would be bigger than the circle
            path.Margin = new Thickness(StrokeThickness);

            //Build the out points of the arc
            var isLargeArc = angleEnd > 180.0;
            // Together with isLargeArc, this picks one of the possible arcs through the two
            // points; testing only angleEnd against 180 matches the span because the start is 0.
            var isOwnDirection = angleEnd > angleStart;
            var outerArcSize = new Size(Radius, Radius);

            figure.StartPoint = startPos;
            // When the end falls on the start (the end rounded, the start not), as at 0 or 360
            // degrees, an arc with identical endpoints would not be drawn, so the end is moved
            // 0.01 to the left.
            if (startPos.X == Math.Round(endPos.X) && startPos.Y == Math.Round(endPos.Y))
            {
                endPos.X -= 0.01;
            }

            arc.Point = endPos;
            arc.Size = outerArcSize;
            arc.IsLargeArc = isLargeArc;
            arc.SweepDirection = isOwnDirection ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
        }

        /// <summary>
        /// Removes the ticks from an earlier render, then adds 13 white radial lines, each rotated
        /// a further 260 / 14 (about 18.57) degrees, starting from 248.5 degrees around the shared
        /// centre.
        /// </summary>
        private void RenderOverlay()
        {
            var dangleCount = _segmentCount - 1;

            if (_currentOverLayPaths.Count > 0)
            {
                _currentOverLayPaths.ForEach(x => MainGrid.Children.Remove(x));
            }

            if (Math.Abs(dangleCount - 1) < 0.1)
            {
                return;
            }

            var angle = 0.0;
            for (var i = 0; i < dangleCount; i++)
            {
                var path = CreatePath();
                var rotateTransform = new RotateTransform
                {
                    Angle = angle + 248.5, 
                    CenterX = RadiusInclStroke, 
                    CenterY = RadiusInclStroke
                };

                path.RenderTransform = rotateTransform;
                _currentOverLayPaths.Add(path);
                MainGrid.Children.Add(path);
                // Example: the first tick is rotated 248.5 degrees, the second about 267.07, and
                // the last 248.5 + 12 × 18.57, about 471.4.
                angle += _angleEnd / (dangleCount + 1);
            }
        }

        /// <summary>
        /// Builds one tick: a 2-unit white line in a path sized and offset like the arcs, so its
        /// RotateTransform turns it about the same centre.
        /// </summary>
        private Path CreatePath()
        {
            var path = new Path
            {
                StrokeThickness = 2,
                Stroke = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Width = RadiusInclStroke * 2,
                Height = RadiusInclStroke * 2,
                Margin = new Thickness(StrokeThickness)
            };

            var geo = new PathGeometry();
            geo.Figures.Add(CreatePathFigure(270.0));
            path.Data = geo;

            return path;
        }

        /// <summary>
        /// Vertical line through the circle point at the given angle, reaching half the stroke plus
        /// one unit above and below it. At 270 degrees that point is the top of the circle, because
        /// screen y grows downward, so the line runs radially there; a stroke of 10, for example,
        /// gives a 12-unit line.
        /// </summary>
        private PathFigure CreatePathFigure(double angle)
        {
            var start = ComputeCartesianCoordinate(angle, Radius, RadiusInclStroke, RadiusInclStroke);
            start.Y -= StrokeThickness / 2d + 1;

            var end = ComputeCartesianCoordinate(angle, Radius, RadiusInclStroke, RadiusInclStroke);
            end.Y += StrokeThickness / 2d + 1;

            var segments = new List<LineSegment>()
            {
                new (end, true)
            };

            // Left open, since the figure is a single line.
            return new PathFigure(start, segments, false);
        }

        /// <summary>
        /// Degrees to radians; for example, 180 gives pi.
        /// </summary>
        private static double ConvertToRadiants(double angle) => (Math.PI / 180) * angle;
        /// <summary>
        /// Point on a circle around (centerX, centerY); since y grows downward, rising angles move
        /// clockwise on screen, e.g. 90 degrees gives (centerX, centerY + radius), the bottom.
        /// </summary>
        private static Point ComputeCartesianCoordinate(double angle, double radius, double centerX = 0.0, double centerY = 0.0)
        {
            // convert to radians
            var angleRad = ConvertToRadiants(angle);

            var x = centerX + Math.Cos(angleRad) * radius;
            var y = centerY + Math.Sin(angleRad) * radius;

            return new Point(x, y);
        }
    }
}
