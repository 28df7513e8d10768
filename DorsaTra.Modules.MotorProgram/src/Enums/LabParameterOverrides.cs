/*
 * Whether a lab parameter is overridden, and if so, saved or only in memory.
 */
using System.ComponentModel;

namespace DorsaTra.Modules.MotorProgram.Enums
{
	public enum LabParameterOverrides
	{
		[Description("Not Overridden")]
		NotOverridden = 0,

		[Description("Saved Overridden")]
		SavedOverridden = 1,

		[Description("In Memory Overridden")]
		InMemoryOverridden = 2,

		// Names the Outdoor460 lab editor uses: a memory value other than the horsepower
		// default, and one equal to it.
		SlmValue = InMemoryOverridden,
		Static = NotOverridden,
	}
}
