/*
 * Draws a timed progress bar with a vertical marker line, a pause/resume button and a completion
 * summary. Each state change is reported as a bubbling routed event. Dependency properties set by
 * the host drive both layout and state: IsRun true calls Start, IsRun false calls Stop,
 * IsCompleted true calls Completed, and Value moves the marker. Start and Stop both go through
 * ResetControls, which clears any recorded pauses. Each pause click appends a point and stores the
 * torque percentage at that second. Completed then turns every recorded pause into an orange line,
 * and hovering that line shows the stored second and torque.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;

namespace DorsaTra.Modules.TorqueController.Presentation.Views
{
    public partial class TorqueControllerProgressBar : UserControl
    {
        #region Variables
        /// <summary>
        /// Pause positions in the order PauseOrResume recorded them, each with the bar value in
        /// seconds and the marker's X in pixels; Completed draws one line per entry and
        /// ResetControls replaces the list.
        /// </summary>
        List<PointClass> points;
        /// <summary>
        /// Torque percentage at each pause, keyed by the bar value's ToString. A paused line's Tag
        /// holds the same double, so its ToString finds this entry on hover. A second pause at the
        /// same value overwrites the earlier entry.
        /// </summary>
        Dictionary<string, double> TorquePercentage;
        #endregion
        #region Dependency properties
        public static readonly DependencyProperty ContainerWidthProperty =
        DependencyProperty.Register("ContainerWidth",
            typeof(double), typeof(TorqueControllerProgressBar),
            new PropertyMetadata(200.0d, OnContainerWidthPropertyChanged));

        public static readonly DependencyProperty ContainerHeightProperty =
        DependencyProperty.Register("ContainerHeight",
            typeof(double), typeof(TorqueControllerProgressBar),
            new PropertyMetadata(150.0d, OnContainerHeightPropertyChanged));

        public static readonly DependencyProperty StrokeThicknessProperty =
        DependencyProperty.Register("StrokeThickness",
            typeof(double), typeof(TorqueControllerProgressBar),
            new PropertyMetadata(1.5d, OnStrokeThicknessPropertyChanged));
        public static readonly DependencyProperty StrokeColorProperty =
        DependencyProperty.Register("StrokeColor",
            typeof(Brush), typeof(TorqueControllerProgressBar),
            new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Brush for the bar while it runs; PauseOrResume and ResetControls switch
        /// pbarMain.Foreground between this brush and ProgressPausedColor.
        /// </summary>
        public static readonly DependencyProperty ProgressRunningColorProperty =
        DependencyProperty.Register("ProgressRunningColor",
            typeof(Brush), typeof(TorqueControllerProgressBar),
            new PropertyMetadata(new SolidColorBrush
            {
                Color = new Color { A = 255, R = 102, G = 204, B = 51 }
            }));

        public static readonly DependencyProperty ProgressPausedColorProperty =
        DependencyProperty.Register("ProgressPausedColor",
            typeof(Brush), typeof(TorqueControllerProgressBar),
            new PropertyMetadata(
                new SolidColorBrush { Color = new Color { A = 255, R = 255, G = 204, B = 51 } }));

        /// <summary>
        /// No default is given, so Value starts at 0, which OnValuePropertyChanged ignores.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(double), typeof(TorqueControllerProgressBar),
            new PropertyMetadata(OnValuePropertyChanged));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(
            "MinValue", typeof(double), typeof(TorqueControllerProgressBar), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(
                    "MaxValue",typeof(double), typeof(TorqueControllerProgressBar), new PropertyMetadata(60.0));

        public static readonly DependencyProperty StepValueProperty = DependencyProperty.Register(
            "StepValue", typeof(double), typeof(TorqueControllerProgressBar), new PropertyMetadata(1.0));

        public static readonly DependencyProperty PercentageValueProperty = DependencyProperty.Register(
            "PercentageValue", typeof(double), typeof(TorqueControllerProgressBar), new PropertyMetadata(20.0));

        public static readonly DependencyProperty MinPercentageProperty = DependencyProperty.Register(
            "MinPercentage", typeof(double), typeof(TorqueControllerProgressBar), new PropertyMetadata(20.0));

        public static readonly DependencyProperty MaxPercentageProperty = DependencyProperty.Register(
            "MaxPercentage", typeof(double), typeof(TorqueControllerProgressBar), new PropertyMetadata(65.0));

        /// <summary>
        /// IsRun and IsCompleted act only when their value changes, so setting the same value again
        /// calls nothing.
        /// </summary>
        public static readonly DependencyProperty IsRunProperty = DependencyProperty.Register(
            "IsRun", typeof(bool), typeof(TorqueControllerProgressBar),
            new PropertyMetadata(OnIsRunPropertyChanged));

        public static readonly DependencyProperty IsCompletedProperty = DependencyProperty.Register(
             "IsCompleted", typeof(bool), typeof(TorqueControllerProgressBar),
            new PropertyMetadata(OnIsCompletedPropertyChanged));
        /// <summary>
        /// Container ActualWidth
        /// </summary>
        public double ContainerWidth
        {
            get { return (double)GetValue(ContainerWidthProperty); }
            set { SetValue(ContainerWidthProperty, value); }
        }
        private static void OnContainerWidthPropertyChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            var progressBar = d as TorqueControllerProgressBar;
            if (d == null) return;

            // The button shares the row, so the bar takes the rest of the width: a width of 200
            // with the 30-wide button gives a 170-wide bar, which OnValuePropertyChanged uses to
            // place the marker.
            progressBar.pbarMain.Width = (double)e.NewValue - progressBar.btnPauseResume.Width;
        }

        /// <summary>
        /// Container ActualHeight
        /// </summary>
        public double ContainerHeight
        {
            get { return (double)GetValue(ContainerHeightProperty); }
            set { SetValue(ContainerHeightProperty, value); }
        }
        private static void OnContainerHeightPropertyChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            var progressBar = d as TorqueControllerProgressBar;
            if (d == null) return;

            var height = (double)e.NewValue;
            // Leaves a 30-unit strip below the marker line, and the label sits 20 above the bottom
            // inside that strip; with a height of 150 the line ends at 120 and the label top is at
            // 130.
            var linHeight = height - 30;

            progressBar.linMain.Y2 = linHeight;
            Canvas.SetTop(progressBar.txtDownLabel, height - 20);

            // Centres the 20-high bar and the button on the marker line. With Y1 at its default 0
            // and Y2 at 120, this gives (120 - 0) / 2 - 10 + 0 = 50.
            var barHeight = (progressBar.linMain.Y2 - progressBar.linMain.Y1) / 2 - progressBar.pbarMain.Height / 2 + progressBar.linMain.Y1;
            Canvas.SetTop(progressBar.pbarMain, barHeight);
            Canvas.SetTop(progressBar.btnPauseResume, barHeight);
        }

        /// <summary>
        /// Main line StrokeThickness
        /// </summary>
        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }
        private static void OnStrokeThicknessPropertyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            var progressBar = d as TorqueControllerProgressBar;
            if (d == null) return;

            progressBar.linMain.StrokeThickness = (double)e.NewValue;
        }

        /// <summary>
        /// Main line StrokeColor
        /// </summary>
        public Brush StrokeColor
        {
            get { return GetValue(StrokeColorProperty) as Brush; }
            set { SetValue(StrokeColorProperty, value); }
        }

        public Brush ProgressRunningColor
        {
            get { return GetValue(ProgressRunningColorProperty) as Brush; }
            set { SetValue(ProgressRunningColorProperty, value); }
        }

        public Brush ProgressPausedColor
        {
            get { return GetValue(ProgressPausedColorProperty) as Brush; }
            set { SetValue(ProgressPausedColorProperty, value); }
        }
        /// <summary>
        /// ProgressBar Value
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }


        private static void OnValuePropertyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            var progressBar = d as TorqueControllerProgressBar;
            if (d == null) return;

            double value = System.Convert.ToDouble(e.NewValue);

            // Zero and negative values leave the tooltip, label and marker untouched.
            if (value <= 0) return;
            {
                // The tooltip shows the host's current PercentageValue rounded to one decimal, so
                // 33.33 reads as 33.3% torque.
                progressBar.mainLineToolTip.Text = string.Format("{0:0.##}% torque",
                    Math.Round(progressBar.PercentageValue, 1));
                progressBar.txtDownLabel.Text = value + " Sec";
                // Maps seconds to pixels along the bar: Value 30 on a 170-wide bar with Maximum 60
                // gives X = 30 * 170 / 60 = 85. X1 and X2 move together so the line stays
                // vertical, and the Tag keeps the seconds.
                progressBar.linMain.X1 = progressBar.linMain.X2 = value * progressBar.pbarMain.Width / progressBar.pbarMain.Maximum;
                progressBar.linMain.Tag = value;
            }
        }

        /// <summary>
        /// Minimum progress time value
        /// </summary>
        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }


        /// <summary>
        /// Maximum progress time value
        /// </summary>
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// Increasing step of progress time value
        /// </summary>
        public double StepValue
        {
            get { return (double)GetValue(StepValueProperty); }
            set { SetValue(StepValueProperty, value); }
        }

        /// <summary>
        /// Torque percentage value
        /// </summary>
        public double PercentageValue
        {
            get { return (double)GetValue(PercentageValueProperty); }
            set { SetValue(PercentageValueProperty, value); }
        }

        /// <summary>
        /// Minimum torque percentage
        /// </summary>
        public double MinPercentage
        {
            get { return (double)GetValue(MinPercentageProperty); }
            set { SetValue(MinPercentageProperty, value); }
        }

        /// <summary>
        /// Maximum torque percentage
        /// </summary>
        public double MaxPercentage
        {
            get { return (double)GetValue(MaxPercentageProperty); }
            set { SetValue(MaxPercentageProperty, value); }
        }


        /// <summary>
        /// Progress running
        /// </summary>
        public bool IsRun
        {
            get { return (bool)GetValue(IsRunProperty); }
            set { SetValue(IsRunProperty, value); }
        }
        private static void OnIsRunPropertyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            var progressBar = d as TorqueControllerProgressBar;
            if (d == null) return;

            // True starts a fresh run and false stops one; both paths reset the controls first.
            if (System.Convert.ToBoolean(e.NewValue))
            {
                progressBar.Start();
            }
            else
            {
                progressBar.Stop();
            }
        }

        /// <summary>
        /// Progress completed
        /// </summary>
        public bool IsCompleted
        {
            get { return (bool)GetValue(IsCompletedProperty); }
            set { SetValue(IsCompletedProperty, value); }
        }
        private static void OnIsCompletedPropertyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            var progressBar = d as TorqueControllerProgressBar;
            if (d == null) return;

            // Only a change to true acts. Setting it back to false leaves the completed view in
            // place until the next Start or Stop resets it.
            if (System.Convert.ToBoolean(e.NewValue))
            {
                progressBar.Completed();
            }
        }
        #endregion
        #region Events
        public event RoutedEventHandler OnStart
        {
            add { AddHandler(OnStartEvent, value); }
            remove { RemoveHandler(OnStartEvent, value); }
        }
        public static readonly RoutedEvent OnStartEvent = EventManager.RegisterRoutedEvent(
            "OnStart", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TorqueControllerProgressBar));
        /// <summary>
        /// Raised by Start after the reset and carries no value, while the other four events carry
        /// the bar's value in seconds.
        /// </summary>
        public virtual void RaiseOnStartEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(TorqueControllerProgressBar.OnStartEvent);
            RaiseEvent(newEventArgs);
        }
        public event TorqueRoutedEventHandler OnPause
        {
            add { AddHandler(OnPauseEvent, value); }
            remove { RemoveHandler(OnPauseEvent, value); }
        }
        public static readonly RoutedEvent OnPauseEvent = EventManager.RegisterRoutedEvent(
            "OnPause", RoutingStrategy.Bubble, typeof(TorqueRoutedEventHandler), typeof(TorqueControllerProgressBar));
        public virtual void RaiseOnPauseEvent(double value)
        {
            TorqueRoutedEventArgs newEventArgs = new TorqueRoutedEventArgs(TorqueControllerProgressBar.OnPauseEvent, value);
            RaiseEvent(newEventArgs);
        }
        public event TorqueRoutedEventHandler OnStop
        {
            add { AddHandler(OnStopEvent, value); }
            remove { RemoveHandler(OnStopEvent, value); }
        }
        public static readonly RoutedEvent OnStopEvent = EventManager.RegisterRoutedEvent(
            "OnStop", RoutingStrategy.Bubble, typeof(TorqueRoutedEventHandler), typeof(TorqueControllerProgressBar));
        public virtual void RaiseOnStopEvent(double value)
        {
            TorqueRoutedEventArgs newEventArgs = new TorqueRoutedEventArgs(TorqueControllerProgressBar.OnStopEvent, value);
            RaiseEvent(newEventArgs);
        }
        public event TorqueRoutedEventHandler OnComplete
        {
            add { AddHandler(OnCompleteEvent, value); }
            remove { RemoveHandler(OnCompleteEvent, value); }
        }
        public static readonly RoutedEvent OnCompleteEvent = EventManager.RegisterRoutedEvent(
            "OnComplete", RoutingStrategy.Bubble, typeof(TorqueRoutedEventHandler), typeof(TorqueControllerProgressBar));
        public virtual void RaiseOnCompleteEvent(double value)
        {
            TorqueRoutedEventArgs newEventArgs = new TorqueRoutedEventArgs(TorqueControllerProgressBar.OnCompleteEvent, value);
            RaiseEvent(newEventArgs);
        }
        public event TorqueRoutedEventHandler OnResume
        {
            add { AddHandler(OnResumeEvent, value); }
            remove { RemoveHandler(OnResumeEvent, value); }
        }
        public static readonly RoutedEvent OnResumeEvent = EventManager.RegisterRoutedEvent(
            "OnResume", RoutingStrategy.Bubble, typeof(TorqueRoutedEventHandler), typeof(TorqueControllerProgressBar));
        public virtual void RaiseOnResumeEvent(double value)
        {
            TorqueRoutedEventArgs newEventArgs = new TorqueRoutedEventArgs(TorqueControllerProgressBar.OnResumeEvent, value);
            RaiseEvent(newEventArgs);
        }
        #endregion

        /// <summary>
        /// True while the bar is paused or idle. PauseOrResume reads it to pick a branch and then
        /// flips it. ResetControls sets it true and Start then sets it false, so the first click
        /// after Start pauses.
        /// </summary>
        bool _isPaused = true;

        public TorqueControllerProgressBar()
        {
            // Set before InitializeComponent so the XAML bindings to StrokeColor, StrokeThickness,
            // MinValue, MaxValue and Value resolve against this control's own properties.
            DataContext = this;
            InitializeComponent();
            points = new List<PointClass>();
            TorquePercentage = new Dictionary<string, double>(); 
        }
        #region Controls events

        /// <summary>
        /// Toggles between paused and running on each button click and raises OnResume or OnPause
        /// with the bar's current value.
        /// </summary>
        private void PauseOrResume()
        {
            btnPauseResume.Visibility = Visibility.Visible;
            brdCompleted.Visibility = Visibility.Hidden;

            // The bar was paused: show the running brush and the pause button, label the current
            // second and report the resume.
            if (_isPaused)
            {
                pbarMain.Foreground = ProgressRunningColor;

                // Styles are looked up by key from this control's resources; FindResource throws
                // if the key cannot be found.
                var resumeStyle = this.FindResource("PauseRadRibbonButtonStyle") as Style;
                btnPauseResume.Style = resumeStyle;

                var resumeImageStyle = this.FindResource("PauseImageStyle") as Style;
                ((Image)btnPauseResume.Template.FindName("imgPauseResume", btnPauseResume)).Style = resumeImageStyle ;

                txtDownLabel.Text =
                    string.Format("{0} Sec", pbarMain.Value);

                RaiseOnResumeEvent(pbarMain.Value);

            }
            else
            {
                // The bar was running: show the paused brush and the resume button, record the
                // pause and label it.
                pbarMain.Foreground = ProgressPausedColor;

                var resumeStyle = this.FindResource("ResumeRadRibbonButtonStyle") as Style;
                btnPauseResume.Style = resumeStyle;

                var resumeImageStyle = this.FindResource("ResumeImageStyle") as Style;
                ((Image)btnPauseResume.Template.FindName("imgPauseResume", btnPauseResume)).Style = resumeImageStyle;

                // Stores where the pause happened so Completed can draw a marker there; the torque
                // is whatever PercentageValue holds at this moment.
                points.Add(new PointClass { Value = pbarMain.Value, X = linMain.X1 });
                TorquePercentage[pbarMain.Value.ToString()] = PercentageValue;
                txtDownLabel.Text =
                    string.Format("paused at {0} Sec", pbarMain.Value);

                RaiseOnPauseEvent(pbarMain.Value);
            }
            _isPaused = !_isPaused;

        }

        /// <summary>
        /// Reset controls initialize properties
        /// </summary>
        private void ResetControls()
        {
            // Returns every visual to the idle state shared by Start and Stop, then drops all
            // recorded pauses and their lines.
            _isPaused = true;
            btnPauseResume.Visibility = Visibility.Visible;
            brdCompleted.Visibility = Visibility.Hidden;

            txtDownLabel.Text = string.Format("{0} Sec", 0);
            txtWaterMark.Text = string.Format("{0} Sec", MaxValue);
            txtWaterMark.Visibility = Visibility.Visible;
            // Multiplying by 0 leaves just MinPercentage, so the tooltip shows the minimum torque;
            // with the defaults it reads 20% torque.
            mainLineToolTip.Text = string.Format("{0:0.##}% torque",
                Math.Round(
                    MinPercentage + System.Convert.ToDouble(0)*
                    ((MaxPercentage - MinPercentage)/(MaxValue - MinValue)),
                    1));

            linMain.Visibility = Visibility.Visible;
            brdMain.Visibility = Visibility.Visible;
            txtDownLabel.Visibility = Visibility.Visible;

            // Sets the inner bar directly; the control's own Value property is not changed here.
            pbarMain.Value = MinValue;
            linMain.X1 = linMain.X2 = 0;
            pbarMain.Foreground = ProgressRunningColor;

            var resumeStyle = this.FindResource("PauseRadRibbonButtonStyle") as Style;
            btnPauseResume.Style = resumeStyle;

            var resumeImageStyle = this.FindResource("PauseImageStyle") as Style;
            var image = ((Image) btnPauseResume.Template.FindName("imgPauseResume", btnPauseResume));
            // FindName returns null when the button's template has not been applied yet, and the
            // image style is then skipped.
            if (image != null)
            {
                image.Style = resumeImageStyle;
            }

            points = new List<PointClass>();

            // Indexes are collected first because Children cannot change while being enumerated.
            // They are then removed from highest to lowest so each removal leaves the remaining
            // indexes valid. Only lines whose name starts with pausedline, in any letter case, are
            // removed; Completed adds lines with such names.
            var removingIndexs = new List<int>();
            foreach (var element in pausedPoints.Children)
            {
                var line = element as Line;
                if (line != null && line.Name.ToLower().StartsWith("pausedline"))
                {
                    removingIndexs.Add(pausedPoints.Children.IndexOf(line));   
                }
            }

            foreach (var index in removingIndexs.OrderByDescending(i => i))
            {
                pausedPoints.Children.RemoveAt(index);
            }

            // Cleared together with the points and the paused lines, so the next run starts empty.
            TorquePercentage.Clear();
        }

     
        /// <summary>
        /// Hover handler for the paused lines Completed adds. The line's Tag holds the paused
        /// second, and its ToString is the TorquePercentage key. The handler writes that torque
        /// into PercentageValue, replacing the host's value, and shows the second and torque in the
        /// label and tooltip.
        /// </summary>
        private void line_MouseEnter(object sender, MouseEventArgs e)
        {
            var line = sender as Line;

            txtDownLabel.Text = string.Format("{0} Sec", line.Tag);
            PercentageValue = TorquePercentage[line.Tag.ToString()];
            mainLineToolTip.Text = string.Format("{0:0.##}% torque", Math.Round(PercentageValue, 1));
            linMain.X1 = line.X1;
            brdMain.Visibility = txtDownLabel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the tooltip canvas and the label again when the pointer leaves a paused line.
        /// </summary>
        private void Line_MouseLeave(object sender, MouseEventArgs e)
        {
            brdMain.Visibility = txtDownLabel.Visibility = Visibility.Hidden;
        }

        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void btnPauseResume_Click(object sender, RoutedEventArgs e)
        {
            PauseOrResume();
        }

        #endregion
        #region Public progress action methods

        /// <summary>
        /// Stop methods
        /// </summary>
        public void Stop()
        {
            // The reset runs first, so OnStop reports the reset bar value, MinValue (0 by
            // default), rather than the value at the moment of stopping.
            ResetControls();
            RaiseOnStopEvent(pbarMain.Value);
        }

        /// <summary>
        /// Start methods
        /// </summary>
        public void Start()
        {
            // ResetControls leaves _isPaused true; clearing it here marks the bar as running, so
            // the first button click pauses.
            ResetControls();
            _isPaused = false;
            RaiseOnStartEvent();
        }
        /// <summary>
        /// Complete methods
        /// </summary>
        public void Completed()
        {
            // Each recorded pause becomes an orange, 5-thick vertical line at the stored X. It
            // runs from 10 below the marker's top to the marker's bottom, in the grid row of the
            // bar canvas. The name pausedLineN lets ResetControls find and remove it, and the Tag
            // holds the paused second for the hover lookup.
            if (points.Count() > 0)
            {
                foreach (PointClass point in points)
                {
                    var pausedLine = new Line();
                    pausedLine.Name = "pausedLine" + points.IndexOf(point);
                    pausedLine.MouseEnter += line_MouseEnter;
                    pausedLine.MouseLeave += Line_MouseLeave;
                    pausedLine.Tag = point.Value;
                    pausedLine.X1 = pausedLine.X2 = point.X;
                    pausedLine.Y1 = linMain.Y1 + 10;
                    pausedLine.Y2 = linMain.Y2;
                    pausedLine.Stroke = Brushes.Orange;
                    pausedLine.StrokeThickness = 5;
                    pausedLine.SetValue(Grid.RowProperty, 1);
                    pausedLine.SetValue(Grid.ColumnProperty, 0);

                    pausedPoints.Children.Add(pausedLine);
                }
            }
            // Hides the marker, label, button and watermark and shows the summary; with the
            // defaults it reads 65% Torque, 60 Sec.
            linMain.Visibility = Visibility.Hidden;
            brdMain.Visibility = Visibility.Hidden;
            txtDownLabel.Visibility = Visibility.Hidden;
            btnPauseResume.Visibility = Visibility.Hidden;
            txtCompleted.Text = string.Format("{0:0.#}% Torque, {1} Sec",
                        Math.Round(MaxPercentage, 1), pbarMain.Maximum);
            brdCompleted.Visibility = Visibility.Visible;
            txtWaterMark.Visibility = Visibility.Hidden;

            // Reports the bar value at completion.
            RaiseOnCompleteEvent(pbarMain.Value);
        }
        #endregion




    }
}
