/*
 * Maps a numeric memory type to a new user memory layout object, so callers get the layout for a
 * motor family without naming the concrete classes; each call builds a new instance.
 */
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Common
{
    public static class MemoryMapFactory
    {
        public static DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory GetUserMemory(int memoryType)
        {
            switch (memoryType)
            {
                case 4:
                case 5:
                {
                    return new UserMemoryEnsite();
                }
                case 10:
                {
                    return new UserMemory142R();
                }               
                // Any other value, such as 0 or a negative number, falls back to UserMemoryX13, so
                // no input throws.
                default:
                {
                    return new Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemoryX13();
                }
            }            
        }
    }
}
