/*
 * One row of a memory map definition. It gives the parameter name, size and defaults, the offset
 * in both decimal and hex text, customer, lab and override settings, and limits: internal ones as
 * long integers and external ones as decimals.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models.MotorMemory
{
    public interface IMemoryMapDefinitionEntry
    {
        int Id { get; set; }
        string Parameter { get; set; }
        string Parameter_Size { get; set; }
        string Parameter_Default { get; set; }
        string Parameter_Default_Hex { get; set; }
        short Offset_Dec { get; set; }
        string Offset_Hex { get; set; }
        string GUI_Customer { get; set; }
        bool Override { get; set; }
        string Parameter_Description { get; set; }
        string GUI_Lab { get; set; }
        long Internal_Min_Value { get; set; }
        long Internal_Max_Value { get; set; }
        decimal External_Min_Value { get; set; }
        decimal External_Max_Value { get; set; }
        MemoryDataType ParameterType { get; }
    }
}
