-- Schema of Logic's database (CofreEntities and ZalvetiaEntities share it): the tables and columns the services use,
-- then the settings the code reads. Safe to run again on an existing database.
CREATE TABLE IF NOT EXISTS Companies (CompanyID INTEGER PRIMARY KEY AUTOINCREMENT, SocialName TEXT, FantasyName TEXT,
    CNPJorCPF TEXT, CNPJorCPFForBilling TEXT, InscState TEXT, Phone1 TEXT, Phone2 TEXT, Obs TEXT, EmailReceiver TEXT,
    BillingEmail TEXT, SimpleDBDomain TEXT, EldeRenERPName TEXT, LastVindiSyncStatus TEXT, ReasonCancelled TEXT,
    SalesManEmail TEXT, CustomersIdsThatHaveAccessToEldeRen TEXT, Active BIT, Cancelled BIT, Deleted BIT,
    IsAccountingFirm BIT, IsPersonalCompany BIT, ExceedLimits BIT, BillingManagedOnConsole BIT, NeedNFe BIT,
    FasterCaptcha BIT, DownloadXmlActive BIT, EldeRenActive BIT, BranchID INT, PaymentRulesId INT, VindiCompanyID INT,
    VindiCurrentPaymentProfileID INT, CompanyRepresentId INT, PortMongoDB INT, RegistrationDate DATETIME,
    CancelledDate DATETIME, VindiContractSync DATETIME, LimitDownloadDate DATETIME, EldeRenLimitTestDate DATETIME,
    OnlyUploadXmlsThatDateIsMoreThan DATETIME);
