/*
 * Value type pairing a short offset with a short length, both set by the constructor.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
	public struct SecondaryMemoryBlock
	{
		public short Offset;
		public short Length;

		public SecondaryMemoryBlock(short newOffset, short newLength)
		{
			Offset = newOffset;
			Length = newLength;
		}
	}
}
