using System;
using System.Net.Mail;
using System.Net;
using Utils;

namespace Utils
{
    /// <summary>
    /// This class allows for the transmission of emails through a SMTP protocol using the .NET framework's SMTP client. SMTP client must be set in web.config.
    /// </summary>
    public class MailClient
    {
        /// <summary>
        /// Sends a mail message using the SmtpClient class set in web.config.
        /// </summary>
        /// <param name="smtpClient">SMTP Server to use (ie. smtp.google.com). if you pass null, it will use the default settings in the webconfig</param>
        /// <param name="username">Username associate with SMTP client to use. Normally not required unless your SMTP server requires credentials to log-in. If param = null, webconfig's settings are used.</param>
        /// <param name="password">Password associate with SMTP client to use. Normally not required unless your SMTP server requires credentials to log-in. If param = null, webconfig's settings are used.</param>
        /// <param name="mailFrom">Mail message's From address</param>
        /// <param name="senderName">Mail message's From name</param>
        /// <param name="mailTo">Mail message's To address</param>
        /// <param name="subject">Mail message's subject</param>
        /// <param name="body">Mail message's body</param>
        /// <param name="isBodyHtml">Determines if the mail message contains HTML</param>
        /// <param name="exception">Returns an exception if the mail message failed transmission.</param>
        /// <returns>True if mail message was sucessfully sent, false if not using the SMTP client. See the exception for a complete message.</returns>
        public static bool SendMail(string smtpClient, string username, string password, string mailFrom, string senderName, string mailTo, string subject, string body, bool isBodyHtml, ref string exception)
        {
            try
            {
                // Any failure, including a malformed address here, is caught below and reported
                // through exception with a false result instead of being thrown.
                MailMessage mail = new MailMessage(new MailAddress(mailFrom, senderName), new MailAddress(mailTo));

                mail.IsBodyHtml = isBodyHtml;

                mail.Subject = subject;
                mail.Body = body;

                SmtpClient client = null;
                // A null smtpClient uses the parameterless SmtpClient, which takes host and
                // credentials from web.config mailSettings. username and password are then
                // ignored.
                if (smtpClient != null)
                {
                    client = new SmtpClient(smtpClient);
                    // Credentials are applied only when both username and password are non-null.
                    if (username != null && password != null)
                        client.Credentials = new NetworkCredential(username, password);
                }
                else
                {
                    client = new SmtpClient();
                }

                // The message and the client are both disposed after sending, also when Send
                // throws.
                using (mail)
                using (client)
                {
                    client.Send(mail);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Only the outer exception's message is returned. On success exception is left as
                // the caller passed it.
                exception = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Sends a mail message using the SmtpClient class set in web.config.
        /// </summary>
        /// <param name="mailFrom">Mail message's From address</param>
        /// <param name="senderName">Mail message's From name</param>
        /// <param name="mailTo">Mail message's To address</param>
        /// <param name="subject">Mail message's subject</param>
        /// <param name="body">Mail message's body</param>
        /// <param name="isBodyHtml">Determines if the mail message contains HTML</param>
        /// <param name="exception">Returns an exception if the mail message failed transmission.</param>
        /// <returns>True if mail message was sucessfully sent, false if not using the SMTP client. See the exception for a complete message.</returns>
        public static bool SendMail(string mailFrom, string senderName, string mailTo, string subject, string body, bool isBodyHtml, ref string exception)
        {
            // Passes null server, user and password, so the web.config mail settings apply.
            return SendMail(null, null, null, mailFrom, senderName, mailTo, subject, body, isBodyHtml, ref exception);
        }
    }
}
