/*
 * A program configuration whose user memory is a chosen UserMemory subtype, serialized under the
 * motorProgram element. The parameterless constructor creates that memory, so both new and
 * deserialized configurations start with one.
 */
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    /// <summary>
    /// Defines Motor Program Configuration Model with MotorDataModel, serializes and deserializes to/from .SR File format
    /// </summary>
    [System.Serializable]
    [XmlRoot(Constants.SR_MOTOR_ROOT_ELEMENT)]
    public class ProgramConfigurationModelGeneric<TUserMemory> : ProgramConfigurationModelBase
        where TUserMemory : UserMemory
    {
        public ProgramConfigurationModelGeneric()
        {
            // The type constraint has no new(), so a TUserMemory without a public parameterless
            // constructor fails here at run time with MissingMethodException rather than at
            // compile time.
            UserMemory = System.Activator.CreateInstance<TUserMemory>();
        }
    }
}
