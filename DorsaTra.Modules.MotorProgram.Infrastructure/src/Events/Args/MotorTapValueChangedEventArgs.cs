/*
 * Event data that carries the MotorTapModel whose value changed, for subscribers to read in their
 * handlers.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args
{
    public class MotorTapValueChangedEventArgs : EventArgs
    {
        public MotorTapModel ChangedTap { get; set; }
    }
}
