/*
 * Selects which port buffers Purge discards: transmit, receive or both.
 */
namespace MELVAVEL.Shared.Communication.Base
{
    /// <summary>
    /// Scope of coverage for port buffer clearing.
    /// </summary>
    public enum PurgeScope
    {
        TxOnly,
        RxOnly,
        TxRx,
        // Other names callers use for the same scopes.
        RX = RxOnly,
        ReadWrite = TxRx,
        AllBuffers = TxRx
    }
}
