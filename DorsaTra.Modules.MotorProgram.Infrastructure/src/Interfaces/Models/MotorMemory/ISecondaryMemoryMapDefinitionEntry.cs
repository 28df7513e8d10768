/*
 * One row of a secondary memory map definition. Like the primary entry it has a name, size,
 * defaults and offset, and it adds a formula, customer and lab reset settings, help text, and
 * minimum and maximum values in text form.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models.MotorMemory
{
    public interface ISecondaryMemoryMapDefinitionEntry
    {
        int Id { get; set; }
        string Parameter { get; set; }
        string Parameter_Size { get; set; }
        string Parameter_Default { get; set; }
        string Parameter_Default_Hex { get; set; }
        short Offset_Dec { get; set; }
        string Offset_Hex { get; set; }
        string Parameter_Description { get; set; }
        string Parameter_Formula { get; set; }
        string GUI_Customer { get; set; }
        string Reset_Customer { get; set; }
        string Reset_Lab { get; set; }
        string Parameter_Min { get; set; }
        string Parameter_Max { get; set; }
        string Parameter_Min_Text { get; set; }
        string Parameter_Max_Text { get; set; }
        string Parameter_Help { get; set; }
        bool Override { get; set; }
        /// <summary>
        /// These limits are nullable, so a missing numeric minimum or maximum is null rather than
        /// zero.
        /// </summary>
        Nullable<long> ParameterMinValue { get; }
        Nullable<long> ParameterMaxValue { get; }
        MemoryDataType ParameterType { get; }
    }
}
