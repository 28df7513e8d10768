/*
 * The project's own helper for storing airflow/demand constants as half-precision words (namespace System,
 * beside Half, as its callers name it: UserMemoryEon, AFSessionFileManager). Not part of the SystemHalf
 * package. Only the members the callers use: RoundToNearestHalf gives the half nearest to a double (also called
 * as an extension, ConstantCalcViewModel); ToStorage/FromStorage (CCFM2, AirflowDataRepository) turn
 * the CCFM2 constants between the form fitted on rpm, cfm and torque percent (a0, a1, a2, a4, a3, a5, a6 of
 * T = a0 + a1*q + a2*s + a4*s^a6 + a3*q^1.95 + a5*q*s) and the stored form the motor works in: the same
 * model with torque in counts (percent * 655.35) and airflow (cfm * airflow ratio) and speed (rpm * 22) as Q15
 * fractions of their counts, which keeps the stored constants (half words of K / 2^15) in the half range.
 */
namespace System
{
    public static class ConstantStorage
    {
        public static Half RoundToNearestHalf(this double value)
        {
            // The cast goes double -> float -> half; check the neighbouring half words and keep the closest.
            var half = (Half)value;
            var bits = Half.GetBits(half);
            if ((bits & 0x7C00) == 0x7C00) return half;
            var best = half;
            foreach (var neighbour in new[] { (ushort)(bits + 1), (ushort)(bits - 1) })
            {
                var candidate = Half.ToHalf(neighbour);
                if ((neighbour & 0x7C00) != 0x7C00 && Math.Abs((double)candidate - value) < Math.Abs((double)best - value))
                    best = candidate;
            }
            return best;
        }

        private const double TorqueCounts = 65535.0 / 100.0;
        private const double SpeedCounts = 22.0;
        private const double AirflowExponent = 1.95;
        /// <summary>Full scale of the motor's Q15 inputs: airflow and speed counts enter the model as counts / 2^15.</summary>
        private const double Q15 = 32768.0;

        /// <summary>
        /// constants: a0, a1 (q), a2 (s), a4 (s^a6), a3 (q^1.95), a5 (q*s), a6 on cfm, rpm and torque percent;
        /// airflowRatio: airflow counts per cfm (65535 / max airflow). Gives the same model with torque in counts
        /// and airflow and speed as Q15 fractions of their counts; the exponent a6 is kept as it is.
        /// </summary>
        public static double[] ToStorage(double[] constants, double airflowRatio)
        {
            double a6 = constants[6];
            double q = Q15 / airflowRatio;
            double s = Q15 / SpeedCounts;
            return new double[]
            {
                constants[0] * TorqueCounts,
                constants[1] * TorqueCounts * q,
                constants[2] * TorqueCounts * s,
                constants[3] * TorqueCounts * Math.Pow(s, a6),
                constants[4] * TorqueCounts * Math.Pow(q, AirflowExponent),
                constants[5] * TorqueCounts * q * s,
                a6
            };
        }

        /// <summary>The inverse of ToStorage.</summary>
        public static double[] FromStorage(double[] stored, double airflowRatio)
        {
            double a6 = stored[6];
            double q = Q15 / airflowRatio;
            double s = Q15 / SpeedCounts;
            return new double[]
            {
                stored[0] / TorqueCounts,
                stored[1] / (TorqueCounts * q),
                stored[2] / (TorqueCounts * s),
                stored[3] / (TorqueCounts * Math.Pow(s, a6)),
                stored[4] / (TorqueCounts * Math.Pow(q, AirflowExponent)),
                stored[5] / (TorqueCounts * q * s),
                a6
            };
        }
    }
}
