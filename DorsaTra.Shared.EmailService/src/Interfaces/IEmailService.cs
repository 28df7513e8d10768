/*
 * Prepares an e-mail (body, subject, attached files and, where given, recipients) and hands it to
 * the user's mail program, which is where it is reviewed and sent.
 */
using System.Collections.Generic;

namespace DorsaTra.Shared.EmailService.Interfaces
{
    public interface IEmailService
    {
        EmailSendResult SendingEmail(string body, string subject, List<string> attachments);

        EmailSendResult SendingEmail(string body, string subject, List<string> attachments, List<string> recipients);
    }
}
