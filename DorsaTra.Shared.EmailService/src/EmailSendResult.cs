/*
 * Outcome of handing an e-mail to the desktop mail program. Callers test both Failed and Failure;
 * they name the same outcome.
 */
namespace DorsaTra.Shared.EmailService
{
    public enum EmailSendResult
    {
        Success,
        Failure,
        EmailApplicationNotFound,
        Failed = Failure
    }
}
