/*
 * Contract for converting a motor program in a file to another motor type, and for reading its
 * horsepower, voltage, notes and serialized factory label. Every call takes the same full file
 * name and program name pair. Each returns a tuple that pairs a code or bool with the value.
 */
using System.Collections.Generic;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.MotorProgram.Interfaces
{
    public interface ICrossProgrammingConverter
    {
        /// <summary>
        /// Integer type codes that this converter lists as supported.
        /// </summary>
        IList<int> CrossProgrammingTypesSupported { get; }

        (CrossProgrammingConverterCode CrossProgrammingConversionCode, string CrossProgrammingErrorMessage) Convert(string fullFilename, string programName);

        (bool Success, HorsePower horsepower) GetHorsepower(string fullFilename, string programName);

        (bool Success, string Voltage) GetVoltage(string fullFilename, string programName);

        (bool Success, string Notes) GetProgramNotes(string fullFilename, string programName);

        (bool Success, string SerializedFactoryLabel) GetSerializedFactoryLabel(string fullFilename, string programName);
    }
}
