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
		// Checksum section numbers 0-3 as the motor program service names them.
		Section0 = MotorSettings,
		Section1 = ApplicationSettings,
		Section2 = ProductionSettings,
		Section3 = ExtendedSettings,
		ProgrammableSection = ApplicationSettings,
		ControlSection1 = ProductionSettings,
		ControlSection2 = ExtendedSettings,
		// The three sections the motor program module has verified before factory programming.
		Factory = MotorSettings,
		User = ApplicationSettings,
		SecondaryUser = ExtendedSettings,
		// The EON+ service names the same three sections by their start address.
		A100 = ApplicationSettings,
		A120 = ProductionSettings,
		A140 = ExtendedSettings,
		// The EonC service names its three: the primary EE, then the two secondary sections.
		EE = ApplicationSettings,
		EESecondary = ProductionSettings,
		EESecondary3 = ExtendedSettings,
		// The EnduraPro service names the X13 checksum sections 0-2 as Endura does with Section0..Section2.
		UserMemory = MotorSettings,
		Eeprom1 = ApplicationSettings,
		Eeprom2 = ProductionSettings,
		// The MPT51 service names checksum sections 0-2 MemorySection0..MemorySection2.
		MemorySection0 = MotorSettings,
		MemorySection1 = ApplicationSettings,
		MemorySection2 = ProductionSettings,
		// The EnduraProII service names the same three AppInfo, UserSpace, UserSpaceSec.
		AppInfo = MotorSettings,
		UserSpace = ApplicationSettings,
		UserSpaceSec = ProductionSettings,
		// The 142R service names the same three.
		User_Memory_Section = MotorSettings,
		Secondary_User_Memory_Section = ApplicationSettings,
		Third_User_Memory_Section = ProductionSettings,
		// The MELVAVEL142RII460 service names its three: RAM, FLASH, EEPROM.
		RAM_49 = MotorSettings,
		FLASH_50 = ApplicationSettings,
		EEPROM_51 = ProductionSettings,
	}	

	public enum WriteUserMemoryErrorCode
	{
		Unknown,
		EraseDataFlashMemory,
		WriteUserMemory,
		EnterDataFlashMode,
		NoError,
		Success,
		WriteFail,
		EraseFail,
		EXPRESS_FLASH_PROTECT_FEATURE,
		EXPRESS_FLASH_LOCK_MODE,
		EXPRESS_FLASH_GENERAL
	}

	public enum DataMemoryBlock
	{
		BootLoaderBlock,
		EEDataBlock,
		B
	}
}
