/*
 * Enums for memory sections, write failure stages and data memory blocks; Description attributes
 * give each memory section its display text.
 */
namespace DorsaTra.Shared.Communication.SerialBox
{
	using System.ComponentModel;

	public enum MemorySectionNumber
	{
		[Description( "Main Program" )]
		MainProgram = -2,
		[Description( "Data Block" )]
		DataBlockA = -1,
		/// <summary>
		/// Values after DataBlockA continue implicitly, so MotorSettings is 0 and ExtendedSettings
		/// is 3.
		/// </summary>
		[Description( "Motor Settings" )]
		MotorSettings,
		[Description( "Application Settings" )]
		ApplicationSettings,
		[Description( "Production Settings" )]
		ProductionSettings,
		[Description( "Extended Settings" )]
		ExtendedSettings,
	}	

	public enum WriteUserMemoryErrorCode
	{
		Unknown,
		EraseDataFlashMemory,
		WriteUserMemory,
		EnterDataFlashMode
	}

	public enum DataMemoryBlock
	{
		BootLoaderBlock,
		EEDataBlock
	}
}
