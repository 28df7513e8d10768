/*
 * Event data holding a memory offset, a new value, that value's data-type name, and a Cancel flag
 * a handler can set.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args
{
    public class UserMemoryUpdatingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public short Offset { get; set; }
        public object NewValue { get; set; }
        public string DataType { get; set; }
    }
}
