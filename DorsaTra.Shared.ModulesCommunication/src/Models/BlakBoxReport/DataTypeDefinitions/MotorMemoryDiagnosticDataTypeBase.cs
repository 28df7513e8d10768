/*
 * Common store for typed diagnostic values: the flags describe the kind, and Value holds the
 * elements as objects. SetData copies any typed array into a new object array, boxing each
 * element, so double[] {1.5, 2} becomes object[] {1.5, 2.0}. The indexer then reads from that
 * array.
 */
using System;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions
{
    public abstract class MotorMemoryDiagnosticDataTypeBase : IMotorMemoryDiagnosticDataType
    {
        public bool IsNumeric { get; protected set; }

        public bool IsSigned { get; protected set; }

        public bool IsReal { get; protected set; }

        public bool IsText { get; protected set; }

        public object[] Value { get; set; }



        protected void SetData(Array value)
        {
            Value = new object[value.Length];
            Array.Copy(value, Value, value.Length);
        }



        public object this[int index]
        {
            get { return Value[index]; }
        }
    }
}
