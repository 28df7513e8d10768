/*
 * Fits a torque model directly on the raw MeasuredAirflow q, Speed s and Torque: T ≈ a0 + a1·q +
 * a2·s + a4·s^a6 + a3·q^1.95 + a5·q·s. For each trial exponent a6 from 0 toward 2, it runs a
 * weighted linear fit and then refines a4 and a6 from a log fit of what remains. It caps estimates
 * at 100 and scores each set by R². Candidates are then tried from best R² down: each one goes
 * through ConstantStorage.ToStorage and back. The first whose stored values stay within a
 * magnitude bound is kept, filling the static K0–K6 and the round-tripped A0–A6.
 */
namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DorsaTra.Common;
    using MathNet.Numerics;
    using MathNet.Numerics.LinearRegression;

    public static class CCFM2
    {
        private const double Kt = 65535.00 / 100.00;

        private const double Ks = 22.0;

        /// <summary>
        /// A0–A6 follow the stored order a0, a1, a2, a4, a3, a5, a6. So A3 is the coefficient of
        /// s^A6, A4 is the coefficient of q^1.95, and A6 is the speed exponent.
        /// </summary>
        public static double A0 { get; set; }

        public static double A1 { get; set; }

        public static double A2 { get; set; }

        public static double A3 { get; set; }

        public static double A4 { get; set; }

        public static double A5 { get; set; }

        public static double A6 { get; set; }

        /// <summary>
        /// K0–K6 hold the ToStorage output in the same order. Both groups are written for every
        /// candidate that converts without throwing, including candidates the magnitude check then
        /// rejects.
        /// </summary>
        public static double K0 { get; set; }

        public static double K1 { get; set; }

        public static double K2 { get; set; }

        public static double K3 { get; set; }

        public static double K4 { get; set; }

        public static double K5 { get; set; }

        public static double K6 { get; set; }

        /// <summary>
        /// The airflow exponent is fixed and never searched, unlike the speed exponent.
        /// </summary>
        public const double AirflowExponent = 1.95;

        public static bool CalculateConstants(Common.Point[] data, double maxAirflow, out double rSquared)
        {
            return CalculateConstants_Weighted(data, maxAirflow, out rSquared);
        }

        private static bool CalculateConstants_Weighted(Common.Point[] data, double maxAirflow, out double rSquared)
        {
            // A zero maxAirflow would make the storage ratio below infinite, so it is rejected
            // here. maxAirflow plays no other part in the fit.
            if (maxAirflow == 0.0)
            {
                throw new ArgumentOutOfRangeException("maxAirflow");
            }

            double ratio = 65535.0 / maxAirflow;
            List<double> successRSquared = new List<double>();
            List<double[]> successParams = new List<double[]>();

            // Trial exponents step by 0.01 from 0 toward 2. Each trial rebuilds its own inputs, so
            // trials share only the result lists.
            for (double assA4 = 0.0; assA4 <= 2.0; assA4 = assA4 + 0.01)
            {
                List<double[]> inputs = new List<double[]>();
                List<double> outputs = new List<double>();
                List<double> weights = new List<double>();
                foreach (Common.Point datum in data)
                {
                    if (datum.Enabled)
                    {
                        // Columns are q, s, s^trial, q^1.95 and q·s. With the intercept, the fit
                        // returns six values, intercept first. Index 3 is therefore the s^trial
                        // coefficient and index 4 the q^1.95 coefficient, which is why _a4 and _a3
                        // take them crosswise.
                        inputs.Add(new double[] { datum.MeasuredAirflow, datum.Speed, Math.Pow(datum.Speed, assA4), Math.Pow(datum.MeasuredAirflow, AirflowExponent), datum.MeasuredAirflow * datum.Speed });
                        outputs.Add((double)datum.Torque);

                        // Weights are 0.5 for "Low" and 2.0 for "High"; any other string,
                        // including null, gives 1.0.
                        switch (datum.Weight)
                        {
                            case "Low":
                                weights.Add(0.5);
                                break;
                            case "High":
                                weights.Add(2.0);
                                break;
                            default:
                                weights.Add(1.0);
                                break;
                        }
                    }
                }

                double _a0, _a1, _a2, _a3, _a4, _a5, _a6;
                try
                {
                    double[] parametersFit = WeightedRegression.Weighted(inputs.ToArray(), outputs.ToArray(), weights.ToArray(), true);
                    _a0 = parametersFit[0];
                    _a1 = parametersFit[1];
                    _a2 = parametersFit[2];
                    _a3 = parametersFit[4];
                    _a4 = parametersFit[3];
                    _a5 = parametersFit[5];
                    _a6 = assA4;
                }
                catch (Exception)
                {
                    // If the regression throws, the trial is skipped.
                    continue;
                }

                if (!double.IsNaN(_a0) && !double.IsNaN(_a1) && !double.IsNaN(_a2) && !double.IsNaN(_a3) && !double.IsNaN(_a4) && !double.IsNaN(_a5))
                {
                    #region Assume A4 Final Assignment

                    // With the other terms removed, the residual should equal a4·s^a6, so
                    // ln(residual) = ln a4 + a6·ln s. The intercept then gives a4 through Exp and
                    // the slope gives a6.
                    inputs = new List<double[]>();
                    weights = new List<double>();
                    List<double> logOutputs = new List<double>();

                    foreach (Common.Point datum in data)
                    {
                        if (datum.Enabled)
                        {
                            inputs.Add(new double[] { Math.Log(datum.Speed) });
                            // A residual at or below zero gives a NaN or −∞ log for that point.
                            logOutputs.Add(Math.Log(datum.Torque - _a0 - _a1 * datum.MeasuredAirflow - _a2 * datum.Speed - _a3 * Math.Pow(datum.MeasuredAirflow, AirflowExponent) - _a5 * datum.MeasuredAirflow * datum.Speed));

                            switch (datum.Weight)
                            {
                                case "Low":
                                    weights.Add(0.5);
                                    break;
                                case "High":
                                    weights.Add(2.0);
                                    break;
                                default:
                                    weights.Add(1.0);
                                    break;
                            }
                        }
                    }

                    try
                    {
                        double[] parametersFit = WeightedRegression.Weighted(inputs.ToArray(), logOutputs.ToArray(), weights.ToArray(), true);
                        // The refined pair is taken only when both values are numbers and the
                        // exponent is at most 2. Otherwise, or on a throw, the first-stage _a4 and
                        // the trial exponent stay.
                        if (!double.IsNaN(parametersFit[0]) && !double.IsNaN(parametersFit[1]) && parametersFit[1] <= 2.0)
                        {
                            _a4 = Math.Exp(parametersFit[0]);
                            _a6 = parametersFit[1];
                        }
                    }
                    catch
                    {
                        //if we failed, use original value
                    }
                    // A refined exponent below 0 passes the check above and is pinned to 0 here,
                    // while a4 keeps its refined value.
                    if (_a6 > 2.0)
                    {
                        _a6 = 2.0;
                    }
                    else if (_a6 < 0.0)
                    {
                        _a6 = 0.0;
                    }

                    #endregion Assume A4 Final Assignment

                    List<double> torquesMeasured = new List<double>();
                    foreach (Common.Point datum in data)
                    {
                        // Example: a0 = 1, a1 = 0.1, a2 = 0.05, a4 = 0.01, a6 = 1.5, a3 = 0.001,
                        // a5 = 0.0005 at q = 100, s = 400 gives 1 + 10 + 20 + 80 + about 7.94 + 20
                        // ≈ 138.9, which is capped to 100.
                        double estimatedTorque = _a0 + _a1 * datum.MeasuredAirflow + _a2 * datum.Speed + _a4 * Math.Pow(datum.Speed, _a6) + _a3 * Math.Pow(datum.MeasuredAirflow, AirflowExponent) + _a5 * datum.MeasuredAirflow * datum.Speed;

                        if (estimatedTorque > 100)
                        {
                            estimatedTorque = 100;
                        }

                        if (datum.Enabled)
                        {
                            // This list collects the enabled points' estimates. It lines up
                            // one-to-one with outputs, the measured torques of the same points in
                            // the same order.
                            torquesMeasured.Add(estimatedTorque);
                        }
                        datum.TorqueEstimated = estimatedTorque;
                        datum.ErrorPerc = (Math.Abs(datum.Torque - datum.TorqueEstimated) * 100.0) / datum.Torque;
                    }

                    try
                    {
                        rSquared = GoodnessOfFit.RSquared(outputs, torquesMeasured);
                        successRSquared.Add(rSquared);
                        // The stored order puts _a4 before _a3, and A0–A6 and K0–K6 follow this
                        // order.
                        successParams.Add(new double[] { _a0, _a1, _a2, _a4, _a3, _a5, _a6 });
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            bool successful = false;

            // Candidates are tried best-first, and each rejected one is removed from both lists.
            // The loop ends at the first acceptable set or when the lists run empty.
            while (!successful && successRSquared.Count > 0)
            {
                rSquared = successRSquared.Max(x => x);
                int indexOfResult = successRSquared.IndexOf(rSquared);

                double[] results;

                // A throw from either conversion removes this candidate and moves on to the next
                // best.
                try
                {
                    results = ConstantStorage.ToStorage(successParams[indexOfResult].ToArray(), ratio);
                    double[] fromStorageTest = ConstantStorage.FromStorage(results, ratio);
                    K0 = results[0];
                    K1 = results[1];
                    K2 = results[2];
                    K3 = results[3];
                    K4 = results[4];
                    K5 = results[5];
                    K6 = results[6];
                    A0 = fromStorageTest[0];
                    A1 = fromStorageTest[1];
                    A2 = fromStorageTest[2];
                    A3 = fromStorageTest[3];
                    A4 = fromStorageTest[4];
                    A5 = fromStorageTest[5];
                    A6 = fromStorageTest[6];
                }
                catch (Exception)
                {
                    //retry with the next R-Squared value
                    successRSquared.RemoveAt(indexOfResult);
                    successParams.RemoveAt(indexOfResult);
                    continue;
                }

                // The bound is Half.MaxValue (65504) times 2^15, about 2.15e9. Any stored constant
                // larger in magnitude rejects the candidate.
                double vMin = (double)Half.MaxValue * Math.Pow(2, 15);
                if (Math.Abs(K0) > vMin || Math.Abs(K1) > vMin || Math.Abs(K2) > vMin || Math.Abs(K3) > vMin || Math.Abs(K4) > vMin || Math.Abs(K5) > vMin || Math.Abs(K6) > vMin)
                {
                    successRSquared.RemoveAt(indexOfResult);
                    successParams.RemoveAt(indexOfResult);
                }
                else
                {
                    foreach (Common.Point datum in data)
                    {
                        double estimatedTorque = A0 + A1 * datum.MeasuredAirflow + A2 * datum.Speed + A3 * Math.Pow(datum.Speed, A6) + A4 * Math.Pow(datum.MeasuredAirflow, AirflowExponent) + A5 * datum.MeasuredAirflow * datum.Speed;
                        datum.TorqueEstimated = Math.Min(estimatedTorque, 100.0);
                        datum.ErrorPerc = (Math.Abs(datum.Torque - datum.TorqueEstimated) * 100.0) / datum.Torque;
                    }

                    return true;
                }
            }

            // rSquared is 0 only when every candidate was removed.
            rSquared = 0.0;
            return false;
        }

        /// <summary>
        /// Rounds the value to the representable half-precision grid of its magnitude band before
        /// casting. The step doubles each time |value| doubles, from 1/1024 in [1, 2) up to 32 in
        /// [32768, 65520). Example: 3000.7 lies in [2048, 4096), where the step is 2; 1500.35
        /// rounds to 1500, giving 3000. Math.Round rounds halves to even, so 3001 (1500.5) also
        /// gives 3000. Magnitudes of 65520 or more throw OverflowException.
        /// </summary>
        private static Half ConvertToNearestHalf(double value)
        {
            double absValue = Math.Abs(value);
            if (absValue >= 65520)
            {
                //invalid values to be saving to storage
                throw new OverflowException();
            }
            else if (absValue >= 32768)
            {
                return (Half)(Math.Round(value / 32.0) * 32.0);
            }
            else if (absValue >= 16384)
            {
                return (Half)(Math.Round(value / 16.0) * 16.0);
            }
            else if (absValue >= 8192)
            {
                return (Half)(Math.Round(value / 8.0) * 8.0);
            }
            else if (absValue >= 4096)
            {
                return (Half)(Math.Round(value / 4.0) * 4.0);
            }
            else if (absValue >= 2048)
            {
                return (Half)(Math.Round(value / 2.0) * 2.0);
            }
            else if (absValue >= 1024)
            {
                return (Half)Math.Round(value, 0);
            }
            else if (absValue >= 512)
            {
                return (Half)(Math.Round(value * 2.0) / 2.0);
            }
            else if (absValue >= 256)
            {
                return (Half)(Math.Round(value * 4.0) / 4.0);
            }
            else if (absValue >= 128)
            {
                return (Half)(Math.Round(value * 8.0) / 8.0);
            }
            else if (absValue >= 64)
            {
                return (Half)(Math.Round(value * 16.0) / 16.0);
            }
            else if (absValue >= 32)
            {
                return (Half)(Math.Round(value * 32.0) / 32.0);
            }
            else if (absValue >= 16)
            {
                return (Half)(Math.Round(value * 64.0) / 64.0);
            }
            else if (absValue >= 8)
            {
                return (Half)(Math.Round(value * 128.0) / 128.0);
            }
            else if (absValue >= 4)
            {
                return (Half)(Math.Round(value * 256.0) / 256.0);
            }
            else if (absValue >= 2)
            {
                return (Half)(Math.Round(value * 512.0) / 512.0);
            }
            else if (absValue >= 1)
            {
                return (Half)(Math.Round(value * 1024.0) / 1024.0);
            }
            else if (absValue < Math.Pow(2, -15 + 1))
            {
                return (Half)0;
            }

            return (Half)value;
        }
    }
}
