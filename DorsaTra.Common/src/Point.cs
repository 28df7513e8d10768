/*
 * Holds one point of an airflow curve as a bindable object: static pressure, desired and measured
 * airflow, speed, torque, estimated torque, error, weight, notes, row number and display state.
 * Every setter stores its value and then raises PropertyChanged with its own member name, so a
 * bound view refreshes field by field. Colour and selection are tied together through Fill: while
 * the point is selected Fill takes the current Color, and otherwise it is "Transparent", whichever
 * of Color or IsSelected changes last. TorqueEstimated is the only value with a range rule; it is
 * clamped to 0–100 when written.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DorsaTra.Common
{
    /// <summary>
    /// Defines a point for the point curve. Contains all information per
    /// one point
    /// </summary>
    public class Point : INotifyPropertyChanged
    {
        /// <summary>
        /// Fires when a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies this instance property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The event is tested for subscribers first, because invoking it with nothing attached
            // would throw a NullReferenceException.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Does this point take part of the control law calculations
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// Selected status. If True, point is filled with its color
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Point's color
        /// </summary>
        private string color = "Black";

        /// <summary>
        /// Point's fill property
        /// </summary>
        private string fill = "Transparent";

        /// <summary>
        /// Point's optimization priority
        /// </summary>
        private string weight = "Normal";

        /// <summary>
        /// Weight choices offered to the view; the Weight setter accepts any string, so this list
        /// is not checked when a value is stored.
        /// </summary>
        private readonly string[] weightList = {"Low", "Normal", "High"};

        /// <summary>
        /// One array shared by every point, and ColorList returns this same array, so a change a
        /// caller makes to an element is seen by all points.
        /// </summary>
        private static readonly string[] colorList = {"Black", "Blue", "Brown", "Gray", "Green", "Red", "Orange", "Purple", "Yellow"};

        /// <summary>
        /// Point's static pressure, in wc
        /// </summary>
        private double staticPressure;

        /// <summary>
        /// Point's desired airflow, in cfm
        /// </summary>
        private double _desiredAirflow;

        /// <summary>
        /// Point's measured airflow, in cfm
        /// </summary>
        private double _measuredAirflow;

        /// <summary>
        /// Point's speed, in rpm
        /// </summary>
        private double speed;

        /// <summary>
        /// Point's torque, in percent from 0 to 100
        /// </summary>
        private float torque;

        /// <summary>
        /// Point's torque, calculated using available data
        /// </summary>
        private double torqueEstimated;

        /// <summary>
        /// Points error percentage between estimated and actual torque
        /// </summary>
        private double errorPerc;

        /// <summary>
        /// Point's notes
        /// </summary>
        private string notes = "";

        /// <summary>
        /// Points Row Number
        /// </summary>
        private int _rowNum;

        /// <summary>
        /// Initializes a new instance of the <see cref="Point"/> class.
        /// </summary>
        public Point()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Point"/> class.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="staticPressure">The static pressure.</param>
        /// <param name="desiredAirflow">The desired airflow.</param>
        /// <param name="measuredAirflow">The measured airflow.</param>
        /// <param name="speed">The speed.</param>
        /// <param name="torque">The torque.</param>
        /// <param name="weight">The weight.</param>
        /// <param name="notes">The notes.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        /// <param name="errorPerc">The error percentage</param>
        public Point(string color, double staticPressure, double desiredAirflow, double measuredAirflow, double speed, float torque, string weight, string notes, bool enabled, double errorPerc)
        {
            // Assignments go through the setters, so each raises PropertyChanged; a new point is
            // unselected, so the Color setter leaves Fill at "Transparent".
            Color = color;
            StaticPressure = staticPressure;
            DesiredAirflow = desiredAirflow;
            MeasuredAirflow = measuredAirflow;
            Speed = speed;
            Torque = torque;
            Weight = weight;
            Notes = notes;
            Enabled = enabled;
            ErrorPerc = errorPerc;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Point"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public Point(Point other)
        {
            // Copies the measured and user values through the setters, but not IsSelected,
            // TorqueEstimated, ErrorPerc or RowNum, which keep their defaults; as the copy starts
            // unselected, Fill ends up "Transparent" even if the source was selected.
            Color = other.Color;
            StaticPressure = other.StaticPressure;
            DesiredAirflow = other.DesiredAirflow;
            MeasuredAirflow = other.MeasuredAirflow;
            Speed = other.Speed;
            Torque = other.Torque;
            Weight = other.Weight;
            Notes = other.Notes;
            Enabled = other.Enabled;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get => enabled;

            set
            {
                enabled = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get => isSelected;

            set
            {
                // Fill is set before the flag so a point being selected is painted in its current
                // colour, e.g. Color "Red" with value true gives Fill "Red", and false gives
                // "Transparent"; Fill's notification is raised before IsSelected's.
                Fill = value ? Color : "Transparent";
                isSelected = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
        public string Color
        {
            get => color;

            set
            {
                // The colour is stored first so Fill can follow it: on a selected point, changing
                // Blue to Green makes Fill "Green" at once, while an unselected point keeps Fill
                // "Transparent".
                color = value;

                // Set fill
                if (IsSelected)
                {
                    Fill = value;
                }
                
                else
                {
                    Fill = "Transparent";
                }

                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the fill.
        /// </summary>
        /// <value>The fill.</value>
        public string Fill
        {
            get => fill;

            set
            {
                // IsSelected and Color both write Fill; a value written here from outside stays
                // only until one of those two setters runs again.
                fill = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the color list.
        /// </summary>
        /// <value>The color list.</value>
        public static string[] ColorList => colorList;

        /// <summary>
        /// Gets or sets the static pressure.
        /// </summary>
        /// <value>The static pressure.</value>
        public double StaticPressure
        {
            get => staticPressure;

            set
            {
                staticPressure = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the desired airflow.
        /// </summary>
        /// <value>The desired airflow.</value>
        public double DesiredAirflow
        {
            get => _desiredAirflow;

            set
            {
                _desiredAirflow = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the measured airflow.
        /// </summary>
        /// <value>The measured airflow.</value>
        public double MeasuredAirflow
        {
            get => _measuredAirflow;

            set
            {
                _measuredAirflow = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        /// <value>The speed.</value>
        public double Speed
        {
            get => speed;

            set
            {
                speed = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the torque.
        /// </summary>
        /// <value>The torque.</value>
        public float Torque
        {
            get => torque;

            set
            {
                torque = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        /// <value>The weight.</value>
        public string Weight
        {
            get => weight;

            set
            {
                weight = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the weight list.
        /// </summary>
        /// <value>The weight list.</value>
        public string[] WeightList => weightList;

        /// <summary>
        /// Torque estimated, in percent from 0 to 100
        /// </summary>
        public double TorqueEstimated
        {
            get => torqueEstimated;
            set
            {
                // Clamps to the percent range, e.g. 120.0 is stored as 100.0 and -5.0 as 0.0; NaN
                // fails both tests and is stored as given.
                if (value > 100.0)
                {
                    value = 100.0;
                }
                else if (value < 0.0)
                {
                    value = 0.0;
                }
                torqueEstimated = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// % Error between estimation(expected) vs actual measured torque
        /// </summary>
        public double ErrorPerc
        {
            get => errorPerc;
            set
            {
                // Stored exactly as given, with no clamping, unlike TorqueEstimated.
                errorPerc = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        /// <value>The notes.</value>
        public string Notes
        {
            get => notes;

            set
            {
                notes = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Points Row Number
        /// </summary>
        public int RowNum
        {
            get => _rowNum;
            set
            {
                // Neither constructor sets this nor does the copy constructor carry it over, so
                // the caller assigns row numbers.
                _rowNum = value;
                NotifyPropertyChanged();
            }
        }
    }
}
