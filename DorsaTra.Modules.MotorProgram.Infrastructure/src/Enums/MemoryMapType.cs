namespace DorsaTra.Modules.MotorProgram.Infrastructure.Enums
{
    public enum MemoryMapType
    {
        Type5              = 5, // Memory Map v.5 - Unencrypted Motor Program
        Type9              = 9, // Memory Map v.9 - Encrypted Motor Program
    }
}
