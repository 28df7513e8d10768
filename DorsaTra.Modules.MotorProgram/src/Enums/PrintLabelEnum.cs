/*
 * Which label of a program the factory programmer prints (the Printing.PrintLabelType setting):
 * 0 the factory label, otherwise the distributor label.
 */
namespace DorsaTra.Modules.MotorProgram.Enums
{
    public enum PrintLabelEnum
    {
        Factory = 0,
        Distributor = 1,
    }
}
