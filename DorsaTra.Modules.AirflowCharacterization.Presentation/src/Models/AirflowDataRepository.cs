/*
 * Shared store for the current characterisation run, reached through IAirflowDataRepository and
 * raising PropertyChanged so that bound views refresh. It holds the measured characterisation and
 * verification points, the maximum airflow, the chosen algorithm and two sets of coefficients in
 * their stored form. For each algorithm, an Update...Constants method turns the stored
 * coefficients into working values on CCFM or CCFM2. The matching UpdateTorqueEstimates method
 * must run afterwards, because it reads those working values to fill in each characterisation
 * point's estimated torque and percentage error.
 */
using DorsaTra.Common;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Telerik.Windows.Controls.GridView;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    public class AirflowDataRepository : Interfaces.IAirflowDataRepository, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private ObservableCollection<Point> _characterizationData = new ObservableCollection<Point>();
        private ObservableCollection<Point> _verificationData = new ObservableCollection<Point>();
        /// <summary>
        /// Default maximum airflow, which Clear also restores; it sets the CCFM2 storage scale and
        /// the CCFM1 airflow scaling.
        /// </summary>
        private short _maxAirflow = 2400;
        /// <summary>
        /// Neither update path reads this value; the caller decides which Update methods to call.
        /// </summary>
        private AlgorithmVersionEnum _algorithmVersion = AlgorithmVersionEnum.CCFM1;

        private double _ccfm1_a1;

        private double _ccfm1_a2;

        private double _ccfm1_a3;

        private double _ccfm1_a4;

        private double _ccfm2_a0;

        private double _ccfm2_a1;

        private double _ccfm2_a2;

        private double _ccfm2_a3;

        private double _ccfm2_a4;

        private double _ccfm2_a5;

        private double _ccfm2_a6;

        /// <summary>
        /// Changed only from outside and reset by Clear; none of the update methods read or change
        /// it.
        /// </summary>
        private bool _isConstantsAccepted;

        public ObservableCollection<Point> CharacterizationData
        {
            get { return _characterizationData; }
            // Notifies only when a different collection is assigned. Adding or removing points on
            // the existing collection raises that collection's own CollectionChanged instead.
            set
            {
                if (_characterizationData != value)
                {
                    _characterizationData = value;
                    OnPropertyChanged("CharacterizationData");
                }
            }
        }
        public ObservableCollection<Point> VerificationData
        {
            get { return _verificationData; }
            set
            {
                if (_verificationData != value)
                {
                    _verificationData = value;
                    OnPropertyChanged("VerificationData");
                }
            }
        }

        public short MaxAirflow
        {
            get { return _maxAirflow; }
            set
            {
                if (_maxAirflow != value)
                {
                    _maxAirflow = value;
                    OnPropertyChanged("MaxAirflow");
                }
            }
        }
        public AlgorithmVersionEnum AlgorithmVersion
        {
            get { return _algorithmVersion; }
            set
            {
                if (_algorithmVersion != value)
                {
                    _algorithmVersion = value;
                    OnPropertyChanged("AlgorithmVersion");
                }
            }
        }
        /// <summary>
        /// Held as entered; UpdateCCFM1Constants copies it unchanged to CCFM.A1.
        /// </summary>
        public double CCFM1_A1
        {
            get => _ccfm1_a1;
            set
            {
                if (_ccfm1_a1 != value)
                {
                    _ccfm1_a1 = value;
                    OnPropertyChanged("CCFM1_A1");
                }
            }
        }
        public double CCFM1_A2
        {
            get => _ccfm1_a2;
            set
            {
                if (_ccfm1_a2 != value)
                {
                    _ccfm1_a2 = value;
                    OnPropertyChanged("CCFM1_A2");
                }
            }
        }
        public double CCFM1_A3
        {
            get => _ccfm1_a3;
            set
            {
                if (_ccfm1_a3 != value)
                {
                    _ccfm1_a3 = value;
                    OnPropertyChanged("CCFM1_A3");
                }
            }
        }
        public double CCFM1_A4
        {
            get => _ccfm1_a4;
            set
            {
                if (_ccfm1_a4 != value)
                {
                    _ccfm1_a4 = value;
                    OnPropertyChanged("CCFM1_A4");
                }
            }
        }
        /// <summary>
        /// Holds the coefficient in stored form. UpdateCCFM2Constants converts it before use, and
        /// this property keeps the stored value.
        /// </summary>
        public double CCFM2_A0
        {
            get => _ccfm2_a0;
            set
            {
                if(_ccfm2_a0 != value)
                {
                    _ccfm2_a0 = value;
                    OnPropertyChanged("CCFM2_A0");
                }
            }

        }
        public double CCFM2_A1
        {
            get => _ccfm2_a1;
            set
            {
                if (_ccfm2_a1 != value)
                {
                    _ccfm2_a1 = value;
                    OnPropertyChanged("CCFM2_A1");
                }
            }
        }
        public double CCFM2_A2
        {
            get => _ccfm2_a2;
            set
            {
                if (_ccfm2_a2 != value)
                {
                    _ccfm2_a2 = value;
                    OnPropertyChanged("CCFM2_A2");
                }
            }
        }

        public double CCFM2_A3
        {
            get => _ccfm2_a3;
            set
            {
                if (_ccfm2_a3 != value)
                {
                    _ccfm2_a3 = value;
                    OnPropertyChanged("CCFM2_A3");
                }
            }
        }

        public double CCFM2_A4
        {
            get => _ccfm2_a4;
            set
            {
                if(_ccfm2_a4 != value)
                {
                    _ccfm2_a4 = value;
                    OnPropertyChanged("CCFM2_A4");
                }
            }
        }

        public double CCFM2_A5
        {
            get => _ccfm2_a5;
            set
            {
                if (_ccfm2_a5 != value)
                {
                    _ccfm2_a5 = value;
                    OnPropertyChanged("CCFM2_A5");
                }
            }
        }

        public double CCFM2_A6
        {
            get => _ccfm2_a6;
            set
            {
                if (_ccfm2_a6 != value)
                {
                    _ccfm2_a6 = value;
                    OnPropertyChanged("CCFM2_A6");
                }
            }
        }

        public bool IsConstantsAccepted
        {
            get => _isConstantsAccepted;

            set
            {
                if(_isConstantsAccepted != value)
                {
                    _isConstantsAccepted = value;
                    OnPropertyChanged("IsConstantsAccepted");
                }
            }
        }

        /// <summary>
        /// Empties the existing collections rather than replacing them, so bound views keep their
        /// collection references. Each reset goes through its setter, so a change notification
        /// fires for every value that was not already at its default.
        /// </summary>
        public void Clear()
        {
            CharacterizationData.Clear();
            VerificationData.Clear();
            MaxAirflow = 2400;
            AlgorithmVersion = AlgorithmVersionEnum.CCFM1;
            CCFM1_A1 = 0;
            CCFM1_A2 = 0;
            CCFM1_A3 = 0;
            CCFM1_A4 = 0;
            CCFM2_A0 = 0;
            CCFM2_A1 = 0;
            CCFM2_A2 = 0;
            CCFM2_A3 = 0;
            CCFM2_A4 = 0;
            CCFM2_A5 = 0;
            CCFM2_A6 = 0;
            IsConstantsAccepted = false;


        }

        public AirflowDataRepository()
        {
            
        }

        /// <summary>
        /// When there are no subscribers, the null-conditional call does nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void UpdateCCFM2Constants()
        {
            // Maps the airflow range onto 16 bits: with MaxAirflow at 2400, scale is 65535 / 2400
            // = 27.30625. A MaxAirflow of 0 gives positive infinity rather than an exception,
            // because the division is done in double.
            double scale = 65535d / MaxAirflow;

            // Each stored value is cast to ushort, which drops any fraction, then passed through
            // Half.ToHalf, turned into a float and multiplied by 2^15 = 32768 before it is
            // unscaled.
            double[] scaledA = new double[7] { (float)Half.ToHalf((ushort)CCFM2_A0) * ( Math.Pow(2,15)),
                                              (float)Half.ToHalf((ushort)CCFM2_A1) * ( Math.Pow(2,15)),
                                              (float)Half.ToHalf((ushort)CCFM2_A2) * ( Math.Pow(2,15)),
                                              (float)Half.ToHalf((ushort)CCFM2_A3) * ( Math.Pow(2,15)),
                                              (float)Half.ToHalf((ushort)CCFM2_A4) * ( Math.Pow(2,15)),
                                              (float)Half.ToHalf((ushort)CCFM2_A5) * ( Math.Pow(2,15)),
                                              (float)Half.ToHalf((ushort)CCFM2_A6) * ( Math.Pow(2,15)) };

            double[] unscaledA = ConstantStorage.FromStorage(scaledA, scale);

            // Results go to CCFM2, not back into the CCFM2_A properties, so those properties keep
            // their stored values and a rerun after a MaxAirflow change starts again from the
            // stored form.
            CCFM2.A0 = unscaledA[0];
            CCFM2.A1 = unscaledA[1];
            CCFM2.A2 = unscaledA[2];
            CCFM2.A3 = unscaledA[3];
            CCFM2.A4 = unscaledA[4];
            CCFM2.A5 = unscaledA[5];
            CCFM2.A6 = unscaledA[6];



        }

        public void UpdateTorqueEstimatesCCFM2()
        {
            // A fixed exponent on airflow; the exponent on speed is the fitted A6 instead.
            double high_exponent = 1.95;

            foreach (Point point in CharacterizationData)
            {
                // A0 is the constant term, A1 and A4 act on airflow, A2 and A3 act on speed, and
                // A5 acts on their product. Unlike CCFM1, no speed or airflow scaling is applied
                // here.
                double torqueEstimate = (CCFM2.A0
                                          + (CCFM2.A1 * point.MeasuredAirflow)
                                          + (CCFM2.A2 * point.Speed)
                                          + (CCFM2.A3 * Math.Pow(point.Speed, CCFM2.A6))
                                          + (CCFM2.A4 * Math.Pow(point.MeasuredAirflow, high_exponent))
                                          + (CCFM2.A5 * point.MeasuredAirflow * point.Speed));

                // Caps the estimate at 100 from above only; negative estimates pass through
                // unchanged.
                if (torqueEstimate > 100)
                    torqueEstimate = 100;

                point.TorqueEstimated = torqueEstimate;
                // The error is relative to measured torque: a Torque of 50 and an estimate of 45
                // give |50 - 45| * 100 / 50 = 10. A torque of zero gives 0 instead of dividing by
                // zero. VerificationData points are never updated here.
                if (point.Torque != 0.0f)
                {
                    point.ErrorPerc = Math.Abs(point.Torque - point.TorqueEstimated) * 100 / point.Torque;
                }
                else
                {
                    point.ErrorPerc = 0d;
                }
            }
        }

        /// <summary>
        /// Copies the CCFM1 coefficients to CCFM as entered, with no conversion; run it before
        /// UpdateTorqueEstimatesCCFM1, which reads CCFM.
        /// </summary>
        public void UpdateCCFM1Constants()
        {
            CCFM.A1 = CCFM1_A1;
            CCFM.A2 = CCFM1_A2;
            CCFM.A3 = CCFM1_A3;
            CCFM.A4 = CCFM1_A4;
        }

        public void UpdateTorqueEstimatesCCFM1()
        {
            foreach (Point point in CharacterizationData)
            {
                // Speed and airflow are scaled before use, with airflow scaled relative to
                // MaxAirflow, so changing MaxAirflow changes every estimate.
                double scaledSpeed = Scaling.Speed(point.Speed);
                double scaledAirflow = Scaling.Airflow(point.MeasuredAirflow, MaxAirflow);

                // Dividing by 655.35 maps 65535 to 100, the same ceiling the cap below enforces.
                // A4 is the exponent on speed and A1 the exponent on airflow.
                double torqueEstimate = ((CCFM.A2 * scaledSpeed)
                                   + (CCFM.A3 * Math.Pow(scaledSpeed, CCFM.A4) *
                                     (Math.Pow(scaledAirflow, (CCFM.A1))))) / 655.35;

                if (torqueEstimate > 100)
                    torqueEstimate = 100;

                point.TorqueEstimated = torqueEstimate;
                // Same error rule as CCFM2: the absolute difference as a percentage of measured
                // torque, or 0 when torque is 0.
                if (point.Torque != 0.0f)
                {
                    point.ErrorPerc = Math.Abs(point.Torque - point.TorqueEstimated) * 100 / point.Torque;
                }
                else
                {
                    point.ErrorPerc = 0d;
                }

            }
        }

    }
}
