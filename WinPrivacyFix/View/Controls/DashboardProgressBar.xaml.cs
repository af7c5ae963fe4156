/*
 * A circular progress ring: a background arc, plus a foreground that is either one plain arc or a
 * chain of short Path arcs coloured from gradient stops. Loaded and the change callbacks on
 * OverallCount, CurrentCount and CircleForeground all go to RenderArcs. RenderArcs first stores
 * the path height, then draws the background, then either draws MainArc directly or builds pieces
 * into _tempPathList and copies them into a new GradientArcs collection. Every gradient brush maps
 * angles into the path's 0..1 box using that stored height, so the height must be set before any
 * brush is built. The Value setter redraws only the foreground arc.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WinPrivacyFix.Helpers;
using Point = System.Windows.Point;

namespace WinPrivacyFix.View.Controls
{
    /// <summary>
    /// Interaction logic for DashboardProgressBar.xaml
    /// </summary>
    [System.Windows.Markup.ContentProperty("InnerContent")]
    public partial class DashboardProgressBar : UserControl
    {
        #region Member variables

        /// <summary>
        /// Registered default for AnimationTime, and the value AnimationTimeCallback puts back when
        /// a zero or negative time is set.
        /// </summary>
        private static readonly int _defaultAnimationTime = 500;

        /// <summary>
        /// Scratch list of gradient pieces: CreateGradientArcs clears it, each RenderGradientArc
        /// call appends to it, and RenderArcs copies it into a fresh GradientArcs collection.
        /// </summary>
        private readonly List<Path> _tempPathList = new List<Path>();
        /// <summary>
        /// Height of the path box, used to scale Y into brush coordinates in
        /// CalculateGradientPoint; CalculateRealHeight sets it at the start of every RenderArcs,
        /// and it holds 0 before the first render.
        /// </summary>
        private double _calculatedPathHeight;
        /// <summary>
        /// Plain backing field, not a dependency property, so setting Value raises no change
        /// callback.
        /// </summary>
        private double _value;

        #endregion

        public DashboardProgressBar()
        {
            this.InitializeComponent();
            // Each instance gets its own list, so a stop added in RenderArcs stays in this control.
            SetCurrentValue(GradientsProperty, new List<GradientStop>());
            // In the designer Loaded is never hooked, so no arcs are drawn there.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            // RenderArcs returns early until IsLoaded is true, so change callbacks fired while
            // XAML sets properties do nothing, and this handler gives the first real render.
            Loaded += (o, args) => { RenderArcs(); };
        }

        /// <summary>
        /// Value is used as an end angle in degrees, not as a count: setting 180 draws
        /// ForegroundCircle from 0 to 180 degrees past CircleOffsetAngle, and GradientArcs are left
        /// as they are.
        /// </summary>
        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                this.RenderArc(this.ForegroundCircle, this.MainFigure, this.MainArc, value, this.OverlayThickness);
            }
        }

        #region Dependency properties

        #region Inner content

        /// <summary>
        /// With the ContentProperty attribute on the class, a child element written inside the
        /// control in XAML is assigned here.
        /// </summary>
        public static readonly DependencyProperty InnerContentProperty =
            DependencyProperty.Register("InnerContent", typeof(object), typeof(DashboardProgressBar),
                new PropertyMetadata(null));

        public object InnerContent { get => GetValue(InnerContentProperty); set => SetValue(InnerContentProperty, value); }

        #endregion

        #region Label

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(DashboardProgressBar),
                new PropertyMetadata(""));

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }

        #endregion

        #region Radius

        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(DashboardProgressBar), new UIPropertyMetadata(0.0));

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public double Radius { get => (double)GetValue(RadiusProperty); set => SetValue(RadiusProperty, value); }

        #endregion

        #region Overlay Thickness

        /// <summary>
        /// Width of the foreground and gradient strokes; it also pads each path box to 2 * Radius +
        /// OverlayThickness and moves every arc point by half of it, using integer division (8
        /// moves points by 4, 7 by 3).
        /// </summary>
        public static readonly DependencyProperty OverlayThicknessProperty = DependencyProperty.Register(
            "OverlayThickness", typeof(int), typeof(DashboardProgressBar), new PropertyMetadata(8));

        public int OverlayThickness { get => (int)GetValue(OverlayThicknessProperty); set => SetValue(OverlayThicknessProperty, value); }

        #endregion

        #region Stroke thickness

        /// <summary>
        /// Stroke width passed for the background arc only; the foreground and gradient arcs use
        /// OverlayThickness.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(int), typeof(DashboardProgressBar), new UIPropertyMetadata(0));

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public int StrokeThickness { get => (int)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }

        #endregion

        #region Overall count

        /// <summary>
        /// Total count; progress angle is CircleShownAngle / OverallCount * CurrentCount, and any
        /// change redraws through UpdateArcs.
        /// </summary>
        public static readonly DependencyProperty OverallCountProperty =
            DependencyProperty.Register("OverallCount", typeof(double), typeof(DashboardProgressBar), new UIPropertyMetadata(UpdateArcs));

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public double OverallCount { get => (double)GetValue(OverallCountProperty); set => SetValue(OverallCountProperty, value); }

        #endregion

        #region Current count

        /// <summary>
        /// Redraws through UpdateArcs on change, like OverallCount.
        /// </summary>
        public static readonly DependencyProperty CurrentCountProperty =
            DependencyProperty.Register("CurrentCount", typeof(double), typeof(DashboardProgressBar), new FrameworkPropertyMetadata(UpdateArcs));

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public double CurrentCount { 
            get => (double)GetValue(CurrentCountProperty); 
            set {
                // The CLR setter stores the remainder, not the given value: with OverallCount 10,
                // assigning 3 stores 7. XAML and bindings write through SetValue directly and skip
                // this subtraction.
                var trueValue = OverallCount - value;
                SetValue(CurrentCountProperty, trueValue);
            }}

        #endregion

        #region Icon width

        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register("IconWidth", typeof(int), typeof(DashboardProgressBar), new UIPropertyMetadata(55));

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public int IconWidth { get => (int)GetValue(IconWidthProperty); set => SetValue(IconWidthProperty, value); }

        #endregion

        #region Icon height

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register("IconHeight", typeof(int), typeof(DashboardProgressBar), new UIPropertyMetadata(55));

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public int IconHeight { get => (int)GetValue(IconHeightProperty); set => SetValue(IconHeightProperty, value); }

        #endregion

        #region Active

        public static readonly DependencyProperty ActiveProperty =
            DependencyProperty.Register("Active", typeof(bool), typeof(DashboardProgressBar), new UIPropertyMetadata());

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public bool Active { get => (bool)GetValue(ActiveProperty); set => SetValue(ActiveProperty, value); }

        #endregion

        #region AutoStart

        public static readonly DependencyProperty AutoStartProperty =
            DependencyProperty.Register("AutoStart", typeof(bool), typeof(DashboardProgressBar), new UIPropertyMetadata(false));

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public bool AutoStart { get => (bool)GetValue(AutoStartProperty); set => SetValue(AutoStartProperty, value); }

        #endregion

        #region Animation time

        public static readonly DependencyProperty AnimationTimeProperty =
            DependencyProperty.Register("AnimationTime", typeof(int), typeof(DashboardProgressBar),
                new UIPropertyMetadata(_defaultAnimationTime, AnimationTimeCallback));

        /// <summary>
        /// Replaces a non-positive time with the default: setting 0 or -5 stores 500. Setting 500
        /// calls this callback once more, which writes the same 500 and raises no further change.
        /// </summary>
        private static void AnimationTimeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var circle = (DashboardProgressBar)d;
            var newTime = (int)e.NewValue;
            circle.AnimationTime = newTime > 0 ? newTime : _defaultAnimationTime;
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public int AnimationTime { get => (int)GetValue(AnimationTimeProperty); set => SetValue(AnimationTimeProperty, value); }

        #endregion

        #region Show label

        public static readonly DependencyProperty ShowLabelProperty =
            DependencyProperty.Register("ShowLabel", typeof(bool), typeof(DashboardProgressBar), new UIPropertyMetadata());

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DashboardProgressBar")]
        public bool ShowLabel {
            get => (bool)GetValue(ShowLabelProperty);
            set => SetValue(ShowLabelProperty, value);
        }
        #endregion

        #region Circle background

        public static readonly DependencyProperty CircleBackgroundProperty =
            DependencyProperty.Register("CircleBackground", typeof(Brush), typeof(DashboardProgressBar),
                new PropertyMetadata(
                    new SolidColorBrush(Color.FromRgb(16, 35, 85))));

        public Brush CircleBackground { get => (Brush)GetValue(CircleBackgroundProperty); set => SetValue(CircleBackgroundProperty, value); }

        #endregion

        #region Circle foreground

        /// <summary>
        /// A change redraws the arcs. When the gradient path runs without stops, this brush's
        /// colour becomes the single stop, which requires a SolidColorBrush.
        /// </summary>
        public static readonly DependencyProperty CircleForegroundProperty =
            DependencyProperty.Register("CircleForeground", typeof(Brush), typeof(DashboardProgressBar),
                new UIPropertyMetadata(
                    new SolidColorBrush(Color.FromRgb(255, 198, 106)),
                    UpdateArcs));

        public Brush CircleForeground { get => (Brush)GetValue(CircleForegroundProperty); set => SetValue(CircleForegroundProperty, value); }

        #endregion

        #region Label foreground

        public static readonly DependencyProperty LabelForegroundProperty =
            DependencyProperty.Register("LabelForeground", typeof(Brush), typeof(DashboardProgressBar),
                new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 0, 0))));

        public Brush LabelForeground { get => (Brush)GetValue(LabelForegroundProperty); set => SetValue(LabelForegroundProperty, value); }

        #endregion

        #region Circle shown angle

        /// <summary>
        /// Length of the ring in degrees; 360 is a full circle, and the progress angle is scaled to
        /// this span.
        /// </summary>
        public static readonly DependencyProperty CircleShownAngleProperty =
            DependencyProperty.Register("CircleShownAngle", typeof(int), typeof(DashboardProgressBar), new PropertyMetadata(360));

        public int CircleShownAngle { get => (int)GetValue(CircleShownAngleProperty); set => SetValue(CircleShownAngleProperty, value); }

        #endregion

        #region Circle offset angle

        /// <summary>
        /// Rotation added to every angle before drawing: 0 starts at the right-hand side of the
        /// ring, and 90 starts at the bottom.
        /// </summary>
        public static readonly DependencyProperty CircleOffsetAngleProperty =
            DependencyProperty.Register("CircleOffsetAngle", typeof(int), typeof(DashboardProgressBar), new PropertyMetadata(0));

        public int CircleOffsetAngle { get => (int)GetValue(CircleOffsetAngleProperty); set => SetValue(CircleOffsetAngleProperty, value); }

        #endregion

        #region Gradients

        /// <summary>
        /// RenderArcs sets this to true on every call and sets it to false only when the two counts
        /// are equal, so a value set from outside lasts only until the next render.
        /// </summary>
        public static readonly DependencyProperty UseGradientProperty =
            DependencyProperty.Register("UseGradient", typeof(bool), typeof(DashboardProgressBar), new PropertyMetadata(false));

        public bool UseGradient { get => (bool)GetValue(UseGradientProperty); set => SetValue(UseGradientProperty, value); }

        #endregion

        #region Gradients

        /// <summary>
        /// Stop offsets are fractions of CircleShownAngle (0.5 is the ring's midpoint);
        /// CreateGradientArcs uses a sorted copy. The list is only changed by RenderArcs adding one
        /// stop when it is empty.
        /// </summary>
        public static readonly DependencyProperty GradientsProperty =
            DependencyProperty.Register("Gradients", typeof(List<GradientStop>), typeof(DashboardProgressBar), new PropertyMetadata(new List<GradientStop>()));

        public List<GradientStop> Gradients { get => (List<GradientStop>)GetValue(GradientsProperty); set => SetValue(GradientsProperty, value); }

        #endregion

        #region Gradient arcs

        /// <summary>
        /// The registered default collection is a single instance shared by every control until
        /// RenderArcs assigns a new one.
        /// </summary>
        public static readonly DependencyProperty GradientArcsProperty =
            DependencyProperty.Register("GradientArcs", typeof(ObservableCollection<Path>), typeof(DashboardProgressBar), new PropertyMetadata(new ObservableCollection<Path>()));

        public ObservableCollection<Path> GradientArcs { get => (ObservableCollection<Path>)GetValue(GradientArcsProperty); set => SetValue(GradientArcsProperty, value); }

        #endregion

        #region Transition

        /// <summary>
        /// Fraction of CircleShownAngle used as the width of each blend band and as the step
        /// between solid pieces; 0.1 on a 360 degree ring is 36 degrees.
        /// </summary>
        public static readonly DependencyProperty TransitionProperty =
            DependencyProperty.Register("Transition", typeof(double), typeof(DashboardProgressBar), new PropertyMetadata(0.1));

        public double Transition { get => (double)GetValue(TransitionProperty); set => SetValue(TransitionProperty, value); }

        #endregion

        #endregion

        #region Helper methods

        /// <summary>
        /// Shared change callback for OverallCount, CurrentCount and CircleForeground.
        /// </summary>
        private static void UpdateArcs(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var circle = (DashboardProgressBar)d;
            circle.RenderArcs();
        }

        /// <summary>
        /// Example: with OverallCount 10 and CurrentCount 10 the counts are equal, so one arc of
        /// 360 / 10 * 10 = 360 degrees is drawn, which RenderArc trims to 359.99. With 10 and 4 and
        /// stops set, gradient pieces are built up to 144 degrees.
        /// </summary>
        private void RenderArcs()
        {
            this.UseGradient = true;
            if (!IsLoaded) return;
            // Removes any markers that DrawPoint placed during an earlier render.
            this.DebugCanvas.Children.Clear();
            
            // calculate the height of the path so I can compute the relative gradient points
            this.CalculateRealHeight(this.CircleShownAngle, this.CircleOffsetAngle, this.StrokeThickness, this.Radius);
            // render background
            this.RenderArc(this.BackgroundCircle, this.GreyFigure, this.GreyArc, this.CircleShownAngle, this.StrokeThickness, 0);
            
            // render main arcs
            // render ordinary progress bar
            if (MathHelper.Equals(this.OverallCount, this.CurrentCount, 0))
            {
                // Equal counts mean a full span, so a single arc is drawn and UseGradient is
                // cleared.
                this.UseGradient = false;
                this.RenderArc(this.ForegroundCircle, this.MainFigure, this.MainArc, this.CircleShownAngle / this.OverallCount * this.CurrentCount, this.OverlayThickness);
            }
            else
            {
                //render gradients
                if (this.Gradients?.Count > 0 && this.OverallCount > this.CurrentCount)
                {
                    // Builds the pieces into _tempPathList; the counts are passed on unchanged.
                    this.CreateGradientArcs(this.CurrentCount, this.OverallCount);
                    // A new collection replaces GradientArcs on each render, so the pieces from
                    // the last render are dropped rather than added to.
                    this.GradientArcs = new ObservableCollection<Path>(this._tempPathList);
                }
                else
                {
                    // UseGradient is true here, because it was set at the top of this method and
                    // only the other branch clears it. This branch runs when the counts differ but
                    // no stops are set, or when CurrentCount is above OverallCount.
                    if (this.UseGradient)
                    {
                        // This needs Gradients to be non-null and CircleForeground to be a
                        // SolidColorBrush, or this line throws. The stop is added once and stays
                        // in Gradients, so once OverallCount exceeds CurrentCount, later renders
                        // take the branch above.
                        if (this.Gradients.Count == 0)
                            this.Gradients.Add(new GradientStop(((SolidColorBrush)this.CircleForeground).Color, 0));
                        // If CurrentCount is above OverallCount, CreateGradientArcs cuts it down
                        // to OverallCount, so the ring is drawn full.
                        this.CreateGradientArcs(this.CurrentCount, this.OverallCount);
                        this.GradientArcs = new ObservableCollection<Path>(this._tempPathList);
                    }
                }
            }
        }

        /// <summary>
        /// The start point uses this.Radius and the end point uses the radius argument; RenderArcs
        /// passes this.Radius, so the two match. Only the Y values of the points are used.
        /// </summary>
        private void CalculateRealHeight(int circleShownAngle, int circleOffsetAngle, int strokeThickness, double radius)
        {
            var startingAngle = circleOffsetAngle % 360;
            // The % operator binds tighter than +, so only the offset is reduced: shown 270 with
            // offset 45 gives 315, and shown 360 with offset 30 gives 390, whose remainder of 30
            // then counts as below 180.
            var endingAngle = circleShownAngle + circleOffsetAngle % 360;
            // Points are in path-box coordinates, with the top-left corner as origin.
            var startPoint = this.CalculateArcPoint(startingAngle, this.Radius);
            var endPoint = this.CalculateArcPoint(endingAngle, radius);
            
            // The lower end point gives the height only when both end angles leave a remainder
            // below 180. That is the lower half, since screen Y grows downward, and negative
            // remainders also pass. Otherwise the whole path height is used, as for X. With
            // radius 50, OverlayThickness 8, shown 360 and offset 0, both angles are 0 and the
            // height is 54.
            if (startingAngle % 360 < 180 && endingAngle % 360 < 180) this._calculatedPathHeight = startPoint.Y > endPoint.Y ? startPoint.Y : endPoint.Y;
            else this._calculatedPathHeight = radius * 2 + this.OverlayThickness;

        }

        /// <summary>
        /// Walks the stops in Offset order. While the progress fraction is past the next stop plus
        /// Transition, it draws a full band that blends the current stop into the next one, then
        /// moves on. If the fraction is below the next stop minus Transition, it ends with
        /// RenderEndGradientArc. Otherwise it draws a blend around the progress angle. Example: 360
        /// degrees, Transition 0.1, stops at 0 and 0.5, 8 of 10: angle 288 and fraction 0.8 &gt;
        /// 0.6, so a band from 0 to 180 is drawn, then the last stop ends at 288.
        /// </summary>
        private void CreateGradientArcs(double currentCount, double overallCount)
        {
            this._tempPathList.Clear();
            var sortedGradients = SortGradients(this.Gradients);
            currentCount = overallCount < currentCount ? overallCount : currentCount;
            // Progress angle, for example 360 / 10 * 4 = 144 degrees.
            var currentValueAngle = this.CircleShownAngle / overallCount * currentCount;
            double startAngle = 0;

            for (var i = 0; i < sortedGradients.Count; i++)
            {
                var currentGradient = sortedGradients[i];
                // This value is the same on every pass, since neither operand changes inside the
                // loop.
                var circleFraction = currentValueAngle / this.CircleShownAngle;

                // renders last gradient fraction
                var nextGradient = new GradientStop(Color.FromArgb(0, 0, 0, 0), 1);
                // The last stop has no successor, so the transparent stop at offset 1 is the
                // colour it fades into.
                if (i + 1 > sortedGradients.Count - 1)
                {
                    this.RenderEndGradientArc(startAngle, currentValueAngle, currentGradient, nextGradient);
                    break;
                }

                // read next gradient
                nextGradient = sortedGradients[i + 1];

                // if not fraction is too small, continue adding immediately new fraction
                if (circleFraction > nextGradient.Offset + this.Transition)
                {
                    // The next stop's offset as an angle: 0.5 on a 360 ring is 180.
                    var endAngle = this.CircleShownAngle * nextGradient.Offset;
                    this.RenderGradientArc(startAngle, endAngle, currentGradient, nextGradient);
                    // The next band starts where this one ended, so bands meet edge to edge.
                    startAngle = endAngle;
                    continue;
                }

                // if current value angle is too small to render an arc with gradient brush, render the last gradient directly and skip the loop
                if (circleFraction < nextGradient.Offset - this.Transition)
                {
                    // Progress ends well before the next stop, so the rest is drawn in the current
                    // stop's colour.
                    this.RenderEndGradientArc(startAngle, currentValueAngle, currentGradient, nextGradient);
                    break;
                }

                // render previous gradient
                var endCurrentAngle = currentValueAngle - this.CircleShownAngle * this.Transition;
                this.RenderGradientArc(startAngle, endCurrentAngle, currentGradient, nextGradient);

                // end gradient end angle
                var endNextAngle = currentValueAngle + this.CircleShownAngle * this.Transition;
                // Caps the blend one degree short of the ring's end: a progress of 350 would give
                // 386, which becomes 359.
                if (endNextAngle > this.CircleShownAngle)
                    endNextAngle = this.CircleShownAngle - 1;

                // new gradient currentGradient
                var newCurrentGradient = new GradientStop(Color.FromArgb(0, 0, 0, 0), 1);

                // The blend always reaches at least 10 degrees.
                endNextAngle = endNextAngle < 10 ? 10 : endNextAngle;
                // A start offset of 0.3 keeps the current colour for the first 30 percent of the
                // brush axis before it turns toward the next stop.
                var brush = this.GetGradientBrush(currentGradient, nextGradient, endCurrentAngle - 0.5, endNextAngle, 0.3);

                // render all the gradients from the current point to the next point
                this.RenderGradientArc(endCurrentAngle - 0.5, endNextAngle, nextGradient, newCurrentGradient, brush);
                // Stops after the first stop whose window holds the progress angle, so later stops
                // are not drawn.
                break;
            }
        }

        /// <summary>
        /// Example: start 180, progress 288, shown 360, Transition 0.1, step 36. One solid piece is
        /// drawn from 180 to 216, and the start moves to 215.5. Then endAngle = 215.5 + 72.5 * 1.75
        /// = 342.375, which fits, so the brush stays null and the last piece blends from the
        /// current stop toward nextGradient past the progress angle.
        /// </summary>
        private void RenderEndGradientArc(double startAngle, double currentValueAngle, GradientStop currentGradient,
            GradientStop nextGradient)
        {
            var fractionIncrement = this.CircleShownAngle * this.Transition;
            // Transition must be above 0; with a zero step j never advances. Each piece is one
            // band of solid colour. The pieces start one band past startAngle, each overlaps the
            // last by half a degree, and the loop stops a band short of the value.
            for (var j = startAngle + fractionIncrement; j < currentValueAngle - fractionIncrement; j += fractionIncrement)
            {
                // Passing the same stop as both ends gives a piece of one solid colour.
                this.RenderGradientArc(startAngle, j, currentGradient, currentGradient);
                startAngle = j - 0.5;
            }
            
            LinearGradientBrush brush = null;
            var endAngle = startAngle + (currentValueAngle - startAngle) * 1.75;
            // Past the ring's end the piece is cut off, and the blend start is moved later to
            // suit. With start 287.5, progress 350 and step 36, the end of 396.875 becomes 360 and
            // the offset becomes 62.5 / 72 * 0.9 = 0.78125.
            if (endAngle > this.CircleShownAngle)
            {
                endAngle = this.CircleShownAngle;
                var gradientStartOffset = (currentValueAngle - startAngle) / (fractionIncrement * 2) * 0.9;
                brush = this.GetGradientBrush(currentGradient, nextGradient, startAngle, endAngle, gradientStartOffset);
            }
            this.RenderGradientArc(startAngle, endAngle, currentGradient, nextGradient, brush);
        }

        /// <summary>
        /// Renders an arc with gradient brush from one Gradient Stop to another
        /// </summary>
        /// <param name="startAngle">Arc starting angle</param>
        /// <param name="endAngle">Arc ending angle</param>
        /// <param name="currentGradient">Gradient stop from which is based on</param>
        /// <param name="nextGradient">Gradient stop to which the arc will change</param>
        /// <param name="brush">Brush to be overwritten (optional)</param>
        private void RenderGradientArc(double startAngle, double endAngle, GradientStop currentGradient, GradientStop nextGradient, Brush brush = null)
        {
            // Each piece gets its own Path, geometry and brush. The brush is built before
            // RenderArc runs, from _calculatedPathHeight as it was last set.
            var gradientPath = new Path() { Stroke = brush ?? this.GetGradientBrush(currentGradient, nextGradient, startAngle, endAngle), StrokeThickness = this.OverlayThickness, SnapsToDevicePixels = true };
            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            var pathArc = new ArcSegment();
            pathFigure.Segments.Add(pathArc);
            pathGeometry.Figures.Add(pathFigure);
            gradientPath.Data = pathGeometry;
            this._tempPathList.Add(gradientPath);
            // Sets the figure start, arc end and box size on the objects created above.
            this.RenderArc(gradientPath, pathFigure, pathArc, endAngle, this.OverlayThickness, startAngle);
        }

        /// <summary>
        /// Angles are in degrees, measured from CircleOffsetAngle. The path box is a square of 2 *
        /// Radius + thickness, centred in its parent. Example: radius 50 and thickness 8 give a 108
        /// box, and angle 0 maps to (104, 54).
        /// </summary>
        private void RenderArc(Path path, PathFigure figure, ArcSegment arc, double endAngle, int thickness,
            double startAngle = 0)
        {
            var radius = this.Radius;
            var offsetAngle = this.CircleOffsetAngle;
            // A full circle would put start and end on the same point, which draws nothing, so the
            // span stops just short of 360.
            if (endAngle - startAngle >= 360) endAngle = startAngle + 359.99;
            var startPoint = this.CalculateArcPoint(startAngle + offsetAngle, radius);
            var endPoint = this.CalculateArcPoint(endAngle + offsetAngle, radius);
            path.Width = radius * 2 + thickness;
            path.Height = radius * 2 + thickness;
            path.HorizontalAlignment = HorizontalAlignment.Center;
            path.VerticalAlignment = VerticalAlignment.Center;
            figure.StartPoint = startPoint;
            var arcSize = new Size(radius, radius);
            arc.Point = endPoint;
            arc.Size = arcSize;
            // The start point, end point and radius fit two possible arcs, and this flag picks the
            // longer one: a 270 degree span sets it, and a 90 degree span does not.
            arc.IsLargeArc = (endAngle - startAngle) >= 180;
            // Clockwise matches angles growing clockwise on screen.
            arc.SweepDirection = (endAngle - startAngle) < 360 ?  SweepDirection.Clockwise : SweepDirection.Counterclockwise;
        }

        /// <summary>
        /// Sorts a copy, so Gradients keeps its order; the comparer returns 1 when x is larger, 0
        /// when the offsets are equal within MathHelper's test, and -1 otherwise. List.Sort is not
        /// stable, so stops with equal offsets may change places.
        /// </summary>
        private static List<GradientStop> SortGradients(List<GradientStop> gradients)
        {
            var sortedGradients = new List<GradientStop>(gradients);
            sortedGradients.Sort(new Comparison<GradientStop>((x, y)
                => x.Offset > y.Offset ? 1 : MathHelper.Equals(x.Offset, y.Offset, 6) ? 0 : -1));
            return sortedGradients;
        }

        /// <summary>
        /// Turns the two angles into 0..1 box points, extends the line through them out to the box
        /// edges, and uses those edge points as the brush axis. The end angle is pushed 0.75
        /// degrees further. The brush has two stops: the current colour at gradientStartOffset and
        /// the next colour at 1.
        /// </summary>
        private LinearGradientBrush GetGradientBrush(GradientStop currentGradient, GradientStop nextGradient, double startAngle, double endAngle, double gradientStartOffset = 0)
        {
            var startGradientPoint = this.CalculateGradientPoint(startAngle + this.CircleOffsetAngle, this.Radius);
            var endGradientPoint = this.CalculateGradientPoint(endAngle + this.CircleOffsetAngle + 0.75, this.Radius);
            var gradientStops = new GradientStopCollection();
            gradientStops.Add(new GradientStop(currentGradient.Color, gradientStartOffset));
            gradientStops.Add(new GradientStop(nextGradient.Color, 1));
            return new LinearGradientBrush(gradientStops)
            {
                MappingMode = BrushMappingMode.RelativeToBoundingBox,
                StartPoint = GetIntersectionPointInGradientMatrix(startGradientPoint, endGradientPoint, true),
                EndPoint = GetIntersectionPointInGradientMatrix(startGradientPoint, endGradientPoint, false)
            }; 
        }

        /// <summary>
        /// Example: from (0.2, 0.5) to (0.8, 0.5) the line is y = 0.5. Its crossings inside the box
        /// are (0, 0.5) and (1, 0.5), so the start becomes (0, 0.5) and the end becomes (1, 0.5).
        /// </summary>
        private static Point GetIntersectionPointInGradientMatrix(Point startpoint, Point endpoint, bool isStartPoint)
        {
            double m;
            double n;
            CalculateFunction(startpoint, endpoint, out m, out n);
            var interceptions = GetIntersections(m, n);
            var finalPoints = interceptions.FindAll(p => IsPointInGradientMatrix(p));
            var point = GetClosestPoint(startpoint, endpoint, finalPoints, isStartPoint);
            return point;
        }

        /// <summary>
        /// Returns four candidates for y = m x + n: the crossings with x = 1, y = 1, x = 0 and y =
        /// 0, in that order. A zero or infinite slope gives infinite or NaN coordinates, which
        /// IsPointInGradientMatrix then rejects.
        /// </summary>
        private static List<Point> GetIntersections(double m, double n)
        {
            var interceptions = new List<Point>();
            const int x = 1;

            // calculate the intersections with the left border of the unit
            var firstLeftPoint = new Point(x, m * x + n);
            var firstRightPoint = new Point((x - n) / m, x);

            // calculate the intersection with the right border of the unit
            const int x2 = 0;
            var secondLeftPoint = new Point(x2, m * x2 + n);
            var secondRightPoint = new Point((x2 - n) / m, x2);
            interceptions.Add(firstLeftPoint);
            interceptions.Add(firstRightPoint);
            interceptions.Add(secondLeftPoint);
            interceptions.Add(secondRightPoint);
            return interceptions;
        }

        /// <summary>
        /// The box test includes its edges; NaN fails every comparison, so such points are dropped.
        /// </summary>
        private static bool IsPointInGradientMatrix(Point point) =>
            point.X >= 0 && point.X <= 1 && point.Y >= 0 && point.Y <= 1;
        

        /// <summary>
        /// For the start, keeps the candidate nearest startPoint that is also nearer to it than to
        /// endPoint; for the end, the roles swap. This means the two chosen points lie on opposite
        /// ends of the line.
        /// </summary>
        private static Point GetClosestPoint(Point startPoint, Point endPoint, List<Point> finalPoints, bool isStartPoint)
        {
            // Returned as-is when no candidate passes both tests.
            var closestPoint = new Point(0, 0);
            var distanceFromReference = double.MaxValue;
            foreach (var point in finalPoints)
            {
                var distanceFromStart = CalculatePointDistance(startPoint, point);
                var distanceFromEnd = CalculatePointDistance(endPoint, point);

                if (isStartPoint)
                {
                    if (!(distanceFromStart < distanceFromReference)) continue;
                    if (!(distanceFromStart < distanceFromEnd)) continue;
                    distanceFromReference = distanceFromStart;
                    closestPoint = point;
                }
                else
                {
                    if (!(distanceFromEnd < distanceFromReference)) continue;
                    if (!(distanceFromEnd < distanceFromStart)) continue;
                    distanceFromReference = distanceFromEnd;
                    closestPoint = point;
                }
            }
            return closestPoint;
        }

        /// <summary>
        /// Euclidean distance between the two points.
        /// </summary>
        private static double CalculatePointDistance(Point referencePoint, Point point)
            => Math.Sqrt(Math.Pow(referencePoint.X - point.X, 2) + Math.Pow(referencePoint.Y - point.Y, 2));


        /// <summary>
        /// Slope m and intercept n of the line through both points; equal X values make m infinite
        /// or NaN.
        /// </summary>
        private static void CalculateFunction(Point startpoint, Point endpoint, out double m, out double n)
        {
            var x1 = startpoint.X;
            var y1 = startpoint.Y;
            var x2 = endpoint.X;
            var y2 = endpoint.Y;
            var dx = x2 - x1;
            var dy = y2 - y1;
            m = dy / dx;
            n = y1 - m * x1;
        }

        /// <summary>
        /// Scales a path-box point into the 0..1 space of a RelativeToBoundingBox brush. Example:
        /// radius 50, thickness 8, height 108 at angle 90 gives (54, 104), which scales to (0.5,
        /// 0.963).
        /// </summary>
        private Point CalculateGradientPoint(double angle, double radius)
        {
            var arcPoint = this.CalculateArcPoint(angle, radius);
            arcPoint.X /= radius * 2 + this.OverlayThickness;
            arcPoint.Y /= this._calculatedPathHeight;
            return arcPoint;
        }

        /// <summary>
        /// Moves a centre-based point so the ring's centre sits at radius + OverlayThickness / 2 on
        /// both axes, using integer division; a NaN result becomes (0, 0).
        /// </summary>
        private Point CalculateArcPoint(double angle, double radius)
        {
            var point = ComputeCartesianCoordinate(angle, radius);
            if (double.IsNaN(point.X) || double.IsNaN(point.Y))
                return new Point();
            point.X = point.X + radius + this.OverlayThickness / 2;
            point.Y = point.Y + radius + this.OverlayThickness / 2;
            return point;
        }

        private static Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // Angle 0 points right and 90 points down, because screen Y grows downward.
            var angleInRadians = Math.PI / 180 * angle;
            var x = radius * Math.Cos(angleInRadians);
            var y = radius * Math.Sin(angleInRadians);
            return new Point(x, y);
        }

        /// <summary>
        /// Puts a small ellipse marker, red by default, on DebugCanvas or on the canvas given;
        /// RenderArcs clears DebugCanvas, so markers there last only until the next render.
        /// </summary>
        private void DrawPoint(Point point, int overlayThickness = 3, Brush brush = null, Canvas drawingCanvas = null)
        {
            var startingEllipse = new Ellipse() { Width = overlayThickness, Height = overlayThickness, Stroke = brush ?? Brushes.Red, StrokeThickness = overlayThickness };
            (drawingCanvas ?? this.DebugCanvas).Children.Add(startingEllipse);
            // Centres the ellipse on the point by half its stroke, then moves it 2 units right and
            // down.
            startingEllipse.SetValue(Canvas.LeftProperty, point.X - startingEllipse.StrokeThickness / 2 + 2);
            startingEllipse.SetValue(Canvas.TopProperty, point.Y - startingEllipse.StrokeThickness / 2 + 2);
        }

        #endregion
    }
}
