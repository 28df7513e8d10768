/*
 * Runs the email service's SendingEmail with PATH swapped for a test folder, so the default
 * handler it launches is either a recorder script or missing. It then checks the returned
 * EmailSendResult. The success case also reads back the message the handler was given. The other
 * two cases check the result when no handler can be found and when an attachment does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DorsaTra.Shared.EmailService;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// The desktop's default handler (xdg-open) is looked up on PATH; a recorder script stands in
    /// for it. Both cases change PATH, so they stay in one class and never run together.
    /// </summary>
    public class EmailServiceTests
    {
        [Fact]
        public void EmailWithAttachmentIsHandedToTheMailProgram()
        {
            var folder = TestFolder.Create();
            var record = Path.Combine(folder, "opened.txt");
            // The script writes its first argument into the record file. The test then reads that
            // text as a path, so the handler is expected to get the path of a message file rather
            // than the message itself.
            TestFolder.Script(folder, "xdg-open", "echo \"$1\" > '" + record + "'");
            var attachment = Path.Combine(folder, "Logs.zip");
            // Byte 250 lies outside ASCII, so the final check passes only if the attachment is
            // Base64-encoded from its raw bytes.
            File.WriteAllBytes(attachment, new byte[] { 1, 2, 3, 250 });

            var result = WithPath(folder, () => new EmailService().SendingEmail("See attachment", "Logs 1.2.3", new List<string> { attachment }, new List<string> { "service@example.com" }));

            Assert.Equal(EmailSendResult.Success, result);
            var message = File.ReadAllText(TestFolder.WaitForText(record));
            Assert.Contains("To: service@example.com", message);
            Assert.Contains("Subject: Logs 1.2.3", message);
            Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("See attachment")), message);
            Assert.Contains("Content-Disposition: attachment; filename=\"Logs.zip\"\r\n\r\n" + Convert.ToBase64String(new byte[] { 1, 2, 3, 250 }), message);
        }

        [Fact]
        public void WithoutMailProgramTheResultIsEmailApplicationNotFound()
        {
            var attachment = Path.Combine(TestFolder.Create(), "memory.txt");
            File.WriteAllText(attachment, "memory");

            // PATH becomes a new, empty folder, so no handler can be found on it.
            var result = WithPath(TestFolder.Create(), () => new EmailService().SendingEmail(string.Empty, "Motor Memory Output", new List<string> { attachment }));

            Assert.Equal(EmailSendResult.EmailApplicationNotFound, result);
        }

        [Fact]
        public void MissingAttachmentGivesFailure()
        {
            var missing = Path.Combine(TestFolder.Create(), "BlakBoxReport.pdf");

            // The attachment path points into a new empty folder, so the file never exists; PATH
            // is left as it is.
            Assert.Equal(EmailSendResult.Failure, new EmailService().SendingEmail(string.Empty, "BlaKBox Report", new List<string> { missing }));
        }

        private static EmailSendResult WithPath(string path, Func<EmailSendResult> send)
        {
            // If PATH was unset, saved is null, and restoring it in finally removes the variable
            // again. The finally block also runs when send throws.
            var saved = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", path);
            try
            {
                return send();
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", saved);
            }
        }
    }
}
