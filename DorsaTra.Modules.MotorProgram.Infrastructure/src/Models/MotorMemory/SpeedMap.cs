/*
 * The three speed points (speed and acceleration delay, one word each) that secondary memory holds
 * 32 bytes apart from a first entry, as the MPT51 service's NFC verifications address eeSpd0,
 * eeSpd0 + 32 and eeSpd0 + 64. SecondaryUserMemory.SpeedMap reads them from eeSpd0, SeeMap from
 * the older copy that MotorSpecificActionsAfterWrite (MPT51MotorProgramService) moves into it on old motors.
 * The entry names are not confirmed by a memory-map definition (none is in the repository).
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public class SpeedMap
    {
        public enum MapIndex
        {
            Speed = 0,
            AccelDelay = 1,
        }

        private const int PointCount = 3;
        private const int PointStride = 32;

        private readonly SecondaryUserMemory _memory;
        private readonly string _firstParameter;

        public SpeedMap(SecondaryUserMemory memory, string firstParameter)
        {
            _memory = memory;
            _firstParameter = firstParameter;
        }

        public SpeedPoint this[int point] => new SpeedPoint(this, point);

        /// <summary>
        /// True when the first point holds a speed (neither 0 nor an erased 0xFFFF).
        /// </summary>
        public bool HasSpeedSet()
        {
            var speed = this[0][MapIndex.Speed];
            return speed != 0 && speed != 0xFFFF;
        }

        private short Address(int point, MapIndex index) =>
            (short)(_memory.EEMap.OffsetOfParameter(_firstParameter) + point * PointStride + (int)index * 2);

        public class SpeedPoint
        {
            private readonly SpeedMap _map;
            private readonly int _point;

            internal SpeedPoint(SpeedMap map, int point)
            {
                if (point < 0 || point >= PointCount) throw new System.ArgumentOutOfRangeException(nameof(point));
                _map = map;
                _point = point;
            }

            public ushort this[MapIndex index]
            {
                get => (ushort)_map._memory.WordValueAt(_map.Address(_point, index));
                set => _map._memory.WordValueAt(_map.Address(_point, index), value);
            }
        }
    }
}
