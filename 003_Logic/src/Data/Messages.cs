/*
 * Declares the entities for sending e-mail: SMTP account settings, message templates that each
 * name the account they send through, the queue of outgoing messages with their send attempts, and
 * lists of blocked and newsletter addresses. They link to one another only through int ids such as
 * EmailAccountID, with no navigation properties. Unlike the other Cofre entities, none of them is
 * [Serializable].
 */
using System;

namespace Logic.Data
{
    // E-mail accounts, templates and the outgoing queue.
    public partial class EmailAccount
    {
        public int EmailAccountID { get; set; }
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool EnableSSL { get; set; }
        public bool UseDefaultCredentials { get; set; }
    }

    public partial class MessageTemplate
    {
        public int MessageTemplateID { get; set; }
        public string Name { get; set; }
        public string BccEmailAddresses { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Every template names exactly one account by id. There is no navigation property, so the
        /// account is loaded separately.
        /// </summary>
        public int EmailAccountID { get; set; }
        public int MessageTypeID { get; set; }
    }

    public partial class QueuedEmail
    {
        public int QueuedEmailID { get; set; }
        public int Priority { get; set; }
        public string From { get; set; }
        public string FromName { get; set; }
        public string To { get; set; }
        public string ToName { get; set; }
        public string CC { get; set; }
        public string Bcc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime CreatedOn { get; set; }
        public int SendTries { get; set; }
        public DateTime? SentOn { get; set; }
        /// <summary>
        /// Unlike MessageTemplate.EmailAccountID, this id is nullable, so a queued e-mail may carry
        /// no account id.
        /// </summary>
        public int? EmailAccountID { get; set; }
    }

    public partial class BlockedSmtpEmail
    {
        public int BlockedSmtpEmailID { get; set; }
        public string Email { get; set; }
        public string Message { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public partial class NewsletterEmail
    {
        public int NewsletterEmailID { get; set; }
        public string Email { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
