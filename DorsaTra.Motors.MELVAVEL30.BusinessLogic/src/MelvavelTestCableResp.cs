/*
 * Bits of the serial box's cable/opto test response byte that MELVAVEL30AdvancedDiagnostics checks.
 * Pass is the bit the box sets when the motor answered the test pulse (the same 0x40 mask the
 * product-agnostic cable test of CommManager uses).
 */
namespace DorsaTra.Motors.MELVAVEL30.BusinessLogic
{
    internal static class MelvavelTestCableResp
    {
        public const byte Pass = 0x40;
    }
}
