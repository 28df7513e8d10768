/*
 * Hands an e-mail to the desktop mail program. The message (recipients, subject, body and the
 * attached files) is written as an unsent .eml file in the temp folder, which is then opened with
 * the desktop's default handler: the shell association on Windows, xdg-open elsewhere. The mail
 * program shows it as a draft for the user to review and send; nothing is sent from here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using DorsaTra.Shared.EmailService.Interfaces;

namespace DorsaTra.Shared.EmailService
{
    /// <summary>
    /// All the work goes through the four-argument SendingEmail. WriteMessage first builds and
    /// saves the message, and any exception it raises becomes Failure before anything is opened.
    /// The platform check then hands the saved path to OpenWithShell or OpenWithXdgOpen, and each
    /// turns the errors of starting the process into an EmailSendResult. No state is kept between
    /// calls, so each call leaves its own separately named file in the temp folder.
    /// </summary>
    public class EmailService : IEmailService
    {
        private const string UNIX_OPENER = "xdg-open";
        private const int UNIX_OPENER_TOOL_NOT_FOUND = 3;

        public EmailSendResult SendingEmail(string body, string subject, List<string> attachments)
        {
            // A null recipient list makes WriteMessage leave out the To header, so the draft opens
            // with no addressee.
            return SendingEmail(body, subject, attachments, null);
        }

        public EmailSendResult SendingEmail(string body, string subject, List<string> attachments, List<string> recipients)
        {
            string messageFile;
            try
            {
                // A missing attachment or a temp folder that cannot be written throws here, and
                // the result is Failure with no file opened.
                messageFile = WriteMessage(body, subject, attachments, recipients);
            }
            catch (Exception)
            {
                return EmailSendResult.Failure;
            }

            // Only the Windows NT platform value takes the shell path; every other value goes to
            // the xdg-open search.
            return Environment.OSVersion.Platform == PlatformID.Win32NT
                ? OpenWithShell(messageFile)
                : OpenWithXdgOpen(messageFile);
        }

        private static EmailSendResult OpenWithShell(string messageFile)
        {
            try
            {
                // UseShellExecute is needed so the .eml is opened through its file association and
                // not started as an executable.
                Process.Start(new ProcessStartInfo(messageFile) { UseShellExecute = true });
                return EmailSendResult.Success;
            }
            catch (Win32Exception)
            {
                // No program is associated with .eml files.
                return EmailSendResult.EmailApplicationNotFound;
            }
            catch (Exception)
            {
                return EmailSendResult.Failure;
            }
        }

        private static EmailSendResult OpenWithXdgOpen(string messageFile)
        {
            // PATH folders are tried in order and the first one holding a file named xdg-open
            // wins; an unset or empty PATH yields no folders and so EmailApplicationNotFound.
            var opener = (Environment.GetEnvironmentVariable("PATH") ?? string.Empty)
                .Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries)
                .Select(folder => Path.Combine(folder, UNIX_OPENER))
                .FirstOrDefault(File.Exists);
            if (opener == null)
            {
                return EmailSendResult.EmailApplicationNotFound;
            }

            try
            {
                // The path is quoted so that a temp folder with spaces stays one argument, and the
                // found file is started directly without the shell.
                using (var process = Process.Start(new ProcessStartInfo(opener, "\"" + messageFile + "\"") { UseShellExecute = false }))
                {
                    // xdg-open returns once the mail program is started; one that keeps running
                    // in the foreground counts as handed on.
                    if (!process.WaitForExit(10000) || process.ExitCode == 0)
                    {
                        return EmailSendResult.Success;
                    }

                    // Of the nonzero exit codes, only code 3 means no mail tool was found; any
                    // other code is Failure.
                    return process.ExitCode == UNIX_OPENER_TOOL_NOT_FOUND ? EmailSendResult.EmailApplicationNotFound : EmailSendResult.Failure;
                }
            }
            catch (Exception)
            {
                return EmailSendResult.Failure;
            }
        }

        /// <summary>
        /// Writes a MIME multipart message marked unsent (X-Unsent) and returns its path. A missing
        /// attachment throws.
        /// </summary>
        private static string WriteMessage(string body, string subject, List<string> attachments, List<string> recipients)
        {
            // The GUID makes the boundary unique per message, and its '-' and '_' characters
            // cannot occur in the base64 lines it separates.
            var boundary = "----=_Part_" + Guid.NewGuid().ToString("N");
            var message = new StringBuilder();
            message.Append("X-Unsent: 1\r\n");
            if (recipients != null && recipients.Count > 0)
            {
                message.Append("To: ").Append(string.Join(", ", recipients)).Append("\r\n");
            }
            message.Append("Subject: ").Append(EncodeHeader(subject ?? string.Empty)).Append("\r\n");
            message.Append("MIME-Version: 1.0\r\n");
            // The blank line ends the top-level headers; the parts start at the first boundary
            // line.
            message.Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n");

            message.Append("--").Append(boundary).Append("\r\n");
            message.Append("Content-Type: text/plain; charset=utf-8\r\n");
            message.Append("Content-Transfer-Encoding: base64\r\n\r\n");
            message.Append(Base64Lines(Encoding.UTF8.GetBytes(body ?? string.Empty)));

            // A null attachment list produces a message with only the text part.
            foreach (var attachment in attachments ?? new List<string>())
            {
                // Only the file name, without its folder, is written into the part headers.
                var name = Path.GetFileName(attachment);
                message.Append("--").Append(boundary).Append("\r\n");
                message.Append("Content-Type: application/octet-stream; name=\"").Append(name).Append("\"\r\n");
                message.Append("Content-Transfer-Encoding: base64\r\n");
                message.Append("Content-Disposition: attachment; filename=\"").Append(name).Append("\"\r\n\r\n");
                message.Append(Base64Lines(File.ReadAllBytes(attachment)));
            }
            // The closing boundary carries a trailing "--" to end the multipart body.
            message.Append("--").Append(boundary).Append("--\r\n");

            // The timestamp plus eight GUID characters keeps two messages written in the same
            // second from sharing a file name.
            var messageFile = Path.Combine(Path.GetTempPath(), DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".eml");
            // UTF-8 without a byte order mark, so the file starts directly with the X-Unsent
            // header.
            File.WriteAllText(messageFile, message.ToString(), new UTF8Encoding(false));
            return messageFile;
        }

        private static string EncodeHeader(string text)
        {
            // Text made only of printable ASCII is kept as is; any other character, such as 'ü',
            // turns the whole subject into one base64 encoded word of its UTF-8 bytes.
            return text.All(c => c >= ' ' && c < 127) ? text : "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "?=";
        }

        private static string Base64Lines(byte[] data)
        {
            var text = Convert.ToBase64String(data);
            var lines = new StringBuilder();
            // MIME limits encoded lines to 76 characters; for example, 100 bytes encode to 136
            // characters, written as one line of 76 and one of 60, each ending in CRLF.
            for (var i = 0; i < text.Length; i += 76)
            {
                lines.Append(text, i, Math.Min(76, text.Length - i)).Append("\r\n");
            }
            return lines.ToString();
        }
    }
}
