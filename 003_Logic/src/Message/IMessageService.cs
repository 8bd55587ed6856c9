/*
 * Declares the email side of the application. Template emails are built from token dictionaries
 * chosen by EnumMessageType. The interface also manages templates and SMTP accounts and keeps a
 * blocked-address list. Queued emails carry priority, send tries and sent time. Direct sends take
 * bcc, cc and attachments. It also names the Slack message kinds and the two email account roles.
 */
using Logic.Data;
using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace Logic.Message
{

    /// <summary>
    /// Values are explicit with gaps (12, 13 and 27 to 29 are not used), and the int messageType
    /// arguments of this interface carry these numbers, not positions.
    /// </summary>
    public enum EnumMessageType
    {
        ClientInvitation = 1,
        ForgotPassword = 2,
        WelcomeMessage = 3,
        BillMessage = 4,
        RemindBill = 5,
        PaymentProblem = 6,
        TotalCommisionInMonth = 7,
        MonthlyReportToAdministrator = 8,
        ContactUs = 9,
        UserInvatation = 10,
        ThanksForContactUs = 11,
        ReportingError = 14,
        Other = 15,
        NewInvatedPlanForAproval = 16,
        InvatedPlanReject = 17,
        InvatedPlanAproved = 18,
        LateBillMessage = 19,
        NewCustomerRegisterToAdmin = 20,
        DisabledCompanyByLateBill = 21,
        DisabledCompanyByExceedLimit = 22,
        SendBillingFromAdmin = 23,
        RegisterNewPassword = 24,
        WelcomeWithContractsInAttachment = 25,
        SendReportIxvetec = 26,
        EvaluationImplantation = 30,
        ImplantationScheduled = 31,
    }

    public enum EnumSlackTypeMessage
    {
        ContractForApproval = 1,
        ContractApproved = 2,
        AutoContractForApproval = 3,
        AutoContractApproved = 4
    }

    /// <summary>
    /// Internal, so unlike the other enums here it is visible only inside this assembly.
    /// </summary>
    internal enum EnumEmailAccountType
    {
        BillingEmailAccount = 1,
        GeneralEmailAccount = 2,
    }

    public interface IMessageService
    {
        /// <summary>
        /// The two overloads differ only by a cc string; both return a bool.
        /// </summary>
        bool SendTemplateEmail(Dictionary<string, string> tokens, string emailToSend, EnumMessageType messageType);

        bool SendTemplateEmail(Dictionary<string, string> tokens, string emailToSend, string cc, EnumMessageType messageType);

        List<MessageTemplate> ListAllMessages();

        List<EmailAccount> ListAllEmailAccount();

        MessageTemplate SaveMessageTemplate(MessageTemplate messageTemplate);

        EmailAccount SaveEmailAccount(EmailAccount email);

        EmailAccount GetEmailAccountByID(int emailAccount);

        EmailAccount GetEmailAccountByDisplayName(string displayName);

        bool EmailIsInBlockedEmailList(string email);

        void DeleteBlockedEmailList(string email);

        System.Linq.IQueryable<BlockedSmtpEmail> ListBlockedSmtpEmails(string email);

        void AddBlockedEmailList(string email, string message);

        EmailAccount GetEmailAccountDefault();

        /// <summary>
        /// Overload that builds the account from separate fields, with host and port passed as
        /// strings.
        /// </summary>
        EmailAccount SaveEmailAccount(string email, string displayName, string host, string port, string username,
         string password, bool enableSSL, bool useDefaultCreds);

        MessageTemplate GetMessageTemplateByID(int messageTemplateID);

        void DeleteMessageTemplate(int MessageTemplateID);

        MessageTemplate SaveMessageTemplate(string name, string bccEmailAddress, string subject, string body, bool isActive, int emailAccountId, int messageType);

        /// <summary>
        /// Takes a single MailAddress recipient, while SendEmailWithAttachment takes a list of
        /// recipient strings and puts attachments last.
        /// </summary>
        void SendEmail(string subject, string body, MailAddress from, MailAddress to, List<string> bcc, List<string> cc, List<Attachment> attachments, EmailAccount emailAccount);

        void SendEmailWithAttachment(string subject, string body, MailAddress from, List<string> toEmails, List<string> bcc, List<string> cc, Data.EmailAccount emailAccount, List<Attachment> attachments);

        /// <summary>
        /// Takes every field of a queue entry; sendTries and sentOn are the values
        /// GetAllQueuedEmails can filter on with maxSendTries and loadNotSentItemsOnly.
        /// </summary>
        QueuedEmail InsertQueuedEmail(int priority, string from, string fromName, string to, string toName,
            string cc, string bcc, string subject, string body, DateTime createdOn, int sendTries, DateTime? sentOn, int emailAccountId);

        List<QueuedEmail> GetAllQueuedEmails(string fromEmail, string toEmail, DateTime? startTime, DateTime? endTime,
            int queuedEmailCount, bool loadNotSentItemsOnly, int maxSendTries);

        void UpdateQueuedEmail(QueuedEmail queuedEmail);

        void RegisterEmailInNewsletter(string email);

        Logic.Data.MessageTemplate GetMessageMessageTypeID(int messageTypeID);

        void SendQueuedMessagesTask();

        void SendingWelcomeWithContractsInAttachment(string cnpj, Data.CompanyContractEmission companyContract);
    }
}
