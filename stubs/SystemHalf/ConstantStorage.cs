/*
 * The project's own helper for storing airflow/demand constants as half-precision words (namespace System,
 * beside Half, as its callers name it: 068 UserMemoryEon, 105 AFSessionFileManager). Not part of the SystemHalf
 * package. Only the member the callers use: RoundToNearestHalf gives the half nearest to a double.
 */
namespace System
{
    public static class ConstantStorage
    {
        public static Half RoundToNearestHalf(double value)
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
    }
}
