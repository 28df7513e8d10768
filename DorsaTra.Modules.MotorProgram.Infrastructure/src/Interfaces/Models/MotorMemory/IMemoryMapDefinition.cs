/*
 * Generic memory map made of a Generated string plus a list of entries of any
 * IMemoryMapDefinitionEntry type.
 */
using System.Collections.Generic;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models.MotorMemory
{
    public interface IMemoryMapDefinition<T> where T : IMemoryMapDefinitionEntry
    {
        string Generated { get; set; }
        List<T> Entries { get; set; }
    }
}
