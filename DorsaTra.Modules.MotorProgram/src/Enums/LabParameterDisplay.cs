/*
 * Lab parameter display choices; each Description attribute gives the option's readable label.
 */
using System.ComponentModel;

namespace DorsaTra.Modules.MotorProgram.Enums
{
	public enum LabParameterDisplay
	{
		[Description("Everything")]
		Everything = 0,
		[Description("Overrides Only")]
		OverridesOnly = 1,
	}
}
