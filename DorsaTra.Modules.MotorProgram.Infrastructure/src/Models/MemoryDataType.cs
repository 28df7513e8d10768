/*
 * Data types a memory map entry can report as ParameterType; each Description gives a readable
 * name, so LongWord reads "Long Word".
 */
using System;
using System.ComponentModel;
using System.Text;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    public enum MemoryDataType
    {
        [Description("Byte")]
        Byte = 0,
        [Description("Word")]
        Word = 1,
        [Description("Long Word")]
        LongWord = 2,
        [Description("Ascii")]
        Ascii = 3,
        [Description("Bit")]
        Bit = 4,
        [Description("Binary")]
        Binary = 5,
        [Description("Raw")]
        Raw = 6,
        [Description("Reserved")]
        Reserved = 7,
        Short = Word,
        Long = LongWord,
        // Names the lab editor uses.
        BYTE = Byte,
        WORD = Word,
        LONG_WORD = LongWord,
        DWord = LongWord,
        // Names the MPT51 program service uses.
        ASCII = Ascii,
        AsciiString = Ascii,
        // Names the Outdoor460 lab editor uses.
        MemWord = Word,
        MemLongWord = LongWord
    }

}
