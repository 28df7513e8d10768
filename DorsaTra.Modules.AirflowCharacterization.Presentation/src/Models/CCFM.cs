/*
 * Fits the torque model T ≈ A2·s + A3·s^A4·q^A1 to the enabled test points, where s, q and T are
 * the Scaling.Speed, Scaling.Airflow and Scaling.Torque values. For each trial A2, it first fits
 * the exponents A1 and A4 by weighted least squares on logarithms and clamps them. It then fits
 * the linear A2 and A3 with those exponents held fixed, clamps them, and scores the set by R².
 * Whenever a clamp pins a value to a bound, its partner is refitted with that value held fixed.
 * The best-scoring set goes into the static A1–A4, which change only when at least one trial
 * succeeds.
 */
namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DorsaTra.Common;
    using MathNet.Numerics;
    using MathNet.Numerics.LinearAlgebra;
    using MathNet.Numerics.LinearRegression;
    public class CCFM
    {
        /// <summary>
        /// Exponent on scaled airflow. Every set that can be chosen has it within [1, 2]. A1–A4 are
        /// static, so all callers share them.
        /// </summary>
        public static double A1 { get; set; }

        /// <summary>
        /// Linear speed coefficient. A chosen set always has it within [0, 1].
        /// </summary>
        public static double A2 { get; set; }

        /// <summary>
        /// Coefficient of the power term. A chosen set always has it within [2.34e-10, 0.001].
        /// </summary>
        public static double A3 { get; set; }

        /// <summary>
        /// Exponent on scaled speed. A chosen set always has it within [0, 2].
        /// </summary>
        public static double A4 { get; set; }

        /// <summary>
        /// Returns false, with rSquared set to 0, when no trial yields a scored set; A1–A4 then
        /// keep their previous values.
        /// </summary>
        public static bool CalculateConstants(Common.Point[] data, double maxAirflow, out double rSquared)
        {
            return CalculateConstants_Weighted(data, maxAirflow, out rSquared);
        }

        private static bool CalculateConstants_Weighted(Common.Point[] data, double maxAirflow, out double rSquared)
        {
            List<double> successRSquared = new List<double>();
            List<double[]> successParams = new List<double[]>();
            // These locals live outside the loop, so a boundary refit reads the value clamped
            // earlier in the same trial. Each successful full fit overwrites all four before they
            // are used.
            double _A1 = 0.0;
            double _A2 = 0.0;
            double _A3 = 0.0;
            double _A4 = 0.0;

            // Trial A2 values step by 0.01 from 0 toward 1. The trial value only shapes the
            // exponent fit; A2 itself is refitted by Calculate_A2_A3 below.
            for (double assA2 = 0.00; assA2 <= 1.0; assA2 = assA2 + 0.01)
            {
                if (Calculate_A1_A4(data, maxAirflow, assA2, ref _A1, ref _A4, false, false))
                {
                    if (_A1 < 1.0)
                    {
                        _A1 = 1.0;
                    }

                    if (_A1 > 2.0)
                    {
                        _A1 = 2.0;
                    }

                    // Equality here means a clamp just fired or the fit landed exactly on a bound.
                    // A1 is then held and only A4 is refitted. If that refit fails, both become
                    // NaN; NaN fails every comparison, so it passes the range checks untouched and
                    // the NaN test below drops the trial.
                    if (_A1 == 1.0 || _A1 == 2.0)
                    {
                        // assume a1
                        Calculate_A1_A4(data, maxAirflow, assA2, ref _A1, ref _A4, true, false);
                    }

                    if (_A4 < 0.0)
                    {
                        _A4 = 0.0;
                    }

                    if (_A4 > 2.0)
                    {
                        _A4 = 2.0;
                    }

                    // With A4 pinned at a bound, A1 is refitted against it and clamped again, so
                    // A1 stays within [1, 2] whichever branch ran.
                    if (_A4 == 0.0 || _A4 == 2.0)
                    {
                        // assume a4
                        Calculate_A1_A4(data, maxAirflow, assA2, ref _A1, ref _A4, false, true);

                        // make sure we have valid values
                        if (_A1 < 1.0)
                        {
                            _A1 = 1.0;
                        }
                        if (_A1 > 2.0)
                        {
                            _A1 = 2.0;
                        }
                    }

                    // Trials whose exponents went NaN are skipped. Calculate_A2_A3 then fits A2
                    // and A3 with the exponents fixed, and a false return also skips the trial.
                    if (!double.IsNaN(_A1) && !double.IsNaN(_A4) && Calculate_A2_A3(data, maxAirflow, _A1, _A4, ref _A2, ref _A3, false, false))
                    {

                        if (_A2 < 0.0)
                        {
                            _A2 = 0.0;
                        }

                        if (_A2 > 1.0)
                        {
                            _A2 = 1.0;
                        }

                        // An A2 pinned at 0 or 1 is held while A3 alone is refitted; that A3 is
                        // clamped just below.
                        if (_A2 == 0.0 || _A2 == 1.0)
                        {
                            Calculate_A2_A3(data, maxAirflow, _A1, _A4, ref _A2, ref _A3, true, false);
                        }

                        if (_A3 < 2.34e-10)
                        {
                            _A3 = 2.34e-10;
                        }

                        if (_A3 > 0.001)
                        {
                            _A3 = 0.001;
                        }

                        // An A3 pinned at a bound is held while A2 is refitted, and A2 is clamped
                        // again. This keeps A2 within [0, 1] in every kept set.
                        if (_A3 == 2.34e-10 || _A3 == 0.001)
                        {
                            Calculate_A2_A3(data, maxAirflow, _A1, _A4, ref _A2, ref _A3, false, true);
                            if (_A2 < 0.0)
                            {
                                _A2 = 0.0;
                            }

                            if (_A2 > 1.0)
                            {
                                _A2 = 1.0;
                            }
                        }

                        if (!double.IsNaN(_A2) && !double.IsNaN(_A3))
                        {
                            // Only enabled points enter the score, but every point, enabled or
                            // not, has TorqueEstimated and ErrorPerc overwritten here. After the
                            // loop they reflect the last trial that got this far, which need not
                            // be the set finally chosen.
                            List<double> torquesMeasured = new List<double>();
                            List<double> torquesEstimated = new List<double>();
                            foreach (Common.Point datum in data)
                            {
                                double speedScaled = Scaling.Speed(datum.Speed);
                                double airflowScaled = Scaling.Airflow(datum.MeasuredAirflow, maxAirflow);
                                double torqueScaled = Scaling.Torque(datum.Torque);
                                // Example: s = 0.5, q = 0.8, A1 = 2, A2 = 0.1, A3 = 0.001, A4 = 1
                                // gives 0.05 + 0.001·0.5·0.64 = 0.05032.
                                double torqueEstScaled = _A2 * speedScaled + _A3 * Math.Pow(speedScaled, _A4) * Math.Pow(airflowScaled, _A1);
                                // The scaled estimate is multiplied by 100/65535 before being
                                // stored on the point and scored.
                                double torqueEstFinal = torqueEstScaled * 100.0 / 65535.0;
                                if (datum.Enabled)
                                {
                                    torquesMeasured.Add(torqueScaled);
                                    torquesEstimated.Add(torqueEstFinal);
                                }
                                datum.TorqueEstimated = torqueEstFinal;
                                // The percentage error is taken against the raw Torque. A Torque
                                // of 0 gives an infinite or NaN result.
                                datum.ErrorPerc = (Math.Abs(datum.Torque - datum.TorqueEstimated) * 100.0) / datum.Torque;
                            }

                            // If RSquared throws, the trial is dropped. Only scored trials are
                            // added, so successRSquared and successParams stay index-aligned.
                            try
                            {
                                rSquared = GoodnessOfFit.RSquared(torquesMeasured, torquesEstimated);
                                successRSquared.Add(rSquared);
                                successParams.Add(new double[] { _A1, _A2, _A3, _A4 });
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }

            if (successRSquared.Count > 0)
            {
                // Ties go to the earliest trial, because IndexOf returns the first match of the
                // maximum.
                rSquared = successRSquared.Max(x => x);
                int indexOfResult = successRSquared.IndexOf(rSquared);
                A1 = successParams[indexOfResult][0];
                A2 = successParams[indexOfResult][1];
                A3 = successParams[indexOfResult][2];
                A4 = successParams[indexOfResult][3];
                return true;
            }
            else
            {
                rSquared = 0.0;
                return false;
            }
        }

        /// <summary>
        /// Taking logs turns T − a2·s = A3·s^A4·q^A1 into ln(T − a2·s) = ln A3 + A1·ln q + A4·ln s.
        /// This is fitted with an intercept, so index 0 holds ln A3 and is discarded. The assumeA1
        /// and assumeA4 flags hold one exponent at its current ref value and fit only the other.
        /// </summary>
        private static bool Calculate_A1_A4(Common.Point[] data, double maxAirflow, double a2_assumed, ref double _A1, ref double _A4, bool assumeA1, bool assumeA4)
        {
            List<double[]> inputs = new List<double[]>();
            List<double> outputs = new List<double>();
            List<double> weights = new List<double>();
            foreach (Common.Point datum in data)
            {
                if (datum.Enabled)
                {
                    double airflowScaled = Scaling.Airflow(datum.MeasuredAirflow, maxAirflow);
                    double speedScaled = Scaling.Speed(datum.Speed);
                    double torqueScaled = Scaling.Torque(datum.Torque);
                    if (assumeA1)
                    {
                        inputs.Add(new double[] { Math.Log(speedScaled) });
                        // The held term is divided out of the output before the whole output is
                        // logged by Generate.Map below.
                        outputs.Add((torqueScaled - a2_assumed * speedScaled) / Math.Pow(airflowScaled, _A1));
                    }
                    else if (assumeA4)
                    {
                        inputs.Add(new double[] { Math.Log(airflowScaled) });
                        outputs.Add((torqueScaled - a2_assumed * speedScaled) / Math.Pow(speedScaled, _A4));
                    }
                    else
                    {
                        inputs.Add(new double[] { Math.Log(airflowScaled), Math.Log(speedScaled) });
                        outputs.Add(torqueScaled - a2_assumed * speedScaled);
                    }

                    // Weights are 0.2 for "Low" and 5.0 for "High"; any other string, including
                    // null, gives 1.0.
                    switch (datum.Weight)
                    {
                        case "Low":
                            weights.Add(0.2);
                            break;
                        case "High":
                            weights.Add(5.0);
                            break;
                        default:
                            weights.Add(1.0);
                            break;
                    }
                }
            }

            // Outputs at or below zero produce NaN or −∞ logs. A throw from the regression sets
            // both exponents to NaN and returns false.
            double[] outputs_NLog = Generate.Map(outputs.ToArray(), Math.Log);

            try
            {
                // With an intercept, index 0 is the intercept and the slopes follow in input
                // order. In the single-input branches, index 1 is the one free exponent.
                double[] parametersFit = WeightedRegression.Weighted(inputs.ToArray(), outputs_NLog, weights.ToArray(), true);
                if (assumeA1)
                {
                    _A4 = parametersFit[1];
                }
                else if (assumeA4)
                {
                    _A1 = parametersFit[1];
                }
                else
                {
                    _A1 = parametersFit[1];
                    _A4 = parametersFit[2];
                }
            }
            catch
            {
                _A1 = double.NaN;
                _A4 = double.NaN;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fits T = A2·s + A3·q^A1·s^A4 by weighted linear least squares without an intercept, so
        /// index 0 matches the first input column. The flags hold A2 or A3 at its ref value, remove
        /// that term from the output, and fit the other alone. On a throw, both become NaN and
        /// false is returned.
        /// </summary>
        private static bool Calculate_A2_A3(Common.Point[] data, double maxAirflow, double _A1, double _A4, ref double _A2, ref double _A3, bool assumeA2, bool assumeA3)
        {
            List<double[]> inputs = new List<double[]>();
            List<double> outputs = new List<double>();
            List<double> weights = new List<double>();
            foreach (Common.Point datum in data)
            {
                if (datum.Enabled)
                {
                    double airflowScaled = Scaling.Airflow(datum.MeasuredAirflow, maxAirflow);
                    double speedScaled = Scaling.Speed(datum.Speed);
                    double torqueScaled = Scaling.Torque(datum.Torque);
                    if (assumeA2)
                    {
                        inputs.Add(new double[] { Math.Pow(airflowScaled, _A1) * Math.Pow(speedScaled, _A4) });
                        outputs.Add(torqueScaled - _A2 * speedScaled);
                    }
                    else if (assumeA3)
                    {
                        inputs.Add(new double[] { speedScaled });
                        outputs.Add(torqueScaled - _A3 * Math.Pow(airflowScaled, _A1) * Math.Pow(speedScaled, _A4));
                    }
                    else
                    {
                        inputs.Add(new double[] { speedScaled, Math.Pow(airflowScaled, _A1) * Math.Pow(speedScaled, _A4) });
                        outputs.Add(torqueScaled);
                    }

                    switch (datum.Weight)
                    {
                        case "Low":
                            weights.Add(0.2);
                            break;
                        case "High":
                            weights.Add(5.0);
                            break;
                        default:
                            weights.Add(1.0);
                            break;
                    }
                }
            }
            try
            {
                double[] parametersFit = WeightedRegression.Weighted(inputs.ToArray(), outputs.ToArray(), weights.ToArray(), false);
                if (assumeA2)
                {
                    _A3 = parametersFit[0];
                }
                else if (assumeA3)
                {
                    _A2 = parametersFit[0];
                }
                else
                {
                    _A2 = parametersFit[0];
                    _A3 = parametersFit[1];
                }
            }
            catch
            {
                _A2 = double.NaN;
                _A3 = double.NaN;
                return false;
            }
            return true;
        }
    }
}
