/*
 * A single-method contract that OutputMotorMemorySerialBox implements to start a background memory
 * export.
 */
namespace DorsaTra.Modules.MiscModules.Presentation.OutputMemory
{
	interface IOutputMotorMemory
	{
		void Output();
	}
}
