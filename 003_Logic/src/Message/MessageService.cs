/*
 * Manages message templates, e-mail accounts, blocked addresses, newsletter sign-ups and the
 * outgoing e-mail queue. SendTemplateEmail fills a template and queues it unsent.
 * SendQueuedMessagesTask later picks up rows with no SentOn and fewer than MaxSendTries tries, and
 * sends each through SendEmailWithAttachment with its account's SMTP settings. Sending from
 * SendEmail and SendingWelcomeWithContractsInAttachment skips the queue, and their SMTP errors
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using Logic.Data;
using Logic.Utils;

namespace Logic.Message
{
    /// <summary>
    /// Template e-mails go to the QueuedEmails table; SendQueuedMessagesTask delivers them by SMTP through the
    /// database's e-mail accounts (EmailAccounts), as SendEmail does at once.
    /// </summary>
    public class MessageService : IMessageService
    {
        /// <summary>
        /// After this many tries, successful or failed, a queued e-mail is no longer selected for
        /// sending.
        /// </summary>
        private const int MaxSendTries = 3;
        private readonly CofreEntities context;

        public MessageService(CofreEntities Context)
        {
            context = Context;
        }

        public bool SendTemplateEmail(Dictionary<string, string> tokens, string emailToSend, EnumMessageType messageType)
        {
            return SendTemplateEmail(tokens, emailToSend, null, messageType);
        }

        /// <summary>
        /// Queues the active template of messageType with each token key replaced by its value in subject and body.
        /// False when there is no active template or the address is blocked.
        /// </summary>
        public bool SendTemplateEmail(Dictionary<string, string> tokens, string emailToSend, string cc, EnumMessageType messageType)
        {
            // Only the first template of the type is considered. If that one is inactive, the call
            // returns false.
            var template = GetMessageMessageTypeID((int)messageType);
            if (template == null || !template.IsActive || string.IsNullOrEmpty(emailToSend) || EmailIsInBlockedEmailList(emailToSend))
                return false;

            string subject = template.Subject ?? string.Empty, body = template.Body ?? string.Empty;
            // Keys are replaced as plain substrings, in the dictionary's order, so a later token
            // can also replace text that an earlier value inserted.
            foreach (var token in tokens ?? new Dictionary<string, string>())
            {
                subject = subject.Replace(token.Key, token.Value);
                body = body.Replace(token.Key, token.Value);
            }

            // A template account that no longer exists falls back to the general account. The call
            // returns false only when that is missing too.
            var account = GetEmailAccountByID(template.EmailAccountID) ?? GetEmailAccountDefault();
            if (account == null)
                return false;

            // The row is queued with 0 tries and no SentOn, which is what SendQueuedMessagesTask
            // selects. True therefore means queued, not delivered.
            InsertQueuedEmail(5, account.Email, account.DisplayName, emailToSend, string.Empty, cc, template.BccEmailAddresses,
                subject, body, DateTime.Now, 0, null, account.EmailAccountID);
            return true;
        }

        public List<MessageTemplate> ListAllMessages()
        {
            return context.MessageTemplates.OrderBy(i => i.Name).ToList();
        }

        public List<EmailAccount> ListAllEmailAccount()
        {
            return context.EmailAccounts.OrderBy(i => i.DisplayName).ToList();
        }

        public MessageTemplate SaveMessageTemplate(MessageTemplate messageTemplate)
        {
            // An id of 0 inserts. Any other id marks the whole entity modified, so every column is
            // overwritten with the values passed in.
            if (messageTemplate.MessageTemplateID == 0)
                context.MessageTemplates.Add(messageTemplate);
            else
                context.Entry(messageTemplate).State = System.Data.Entity.EntityState.Modified;
            context.SaveChanges();
            return messageTemplate;
        }

        public EmailAccount SaveEmailAccount(EmailAccount email)
        {
            // Same rule as SaveMessageTemplate: an id of 0 inserts, anything else overwrites the
            // stored row.
            if (email.EmailAccountID == 0)
                context.EmailAccounts.Add(email);
            else
                context.Entry(email).State = System.Data.Entity.EntityState.Modified;
            context.SaveChanges();
            return email;
        }

        public EmailAccount GetEmailAccountByID(int emailAccount)
        {
            return context.EmailAccounts.FirstOrDefault(i => i.EmailAccountID == emailAccount);
        }

        public EmailAccount GetEmailAccountByDisplayName(string displayName)
        {
            return context.EmailAccounts.FirstOrDefault(i => i.DisplayName == displayName);
        }

        public bool EmailIsInBlockedEmailList(string email)
        {
            // An exact match on the address. Case handling depends on the database collation.
            return context.BlockedSmtpEmails.Any(i => i.Email == email);
        }

        public void DeleteBlockedEmailList(string email)
        {
            // Removes every row with this address, including duplicates.
            context.BlockedSmtpEmails.RemoveRange(context.BlockedSmtpEmails.Where(i => i.Email == email).ToList());
            context.SaveChanges();
        }

        public IQueryable<BlockedSmtpEmail> ListBlockedSmtpEmails(string email)
        {
            var query = context.BlockedSmtpEmails.AsQueryable();
            if (!string.IsNullOrEmpty(email))
                query = query.Where(i => i.Email.Contains(email));
            return query.OrderByDescending(i => i.CreatedOn);
        }

        public void AddBlockedEmailList(string email, string message)
        {
            if (EmailIsInBlockedEmailList(email))
                return;

            context.BlockedSmtpEmails.Add(new BlockedSmtpEmail { Email = email, Message = message, CreatedOn = DateTime.Now });
            context.SaveChanges();
        }

        /// <summary>
        /// The general e-mail account (EnumEmailAccountType.GeneralEmailAccount).
        /// </summary>
        public EmailAccount GetEmailAccountDefault()
        {
            // The general account is simply the EmailAccounts row whose id equals the enum's
            // numeric value.
            return GetEmailAccountByID((int)EnumEmailAccountType.GeneralEmailAccount);
        }

        public EmailAccount SaveEmailAccount(string email, string displayName, string host, string port, string username,
         string password, bool enableSSL, bool useDefaultCreds)
        {
            // Always inserts, because the new object has id 0. Convert.ToInt32 throws a
            // FormatException for a non-numeric port and gives 0 for null.
            return SaveEmailAccount(new EmailAccount
            {
                Email = email,
                DisplayName = displayName,
                Host = host,
                Port = Convert.ToInt32(port),
                Username = username,
                Password = password,
                EnableSSL = enableSSL,
                UseDefaultCredentials = useDefaultCreds
            });
        }

        public MessageTemplate GetMessageTemplateByID(int messageTemplateID)
        {
            return context.MessageTemplates.FirstOrDefault(i => i.MessageTemplateID == messageTemplateID);
        }

        public void DeleteMessageTemplate(int MessageTemplateID)
        {
            var template = GetMessageTemplateByID(MessageTemplateID);
            if (template == null)
                return;

            context.MessageTemplates.Remove(template);
            context.SaveChanges();
        }

        public MessageTemplate SaveMessageTemplate(string name, string bccEmailAddress, string subject, string body, bool isActive, int emailAccountId, int messageType)
        {
            return SaveMessageTemplate(new MessageTemplate
            {
                Name = name,
                BccEmailAddresses = bccEmailAddress,
                Subject = subject,
                Body = body,
                IsActive = isActive,
                EmailAccountID = emailAccountId,
                MessageTypeID = messageType
            });
        }

        public void SendEmail(string subject, string body, MailAddress from, MailAddress to, List<string> bcc, List<string> cc, List<Attachment> attachments, EmailAccount emailAccount)
        {
            // Sends to the single address of to, with no queueing.
            SendEmailWithAttachment(subject, body, from, new List<string> { to.Address }, bcc, cc, emailAccount, attachments);
        }

        public void SendEmailWithAttachment(string subject, string body, MailAddress from, List<string> toEmails, List<string> bcc, List<string> cc, EmailAccount emailAccount, List<Attachment> attachments)
        {
            // IsBodyHtml is always true. Disposing the MailMessage also disposes the attachments
            // added to it, so callers cannot reuse them after this call.
            using (var message = new MailMessage { From = from, Subject = subject, Body = body, IsBodyHtml = true })
            {
                // Blank addresses are skipped and the rest are trimmed, so the lists produced by
                // Split can be passed in as they are.
                toEmails.Where(i => !string.IsNullOrWhiteSpace(i)).ToList().ForEach(i => message.To.Add(i.Trim()));
                (bcc ?? new List<string>()).Where(i => !string.IsNullOrWhiteSpace(i)).ToList().ForEach(i => message.Bcc.Add(i.Trim()));
                (cc ?? new List<string>()).Where(i => !string.IsNullOrWhiteSpace(i)).ToList().ForEach(i => message.CC.Add(i.Trim()));
                (attachments ?? new List<Attachment>()).ForEach(i => message.Attachments.Add(i));

                using (var smtp = new SmtpClient(emailAccount.Host, emailAccount.Port))
                {
                    smtp.EnableSsl = emailAccount.EnableSSL;
                    smtp.UseDefaultCredentials = emailAccount.UseDefaultCredentials;
                    // Credentials are set only when default credentials are off and a username
                    // exists. Otherwise the client connects without explicit login.
                    if (!emailAccount.UseDefaultCredentials && !string.IsNullOrEmpty(emailAccount.Username))
                        smtp.Credentials = new NetworkCredential(emailAccount.Username, emailAccount.Password);
                    // Send failures are not caught here; they reach the caller.
                    smtp.Send(message);
                }
            }
        }

        public QueuedEmail InsertQueuedEmail(int priority, string from, string fromName, string to, string toName,
            string cc, string bcc, string subject, string body, DateTime createdOn, int sendTries, DateTime? sentOn, int emailAccountId)
        {
            var queuedEmail = new QueuedEmail
            {
                Priority = priority,
                From = from,
                FromName = fromName,
                To = to,
                ToName = toName,
                CC = cc,
                Bcc = bcc,
                Subject = subject,
                Body = body,
                CreatedOn = createdOn,
                SendTries = sendTries,
                SentOn = sentOn,
                EmailAccountID = emailAccountId
            };
            context.QueuedEmails.Add(queuedEmail);
            context.SaveChanges();
            return queuedEmail;
        }

        /// <summary>
        /// Empty addresses, null times and a queuedEmailCount of 0 apply no filter. Highest priority first, then oldest.
        /// </summary>
        public List<QueuedEmail> GetAllQueuedEmails(string fromEmail, string toEmail, DateTime? startTime, DateTime? endTime,
            int queuedEmailCount, bool loadNotSentItemsOnly, int maxSendTries)
        {
            // The try limit always applies, even when every other filter is left empty.
            var query = context.QueuedEmails.Where(i => i.SendTries < maxSendTries);
            if (!string.IsNullOrEmpty(fromEmail))
                query = query.Where(i => i.From.Contains(fromEmail));
            if (!string.IsNullOrEmpty(toEmail))
                query = query.Where(i => i.To.Contains(toEmail));
            if (startTime != null)
                query = query.Where(i => i.CreatedOn >= startTime);
            if (endTime != null)
                query = query.Where(i => i.CreatedOn <= endTime);
            if (loadNotSentItemsOnly)
                query = query.Where(i => i.SentOn == null);
            query = query.OrderByDescending(i => i.Priority).ThenBy(i => i.CreatedOn);
            // A count of 0 or less returns every matching row.
            return (queuedEmailCount > 0 ? query.Take(queuedEmailCount) : query).ToList();
        }

        public void UpdateQueuedEmail(QueuedEmail queuedEmail)
        {
            // Entities loaded by this context are already tracked, so SaveChanges alone stores
            // their changes. A detached entity is attached and marked as fully modified.
            if (context.Entry(queuedEmail).State == System.Data.Entity.EntityState.Detached)
                context.Entry(queuedEmail).State = System.Data.Entity.EntityState.Modified;
            context.SaveChanges();
        }

        public void RegisterEmailInNewsletter(string email)
        {
            // An address already registered is ignored, so each address is stored once.
            if (context.NewsletterEmails.Any(i => i.Email == email))
                return;

            context.NewsletterEmails.Add(new NewsletterEmail { Email = email, CreatedOn = DateTime.Now });
            context.SaveChanges();
        }

        public MessageTemplate GetMessageMessageTypeID(int messageTypeID)
        {
            return context.MessageTemplates.FirstOrDefault(i => i.MessageTypeID == messageTypeID);
        }

        /// <summary>
        /// Sends every unsent queued e-mail tried fewer than MaxSendTries times; a failure counts one more try.
        /// </summary>
        public void SendQueuedMessagesTask()
        {
            // All matching rows are loaded before any send, so e-mails queued during the loop wait
            // for the next run.
            foreach (var queuedEmail in GetAllQueuedEmails(null, null, null, null, 0, true, MaxSendTries))
            {
                try
                {
                    // A missing or zero account id uses the general account.
                    var account = (queuedEmail.EmailAccountID ?? 0) != 0 ? GetEmailAccountByID(queuedEmail.EmailAccountID.Value) : GetEmailAccountDefault();
                    SendEmailWithAttachment(queuedEmail.Subject, queuedEmail.Body, new MailAddress(queuedEmail.From, queuedEmail.FromName),
                        Split(queuedEmail.To), Split(queuedEmail.Bcc), Split(queuedEmail.CC), account, null);
                    queuedEmail.SentOn = DateTime.Now;
                }
                catch (Exception)
                {
                }
                // Tries count on success too. A row that fails three times reaches SendTries 3 and
                // is never selected again. A sent row is excluded anyway by its SentOn.
                queuedEmail.SendTries++;
                // Each row is saved right after its attempt, so the counts already saved are kept
                // if a later row throws.
                UpdateQueuedEmail(queuedEmail);
            }
        }

        /// <summary>
        /// Sends the welcome message (template WelcomeWithContractsInAttachment) to the contract's director, the
        /// financial contact in copy, with the company's contract files attached.
        /// </summary>
        public void SendingWelcomeWithContractsInAttachment(string cnpj, Data.CompanyContractEmission companyContract)
        {
            // The CNPJ goes through EnsureNumericOnly before the exact match on CNPJorCPF. A
            // company that is not found, an inactive or missing template, or a blocked director
            // address ends the call without sending.
            cnpj = cnpj.EnsureNumericOnly();
            var company = context.Companies.FirstOrDefault(i => i.CNPJorCPF == cnpj);
            var template = GetMessageMessageTypeID((int)EnumMessageType.WelcomeWithContractsInAttachment);
            if (company == null || template == null || !template.IsActive || EmailIsInBlockedEmailList(companyContract.DirectorEmail))
                return;

            var account = GetEmailAccountByID(template.EmailAccountID) ?? GetEmailAccountDefault();
            // Only uploads not marked deleted are attached. ToList loads the file bytes first, so
            // the in-memory streams are built in .NET.
            var attachments = context.FileUploads.Where(i => i.CompanyID == company.CompanyID && !i.Deleted).ToList()
                .Select(i => new Attachment(new MemoryStream(i.File), i.FileName)).ToList();
            // Fills three fixed placeholders. The company name uses FantasyName and falls back to
            // SocialName when it is null.
            string Fill(string text) => (text ?? string.Empty).Replace("%Company.Name%", company.FantasyName ?? company.SocialName)
                .Replace("%Company.CNPJ%", company.CNPJorCPF).Replace("%Director.Name%", companyContract.DirectorName);

            // The director receives the message directly, the financial contact is in copy, and
            // the template's Bcc list is added. SMTP errors reach the caller.
            SendEmailWithAttachment(Fill(template.Subject), Fill(template.Body), new MailAddress(account.Email, account.DisplayName),
                new List<string> { companyContract.DirectorEmail }, Split(template.BccEmailAddresses),
                new List<string> { companyContract.FinancialEmail }, account, attachments);
        }

        private static List<string> Split(string emails)
        {
            // Addresses may be separated by semicolons or commas. Empty pieces are dropped here,
            // and spaces are trimmed later in SendEmailWithAttachment.
            return (emails ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
