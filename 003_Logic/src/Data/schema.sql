-- Schema of Logic's database (CofreEntities and ZalvetiaEntities share it): the tables and columns the services use,
-- then the settings, roles and city codes the code reads. Safe to run again on an existing database.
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
CREATE UNIQUE INDEX IF NOT EXISTS NFSeMunicipioCodesNameUF ON NFSeMunicipioCodes (Name, UF);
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
    ('PrinetecAuthKey.Ixvetec.AuthKey', 'local-prinetec-key', 'Authorization key of the credential API'),
    ('APIVindi.BaseUrl', 'http://127.0.0.1:8089/vindi', 'Vindi billing API'),
    ('Contract.Vindi.IntegrationCode.Branch.10', 'local-vindi-key-recife', 'Vindi API key of the branch (its account)'),
    ('Contract.Vindi.IntegrationCode.Branch.20', 'local-vindi-key-saopaulo', 'Vindi API key of the branch (its account)'),
    ('Contract.Vindi.PlanID.10', '1', 'Vindi plan IXVETEC'),
    ('Contract.Vindi.Cofre.PlanID.10', '2', 'Vindi plan PLANO COFRE'),
    ('Contract.Vindi.Nfe.PlanID.10', '3', 'Vindi plan PLANO NFe'),
    ('Contract.Vindi.Folha.PlanID.10', '4', 'Vindi plan PLANO FOLHA'),
    ('Contract.Vindi.Emissor.PlanID.10', '5', 'Vindi plan PLANO EMISSOR'),
    ('Contract.Vindi.Sped.PlanID.10', '6', 'Vindi plan PLANO SPED'),
    ('Contract.Vindi.CofreIxvetecID.10', '7', 'Vindi product Cofre'),
    ('Contract.Vindi.NFeIxvetecID.10', '8', 'Vindi product NF-e'),
    ('Contract.Vindi.EldeRenID.10', '9', 'Vindi product Folha'),
    ('Contract.Vindi.EmissorIxvetecID.10', '10', 'Vindi product Emissor'),
    ('Contract.Vindi.SpedIxvetecID.10', '11', 'Vindi product Sped'),
    ('Contract.Vindi.ExtraContractsID.10', '12', 'Vindi product Outros'),
    ('Contract.Vindi.PlanID.20', '1', 'Vindi plan IXVETEC'),
    ('Contract.Vindi.Cofre.PlanID.20', '2', 'Vindi plan PLANO COFRE'),
    ('Contract.Vindi.Nfe.PlanID.20', '3', 'Vindi plan PLANO NFe'),
    ('Contract.Vindi.Folha.PlanID.20', '4', 'Vindi plan PLANO FOLHA'),
    ('Contract.Vindi.Emissor.PlanID.20', '5', 'Vindi plan PLANO EMISSOR'),
    ('Contract.Vindi.Sped.PlanID.20', '6', 'Vindi plan PLANO SPED'),
    ('Contract.Vindi.CofreIxvetecID.20', '7', 'Vindi product Cofre'),
    ('Contract.Vindi.NFeIxvetecID.20', '8', 'Vindi product NF-e'),
    ('Contract.Vindi.EldeRenID.20', '9', 'Vindi product Folha'),
    ('Contract.Vindi.EmissorIxvetecID.20', '10', 'Vindi product Emissor'),
    ('Contract.Vindi.SpedIxvetecID.20', '11', 'Vindi product Sped'),
    ('Contract.Vindi.ExtraContractsID.20', '12', 'Vindi product Outros'),
    ('Contract.CompanyDefault.PaymentMethod10', 'bank_slip', 'Vindi payment method of companies with NFS-e'),
    ('Contract.CompanyDefault.WithoutNfse.PaymentMethod10', 'bank_slip', 'Vindi payment method of companies without NFS-e'),
    ('Contract.Vindi.ServiceCode.Branch.10', '0107', 'City service code of the NFe.io service invoices'),
    ('Contract.Vindi.DescriptionPrefix.Branch.10', 'Serviços de armazenamento de documentos fiscais - ', 'Start of the NFe.io service invoice description'),
    ('Contract.CompanyDefault.PaymentMethod20', 'bank_slip', 'Vindi payment method of companies with NFS-e'),
    ('Contract.CompanyDefault.WithoutNfse.PaymentMethod20', 'bank_slip', 'Vindi payment method of companies without NFS-e'),
    ('Contract.Vindi.ServiceCode.Branch.20', '0107', 'City service code of the NFe.io service invoices'),
    ('Contract.Vindi.DescriptionPrefix.Branch.20', 'Serviços de armazenamento de documentos fiscais - ', 'Start of the NFe.io service invoice description'),
    ('Contract.MessageConsole.OnDate', 'Sua fatura vence hoje.', 'Console banner: bill due today'),
    ('Contract.MessageConsole.First', 'Sua fatura com vencimento em {0:dd/MM/yyyy} está em aberto.', 'Console banner: bill late under 20 days'),
    ('Contract.MessageConsole.Second', 'Sua fatura com vencimento em {0:dd/MM/yyyy} está em atraso há mais de 20 dias.', 'Console banner: bill late 20 days or more'),
    ('NfeIO.BaseURL', 'http://127.0.0.1:8089/nfeio', 'NFe.io service invoice API'),
    ('NfeIO.AuthorizationKey', 'api_key=local-nfeio-key', 'NFe.io API key (query string)'),
    ('NFSe.BillDescription', 'Armazenamento de documentos fiscais', 'Discriminacao of the Recife NFS-e'),
    ('NFSe.UrlOfNFSe', 'http://127.0.0.1:8089/nfse/recife/nota?inscricao={0}&nf={1}&cod={2}', 'Page of an NFS-e'),
    ('NFSe.DownloadUrlOfNFSe', 'http://127.0.0.1:8089/nfse/recife/xml?nf={0}&cod={1}', 'XML of an NFS-e'),
    ('NFSe.EmailTextTemplate', '<p>Sua NFS-e: <a href="{0}">{1}</a></p>', 'E-mail text of an NFS-e'),
    ('NFSe.CompanyInscription', '1234567', 'Municipal inscription of the issuer'),
    ('NFSe.ProductServiceCode', '0107', 'ItemListaServico'),
    ('NFSe.CityTributationCode', '010700188', 'CodigoTributacaoMunicipio'),
    ('NFSe.CityCode', '2611606', 'IBGE code of the issuer''s city'),
    ('NFSe.CNPJEmit', '11222333000181', 'CNPJ of the issuer');

-- The roles of Logic.Users.EnumRoles.
INSERT OR IGNORE INTO Roles (RoleID, Name) VALUES (2, 'NormalUser'), (3, 'Administrator'), (4, 'LimitedUser');

-- IBGE codes of the branches' cities (NFS-e).
INSERT OR IGNORE INTO NFSeMunicipioCodes (Name, UF, CodMunicipio) VALUES
    ('Recife', 'PE', 2611606), ('São Paulo', 'SP', 3550308), ('Rio de Janeiro', 'RJ', 3304557),
    ('Belo Horizonte', 'MG', 3106200), ('Fortaleza', 'CE', 2304400), ('Salvador', 'BA', 2927408),
    ('Florianópolis', 'SC', 4205407), ('Porto Alegre', 'RS', 4314902), ('Belém', 'PA', 1501402);