CREATE TABLE IF NOT EXISTS Addresses (AddressID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT, Street1 TEXT,
    Street2 TEXT, Number TEXT, Neighborhood TEXT, City TEXT, State TEXT, ZipCode TEXT, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS Customers (CustomerID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT, RoleID INT,
    Name TEXT, Email TEXT, CPF TEXT, Phone TEXT, CellPhone1 TEXT, CellPhone2 TEXT, Password TEXT, Obs TEXT,
    PasswordRecoveryToken TEXT, ExternalAuthToken TEXT, DateOfBirth DATETIME, IsWebService BIT, Active BIT,
    Deleted BIT, IsAdmin BIT, CanAccessCofre BIT, CanAccessNfe BIT, CanAccessFolha BIT, CanAccessEmissor BIT,
    CanAccessSped BIT, CanAccessExtraContracts TEXT, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS RestrictAccesses (RestrictAccessID INTEGER PRIMARY KEY AUTOINCREMENT, CustomerID INT,
    RestrictsCNPJs TEXT, FilePath TEXT);
CREATE TABLE IF NOT EXISTS CompanyLogs (CompanyLogID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT,
    CompanyLog TEXT);
CREATE TABLE IF NOT EXISTS FileUploads (FileUploadId INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT, FileName TEXT,
    Comments TEXT, CnpjOrCpf TEXT, File BLOB, Deleted BIT);
CREATE TABLE IF NOT EXISTS Certificates (CertificateID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT,
    RegisterByCustomerID INT, Name TEXT, CNPJ TEXT, FantasyName TEXT, BinaryText TEXT, Password TEXT, Active BIT,
    Deleted BIT, ExpirationDate DATETIME, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS CompanyContractPlans (ContractedID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT,
    CofrePlanID INT, NfePlanID INT, FolhaPlanID INT, EmissorPlanID INT, SpedPlanID INT, ExtraContractId INT,
    GeneralLimitDate DATETIME, GeneralObs TEXT);
CREATE TABLE IF NOT EXISTS CofrePlans (CofrePlanID INTEGER PRIMARY KEY AUTOINCREMENT, Active BIT, Value DECIMAL,
    UserLimit INT, FileStorageMB INT, XmlStorage INT, Obs TEXT, ContractedDate DATETIME, RefreshDate DATETIME,
    LastReadjust DATETIME, LimitDate DATETIME);
CREATE TABLE IF NOT EXISTS NfePlans (NfePlanID INTEGER PRIMARY KEY AUTOINCREMENT, Active BIT, Value DECIMAL,
    XmlQuantity INT, CertificateNumber INT, Obs TEXT, RuralPrice REAL, ContractedDate DATETIME, RefreshDate DATETIME,
    LastReadjust DATETIME, LimitDate DATETIME);
CREATE TABLE IF NOT EXISTS FolhaPlans (FolhaPlanID INTEGER PRIMARY KEY AUTOINCREMENT, Active BIT, Value DECIMAL,
    EldeRenERPName TEXT, Obs TEXT, ContractedDate DATETIME, RefreshDate DATETIME, LastReadjust DATETIME,
    LimitDate DATETIME);
CREATE TABLE IF NOT EXISTS EmissorPlans (EmissorPlanID INTEGER PRIMARY KEY AUTOINCREMENT, Active BIT, Value DECIMAL,
    UserNumber INT, RecurrentPayment BIT, Obs TEXT, ContractedDate DATETIME, RefreshDate DATETIME,
    LastReadjust DATETIME, LimitDate DATETIME);
CREATE TABLE IF NOT EXISTS SpedPlans (SpedPlanID INTEGER PRIMARY KEY AUTOINCREMENT, Active BIT, Value DECIMAL,
    CnpjNumber INT, Obs TEXT, ContractedDate DATETIME, RefreshDate DATETIME, LastReadjust DATETIME,
    LimitDate DATETIME);
CREATE TABLE IF NOT EXISTS ExtraContractPlans (ExtraContractId INTEGER PRIMARY KEY AUTOINCREMENT,
    ListExtraContract BLOB);
CREATE TABLE IF NOT EXISTS ContractedPlans (ContractedPlanID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT,
    PlanID INT, DownloadPlanID INT, ContractedDate DATETIME);
CREATE TABLE IF NOT EXISTS Plans (PlanID INTEGER PRIMARY KEY AUTOINCREMENT, Value DECIMAL, UserLimit INT,
    FileStorageMB INT, XmlStorage INT);
CREATE TABLE IF NOT EXISTS DownloadPlans (DownloadPlanID INTEGER PRIMARY KEY AUTOINCREMENT, Value DECIMAL,
    XmlQuantity INT, CertificateNumber INT, Obs TEXT);
CREATE TABLE IF NOT EXISTS ProposalPendings (ProposalPendingID INTEGER PRIMARY KEY AUTOINCREMENT, Cnpj TEXT,
    SalesManId INT, Description TEXT, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS PaymentRules (PaymentRulesID INTEGER PRIMARY KEY AUTOINCREMENT, ExternalCode TEXT,
    VindObs TEXT, VindiEmails1 TEXT, VindiEmails2 TEXT, VindiEmails3 TEXT, VindiEmails4 TEXT, VindiPhones1 TEXT,
    VindiPhones2 TEXT, VindiPhones3 TEXT, DayOfBillCreation INT, PayDay INT, DaysBeforInvoiceCreation INT,
    DifferentPayDayCofre INT, DifferentPayDayNfe INT, DifferentPayDayFolha INT, DifferentPayDayEmissor INT,
    DifferentPayDaySped INT, NeedsInvoice BIT, IsBankDeposit BIT, ReadjustCofre BIT, ReadjustNfe BIT,
    ReadjustFolha BIT, ReadjustEmissor BIT, ReadjustSped BIT, ReadjustOption INT, FirstBillingMonth DATETIME,
    RefreshDate DATETIME);
CREATE TABLE IF NOT EXISTS SingleServiceInvoices (SingleServiceInvoiceID INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyID INT, VindiBillingId INT, NfseIdNfeIo TEXT, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS Billings (BillingID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT,
    BillingTotal DECIMAL);
CREATE TABLE IF NOT EXISTS NFSes (NfseID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT, BillingID INT, NumNfse INT,
    Status INT, VerificationCode TEXT, NfseXml TEXT, EmissionDate DATETIME);
CREATE TABLE IF NOT EXISTS NFSeMunicipioCodes (NFSeMunicipioCodeID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT,
    UF TEXT, CodMunicipio INT);
CREATE TABLE IF NOT EXISTS PaymentBankCheckSaveds (PaymentBankCheckSavedID INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyID INT, Deleted BIT, RefMonthlyFee BIT, IsDeposit BIT, Value DECIMAL, PayDate DATETIME, PaidDate DATETIME,
    Description TEXT);
CREATE TABLE IF NOT EXISTS CompanyCancellations (CompanyCancellationID INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyID INT, ReasonCancelled TEXT, ObsReasonCancelled TEXT, CancellationContact TEXT, Status INT,
    LastUpdated DATETIME);
CREATE TABLE IF NOT EXISTS AccountingFirmClients (AccountingClientID INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountingCompanyID INT, CompanyClientID INT, InitialContractedPlanID INT, ContractedDate DATETIME);
CREATE TABLE IF NOT EXISTS SalesManClients (SalesManClientID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT);
CREATE TABLE IF NOT EXISTS CompanyContractEmissions (CompanyContractEmissionID INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyCnpj TEXT, ContractMethod TEXT, PaymentConditions TEXT, SoftwareErp TEXT, KnowIxvetecBy TEXT,
    DirectorName TEXT, DirectorEmail TEXT, DirectorPhone TEXT, FinancialName TEXT, FinancialEmail TEXT,
    FinancialPhone TEXT, FiscalName TEXT, FiscalEmail TEXT, Canceled BIT, CompanyTest BIT, CompanyRegister BIT,
    ContractApprovedByCustomer BIT, ContractApprovedByFinancial BIT, ContractApprovedBySales BIT,
    CustomerSalesManId INT, ValueImplant DECIMAL, ValueImplantFolha DECIMAL, CreatedOn DATETIME,
    RegisterDate DATETIME, CompanyContractEmissionObj BLOB);
CREATE TABLE IF NOT EXISTS CompanyImplantations (CompanyImplantationID INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyID INT, Status INT, SuportID INT, DateScheduling DATETIME, DateConclusion DATETIME, CommentScheduling TEXT,
    CommentImplantation TEXT, CommentSupervisorImplantaion TEXT, ImplantationCustomerIds TEXT,
    RatingSupervisorImplantation INT, RatingSupportSalesman INT, SendEmail BIT);
CREATE TABLE IF NOT EXISTS ImplantationEvaluations (ImplantationEvaluationID INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyID INT, CustomerID INT, RatingImplantation INT, RatingSuportImplantation INT, CommentImplantation TEXT,
    DateSchelduling DATETIME);
CREATE TABLE IF NOT EXISTS PageHelps (PageHelpId INTEGER PRIMARY KEY AUTOINCREMENT, Url TEXT, Title TEXT, Body TEXT,
    StepByStep TEXT, Active BIT, Deleted BIT, OpenStepByStepOnPageLoad BIT, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS Topics (TopicID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, Title TEXT, Body TEXT);
CREATE TABLE IF NOT EXISTS UsageByMonths (UsageByMonthID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT,
    Month DATETIME, SpaceUsed DECIMAL, NumOfXML INT, NumOfXMLDownloaded INT, RefreshDate DATETIME);
CREATE TABLE IF NOT EXISTS CompanyContractLogs (CompanyContractLogID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT,
    LogText TEXT, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS CompanyPostSales (CompanyPostSaleID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyID INT,
    PostSalesLog TEXT, PostSalesTextOnly TEXT, Rating INT, Obs TEXT, LastUpdated DATETIME);
CREATE TABLE IF NOT EXISTS Logs (LogID INTEGER PRIMARY KEY AUTOINCREMENT, LogTypeID INT, Message TEXT, Exception TEXT,
    IPAddress TEXT, CustomerID INT, PageUrl TEXT, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS Roles (RoleID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT);
CREATE TABLE IF NOT EXISTS Devices (DeviceID INTEGER PRIMARY KEY AUTOINCREMENT, CustomerID INT,
    DeviceGuid UNIQUEIDENTIFIER, DeviceName TEXT, Enabled BIT, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS SessionGUIDs (SessionGUIDID INTEGER PRIMARY KEY AUTOINCREMENT, CustomerID INT,
    GUID UNIQUEIDENTIFIER, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS EmailAccounts (EmailAccountID INTEGER PRIMARY KEY AUTOINCREMENT, Email TEXT,
    DisplayName TEXT, Host TEXT, Port INT, Username TEXT, Password TEXT, EnableSSL BIT, UseDefaultCredentials BIT);
CREATE TABLE IF NOT EXISTS MessageTemplates (MessageTemplateID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT,
    BccEmailAddresses TEXT, Subject TEXT, Body TEXT, IsActive BIT, EmailAccountID INT, MessageTypeID INT);
CREATE TABLE IF NOT EXISTS QueuedEmails (QueuedEmailID INTEGER PRIMARY KEY AUTOINCREMENT, Priority INT, "From" TEXT,
    FromName TEXT, "To" TEXT, ToName TEXT, CC TEXT, Bcc TEXT, Subject TEXT, Body TEXT, CreatedOn DATETIME,
    SendTries INT, SentOn DATETIME, EmailAccountID INT);
CREATE TABLE IF NOT EXISTS BlockedSmtpEmails (BlockedSmtpEmailID INTEGER PRIMARY KEY AUTOINCREMENT, Email TEXT,
    Message TEXT, CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS NewsletterEmails (NewsletterEmailID INTEGER PRIMARY KEY AUTOINCREMENT, Email TEXT,
    CreatedOn DATETIME);
CREATE TABLE IF NOT EXISTS Settings (SettingID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT UNIQUE, Value TEXT,
    Description TEXT);

INSERT OR IGNORE INTO Settings (Name, Value, Description) VALUES
    ('Cache.Enabled', 'true', 'Per-request cache on'),
    ('Encryption.PassPhrase', 'local-pass-phrase', 'Key phrase of Encrypt/Decrypt'),
    ('Encryption.InitVector', 'local-init-vector', 'Vector of Encrypt/Decrypt'),
    ('Encryption.CreditCard.PassPhrase', 'local-card-pass-phrase', 'Key phrase of the credit card fields'),
    ('Encryption.Password.Salt', 'local-salt', 'Salt of the password hashes'),
    ('Console.Link.Home', 'http://127.0.0.1:8089/console/', 'Home page of the console'),
    ('Console.Link.Auth.Login', 'http://127.0.0.1:8089/console/login', 'Sign-in page of the console'),
    ('CentralImplantation.DateMinimum', '2015-01-01', 'Oldest registration date the implantation centre lists'),
    ('CenrtalImplantation.LinkEvaluation', 'http://127.0.0.1:8089/console/evaluation?key=', 'Link of the implantation evaluation'),
    ('Cofre.SaveCofreLog', 'false', 'Log each XML upload'),
    ('Company.Error.InvalidCNPJorCPF', 'CNPJ ou CPF inválido.', ''),
    ('Company.Error.InvalidInscState', 'Inscrição estadual inválida.', ''),
    ('Company.Error.InvalidTelefone', 'Telefone inválido.', ''),
    ('Company.Error.InvalidCEP', 'CEP inválido.', ''),
    ('Company.Error.InvalidStreet1', 'Endereço inválido.', ''),
    ('Company.Error.InvalidState', 'Estado inválido.', ''),
    ('Company.Error.InvalidNeighborhood', 'Bairro inválido.', ''),
    ('Company.Error.AddressDosentExists', 'Endereço não encontrado.', ''),
    ('Customer.Error.InvalidEmail', 'E-mail inválido.', ''),
    ('Customer.Error.CustomerExists', 'Já existe um usuário com este e-mail ou CPF.', ''),
    ('Customer.Error.CustomerNotFound', 'Usuário não encontrado.', ''),
    ('Customer.Link.Activation', 'http://127.0.0.1:8089/console/activation?token=', 'Link that activates an invited user'),
    ('CentralImplantation.SupportCustomers', '', 'Ids of the implantation support customers, comma separated'),
    ('Slack.Webhook.Contracts', 'http://127.0.0.1:8089/slack/contracts', 'Slack incoming webhook of the contract news'),
    ('NFSe.Recife.Url', 'http://127.0.0.1:8089/nfse/recife', 'Recife NFS-e web service (GerarNfse)'),
    ('MongoUrl.27000', 'mongodb://127.0.0.1:27000', 'MongoDB of the general data and of the companies on port 27000'),
    ('MongoUrl.27001', 'mongodb://127.0.0.1:27001', 'MongoDB of the companies on port 27001'),
    ('MongoUrl.27002', 'mongodb://127.0.0.1:27002', 'MongoDB of the companies on port 27002'),
    ('MongoUrl.27003', 'mongodb://127.0.0.1:27003', 'MongoDB of the companies on port 27003'),
    ('MongoUrl.27004', 'mongodb://127.0.0.1:27004', 'MongoDB of the companies on port 27004'),
    ('MongoUrl.27005', 'mongodb://127.0.0.1:27005', 'MongoDB of the companies on port 27005'),
    ('CEP.Url.RepublicaVirtual', 'http://127.0.0.1:8089/web_cep.php?cep={0}&formato=xml', 'CEP look-up (webservicecep XML)'),
    ('CEP.Url.ViaCep', 'http://127.0.0.1:8089/ws/{0}/xml', 'CEP look-up V2 (xmlcep XML)'),
    ('EldeRen.PayrollService.Host', '127.0.0.1:8089', 'Host (and port) of the payroll service the sheets are sent to'),
    ('PrinetecAuthKey.Server', 'http://127.0.0.1:8089/prinetec/api', 'Credential API of the NF-e emitter'),
    ('PrinetecAuthKey.Ixvetec.AuthKey', 'local-prinetec-key', 'Authorization key of the credential API');
