/*
 * Gathers the program's fixed texts, meaning dialog messages, menu and button captions, report
 * names, status lines and log prefixes, as static string properties on one static class so wording
 * can be edited in one place. Each property is expression-bodied and returns a string literal, so
 * there is no setter, no shared mutable state and no call order to respect. Most texts are
 * Portuguese and a few are English. Values containing {0} or {1} are composite format strings for
 * string.Format. Values ending in a colon, comma, space or newline, or starting in lower case, are
 * fragments that only read correctly when other text is joined to them.
 */
namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// Being static, the class cannot be instantiated, and members are read as MessageCenter.Name.
    /// Because they are properties and not const fields, their values are not copied into other
    /// assemblies at compile time, so a text change only needs this assembly rebuilt. They also
    /// cannot appear where C# demands a constant, such as attribute arguments or switch case
    /// labels.
    /// </summary>
    public static class MessageCenter
    {
        public static string MessageFailedUpdate => "Failed in Checking for Software Update";
        /// <summary>
        /// Ends with '&gt;' and no trailing space, so any detail joined directly after it follows
        /// the arrow with no gap unless that detail starts with a space.
        /// </summary>
        public static string MessageErroDataTable => "Error: Get Data Table >";
        /// <summary>
        /// This and the next four texts each describe a distinct login or account condition as a
        /// complete sentence without placeholders, so they can be shown exactly as returned.
        /// </summary>
        public static string MessageLoginInvalid => "Login inválido, por favor tente novamente.";
        public static string MessageUserInactive => "Usuário inativo. Solicite a ativação para o administrador da conta.";
        public static string MessageUserDeleted => "Usuário removido. Solicite um novo usuário para o administrador da conta.";
        /// <summary>
        /// The support contact is written inside this literal and again in the limit message below;
        /// nothing shares it, so both literals must be edited together if it changes.
        /// </summary>
        public static string MessageSuspendedAccount => "Conta temporariamente suspensa. Entre em contato com o suporte pelo site: www.portal-fiscal.example";
        public static string MessageLimitExceded => "Conta excedeu os limites de uso. Por favor entre em contato com o suporte pelo site: www.portal-fiscal.example";
        /// <summary>
        /// Both upload texts end with a colon and a space so that appended exception text reads as
        /// the cause. The second adds a label in parentheses, which keeps the two failure points
        /// distinguishable in logs.
        /// </summary>
        public static string MessageUploadError => "Error no webservice de enviar XML: ";
        public static string MessageUploadError2 => "Error no webservice de enviar XML(sending.SaveXMLNfes): ";
        #region RoboCopy
        /// <summary>
        /// The 15-day lead time is fixed inside the literal, so this wording does not follow any
        /// configurable interval and must be edited by hand if that interval changes.
        /// </summary>
        public static string MessageNotify15DaysWillExpire => "Comunicado. Faltam 15 dias para o seu certificado vencer!";
        /// <summary>
        /// Only a single future-tense verb and not a sentence; it is a fragment meant to be placed
        /// inside longer text. Its past-tense counterpart sits in the expired group below.
        /// </summary>
        public static string MessageNotifyWillExpire => "vencerá";
        public static string MessageNotifyDangerWillExpire => "Atualize o certificado e evite o interrompimento dos downloads dos xml's.";


        /// <summary>
        /// Mirrors the 15-day trio above for a certificate that has already expired: a headline, a
        /// single-verb fragment and an advice line. Keeping the two trios parallel keeps the
        /// notices consistent.
        /// </summary>
        public static string MessageNotifyExpired => "Comunicado. Seu certificado venceu!";
        public static string MessageNotifyExpiredCert => "venceu";
        public static string MessageNotifyDangerExpired => "Atualize o certificado para normalizar os downloads dos xml's.";

        #endregion
        public static string MessageCertificateAvailable => "Certificado(s) Digital(is) disponível(is)";
        public static string MessageSelectCertificate => "Selecione o Certificado Digital para uso no aplicativo";
        /// <summary>
        /// {0} takes the CNPJ text, for example string.Format(MessageCnpjPrestadorDuplicity, "X")
        /// returns "Cnpj X já esta cadastrado!". A call with no argument throws FormatException
        /// because the slot has nothing to fill it.
        /// </summary>
        public static string MessageCnpjPrestadorDuplicity => "Cnpj {0} já esta cadastrado!";
        /// <summary>
        /// Fixed English description with no placeholder, so any error detail has to be
        /// concatenated after it rather than formatted into it.
        /// </summary>
        public static string MessageSendXmlToBase => "SendingTheXMLToDataBase Method: in sending the data to SQLite. OnChanged event";
        /// <summary>
        /// This text and the next both end with ': ', so the exception message or path joined after
        /// them reads as the reason for the failed move.
        /// </summary>
        public static string MessageErrorSaveFile => "Error in save the file in succes folder and remove the file from current destination: ";
        public static string MessageErrorSaveFile2 => "Error in move the file from current destination to success folder: ";
        /// <summary>
        /// {0} takes the directory path. A near-identical text exists in the general settings group
        /// further down; the two are independent properties, and editing one leaves the other
        /// unchanged.
        /// </summary>
        public static string MessageErroSaveDirectory => "Não foi possível salvar as alterações. Directório '{0}' é inválido ou não existe.";
        /// <summary>
        /// This text and the three after it only word the folder rules: the cloud XML folder must
        /// differ from the sent-files folder, and the upload and monitoring folders must differ
        /// from the download folders. No path comparison happens in this class.
        /// </summary>
        public static string MessageErrorSaveFolder => "A pasta Xml para Nuvem deve ser diferente da pasta que armazenará os arquivos enviados.";
        public static string MessageErrorDifferentFolderCloud => "A pasta de Download diferente da pasta Xml para Nuvem";
        public static string MessageErrorSaveUploadFolder => "A Pasta de Upload do Cofre deve ser diferente das pastas de Downloads do NF-e IXVETEC.";
        public static string MessageErrorSaveRoboCopyFolder => "A Pasta de Monitoramento (RoboCopy) do Cofre deve ser diferente das pastas de Downloads do NF-e IXVETEC.";
        /// <summary>
        /// Announces a restart; the settings group further down has its own restart statement and a
        /// yes/no restart question as separate texts.
        /// </summary>
        public static string MessageOpenProgram => "O programa será reinicializado para validar as alterações.";
        public static string MessageStatusUploadName => "Status de Upload";
        public static string MessageNfeName => "IXVETEC App";
        public static string MessageSearchAdvanced => "Pesquisa avançada de NF-e";
        public static string MessageFolderSendXml => "Pasta para Enviar XML's";
        public static string MessageSettings => "Configurações";
        public static string MessageExit => "Sair";
        public static string MessageDelete => "Deletar";
        /// <summary>
        /// Phrased as a yes/no question, so it fits a prompt with two answers and not a plain
        /// notice.
        /// </summary>
        public static string MessageErroSelectFolder => "Você ainda não escolheu uma pasta para monitoramento. Deseja escolher uma pasta agora?";
        /// <summary>
        /// This text and the next differ only after the dash, giving the two states of a single
        /// connection label.
        /// </summary>
        public static string MessageCofreNotConected => "IXVETEC - Não conectado";
        public static string MessageCofreConected => "IXVETEC - Conectado";
        public static string LoadFiles => "Carregar mais arquivos..";
        public static string MessageNotFileFound => "Nenhum arquivo encontrado";
        public static string MessageViewMoreResult => "Mostrar mais resultados";
        public static string MessageQuestionDeleteItemSlected => "Tem certeza que deseja remover os itens selecionados?";
        #region Informacoes Sobre
        public static string MessageListMore => "Listar mais ...";
        /// <summary>
        /// The texts from here to the end of this region form one updater vocabulary: menu items,
        /// button captions and state names for checking, downloading, installing and failing an
        /// update.
        /// </summary>
        public static string MessageAlreadyUpToDate => "Última versão do APP Ixvetec já está instalada.";
        public static string MessageCancelCheckingMenu => "Cancelar";
        public static string MessageCancelUpdatingMenu => "Cancelar Update";
        public static string MessageCheckForUpdatesMenu => "Verificar por atualizações";
        public static string MessageChecking => "Verificando";
        public static string MessageCloseButton => "Fechar";
        public static string MessageDownloading => "Baixando";
        public static string MessageFailedToCheck => "Falha na verificação";
        public static string MessageFailedToDownload => "Falha no download";
        public static string MessageFailedToExtract => "Falha na instalação";
        public static string MessageHideMenu => "Esconder menu";
        public static string MessageInstallOnNextStart => "Instalar na próxima iniciação";
        public static string MessageInstallUpdateMenu => "Instalar atualizações";
        public static string MessageStopChecking => "Parar de verificar";
        public static string MessageStopDownloading => "Parar o Download";
        public static string MessageSuccessfullyUpdated => "Atualizado com sucesso";
        public static string MessageTryAgainLater => "Tentar novamente mais tarde";
        public static string MessageTryAgainNow => "Tentar novamente";
        public static string MessageUpdateAvailable => "Atualização disponível";
        public static string MessageUpdateFailed => "Falha na atualização";
        public static string MessageUpdateNowButton => "Atualizar agora";
        public static string MessageViewChangesMenu => "Ver alterações";
        public static string MessageProgramUpdated => "O programa já está atualizado.";
        public static string MessageWithoutDownload => "Nenhum download no momento";
        #endregion
        #region Autenticidade XMLs
        public static string MessageErroExecution => "Ocorreu um erro na execução. Por favor tente novamente.";
        /// <summary>
        /// {0} receives the error detail, which is placed after the closing 'Erro:' so the user
        /// sees the generic advice first.
        /// </summary>
        public static string MessageErroExecution2 => "Ocorreu um erro na execução.  Por favor tente novamente ou entre em contato com o suporte. Erro: {0}";
        /// <summary>
        /// The \n escape splits the text into two lines when displayed; the second line tells the
        /// user where the running instance's icon is.
        /// </summary>
        public static string MessageProgramExecuted => "O Programa já se encontra em execução.\nVerifique o ícone do programa ao lado do relógio do windows.";
        /// <summary>
        /// Ends with ': ' so the error text concatenated after it follows directly.
        /// </summary>
        public static string MessageErrorExecution => "Erro na execução, favor informar o erro ao administrador: ";
        /// <summary>
        /// {0} takes the list of hosts. The literal puts a period right after the slot, so a list
        /// that already ends in a period would produce two.
        /// </summary>
        public static string MessageErrorVerifyInternet => "Conexão sem sucesso. Verifique sua conexão com a internet e/ou verifique com o administrador da rede se os seguintes hosts estão liberados: {0}.";
        public static string MessageSuccessAutenticidade => "Relatório de Autenticidade gerado com sucesso!";
        /// <summary>
        /// Extends the plain success text above with a line break and a heading for invalid access
        /// keys. Its final \n makes the first key joined after it start on a new line.
        /// </summary>
        public static string MessageSuccessAutenticidade2 => "Relatório de Autenticidade gerado com sucesso!\n Chave(s) de Acesso inválida(s): \n";
        public static string AutenticName => "Autenticidade";
        /// <summary>
        /// This report-name prefix and the three after it end with ' - ', so text concatenated
        /// after them, for example a date or a name, is set off by a dash.
        /// </summary>
        public static string NameReportAutentic => "Relatório Autenticidade - ";
        public static string NameReportAutenticCfe => "Relatório Autenticidade CFe - ";
        public static string NameReportAutenticNfe => "Relatório Autenticidade NF-e - ";
        public static string NameReportAutenticCte => "Relatório Autenticidade CT-e - ";
        /// <summary>
        /// Lists the four choices the user can pick between; the wording has to change if a
        /// document type is added or removed.
        /// </summary>
        public static string MessageSelectOption => "Selecione uma Opção (NF-e, CT-e, CF-e ou Todos)";
        public static string MessageNoKeySelected => "Nenhuma Chave Adicionada!";
        #endregion
        #region Consulta Cnpj
        public static string MessageSuccessConsultCnpj => "Consulta Realizada com sucesso!";
        public static string NameReportConsultCnpj => "Relatório de CNPJs Consultados";
        #endregion
        #region Gerar Danfe
        public static string GenerateDanfe => "Gerar DANFES";
        public static string GenerateDanfeSuccess => "DANFES gerados com sucesso!";
        #endregion
        #region Gerar Dacte
        public static string GenerateDacte => "Gerar DACTES";
        public static string GenerateDacteSuccess => "DACTES gerados com sucesso!";
        #endregion
        #region Common
        public static string SelectXml => "Selecionar Xml";
        public static string SelectFolder => "Selecionar Pasta";
        public static string SelectFile => "Por favor selecione um arquivo";
        public static string SelectFolderv2 => "Por favor selecione uma pasta";
        /// <summary>
        /// This pair of required-input errors and the two extension prompts below carry no
        /// placeholder, so they are shown as returned.
        /// </summary>
        public static string MessageErrorRequiredFile => "Erro: é necessário escolher uma arquivo antes de continuar.";
        public static string MessageErrorRequiredFolder => "Erro: é necessário escolher uma pasta antes de continuar.";
        public static string MessageErrorRequiredFileXml => "Por escolha um arquivo com final .xml";
        public static string MessageErrorRequiredFileTxt => "Por escolha um arquivo com final .txt";
        #endregion
        #region Planilhas
        public static string NameReportEvents => "Relatório de Eventos";
        #endregion
        #region Manifestação
        public static string NameReportLog => "Relatório de xml baixados";
        public static string NameReportCertificates => "Relatório de certificados cadastrados";
        public static string MessageSelectCertificateBeforeAddKey => "Por favor, selecione um certificado antes de adicionar as Chaves de NF-e";
        public static string MessageInformXmlKey => "Por favor, informe uma ou mais chaves de NF-es.";
        /// <summary>
        /// {0} is the count and {1} the list, in that order. For example
        /// string.Format(MessageXmlKeyInvalid, 2, "A\r\nB") returns "2 chaves informadas são
        /// inválidas: " followed by a line break, a space and then A and B on separate lines.
        /// </summary>
        public static string MessageXmlKeyInvalid => "{0} chaves informadas são inválidas: \r\n {1}";
        /// <summary>
        /// No noun follows {0}, so the argument has to be the whole subject of the sentence.
        /// Passing "3 chaves" yields "3 chaves foram adicionadas a fila de download com sucesso!".
        /// </summary>
        public static string MessageXmlKeyAdded => "{0} foram adicionadas a fila de download com sucesso!";
        public static string MessageOnlyManifastation => "Apenas sem manifestação";
        public static string Manifastation => "Manifestação";
        public static string MessageConfirmManifastation => "As NF-es selecionadas serão Manifestadas! Deseja realmente executar a Manifestação?";
        public static string MessageSelectCertificateBeforeAddKeyV2 => "Por favor, selecione um certificado para a Chave: {0}.";
        /// <summary>
        /// This text and the length rule below both take the access key as {0}, so the user can
        /// tell which key's justification needs attention.
        /// </summary>
        public static string MessageJustifyToConfirm => "Por favor escreva uma justificação de operação não realizada para a NF-e chave: {0}";
        /// <summary>
        /// The 15 and 255 character bounds exist here only as wording. A 14-character justification
        /// falls below the stated minimum, and a 256-character one exceeds the maximum.
        /// </summary>
        public static string MessageJustifyToConfirmV2 => "O campo Justificativa deve ter no mínimo 15 caracteres e no máximo 255 para a chave: {0}";
        public static string MessageCertificateNotFoundToCnpj => "Não foi encontrado certificado para o CNPJ: {0}";
        public static string MessageCertificateToCnpjExpirate => "O certificado para o CNPj: {0}, expirou.";
        /// <summary>
        /// Uses \n for line breaks and \" for embedded quotes. The three colours named in it,
        /// green, red and yellow, match the three outcomes the sentence describes.
        /// </summary>
        public static string MessageErrorManifestation => "Ocorrerão alguns erros durante o processamento:\n As NF-es que foram processadas normalmente estão em verde.\n As NF-es com erro estão em vermelho.\n As NF-es em amerelo retornaram \"Evento Registrado, mas não vinculado a NF-e\"";
        public static string NameRportManifestation => "Relatório-Manifestação";
        public static string WorkSheetNameManifestation => "Relatório de xml manifestados";
        public static string AddKey => "Adicionar Chave";
        public static string UpdateList => "Atualizar listagem";
        #endregion
        #region Certificado
        public static string MessageSelectCertificateCnpj => "Por favor selecione o certificado do CNPJ";
        public static string MessageSelectFileType => "Por favor selecione pelo menos um tipo de arquivo (NF-e, CTe ou NFS-e)";
        public static string MessageInformEmailValid => "Por favor, informe um e-mail válido.";
        public static string MessageCertificateRegistredSuccess => "Certificado cadastrado com sucesso!";
        public static string MessageCertificateEditedSuccess => "Certificado editado com sucesso!";
        /// <summary>
        /// This text and the next take the certificate's name or error as {0} inside the sentence,
        /// before the retry advice.
        /// </summary>
        public static string MessageErrorSaveCertificate => "Ocorreu um erro ao tentar salvar o certificado: {0}. Por favor tente novamente.";
        public static string MessageErrorUpdateCertificate => "Ocorreu um erro ao tentar atualizar o certificado: {0}. Por favor tente novamente.";
        public static string MessageErrorCertificateInvalid => "O CNPJ/CPF Informado é inválido.";
        public static string MessageErrorNameCertificate => "Por favor informe o nome do certificado.";
        /// <summary>
        /// Rejects .cer and asks for .pfx or .p12. A .cer file holds only the public certificate,
        /// while PKCS#12 files (.pfx/.p12) can carry the private key that signing and authenticated
        /// requests need.
        /// </summary>
        public static string MessageErrorTypeCertificateInvalid => "O formato .cer é inválido, por favor escolha um arquivo com formato .pfx ou .p12";
        /// <summary>
        /// {0} receives the expiry date, already formatted; the literal adds no date format of its
        /// own.
        /// </summary>
        public static string MessageErrorCertificateExpired => "O Certificado escolhido expirou no dia {0}";
        /// <summary>
        /// Ends with 'Erro: ', so the exception message is concatenated after it.
        /// </summary>
        public static string MessageErrorCertificateInvalidOrNotExists => "Certificado inválido ou não encontrado! Erro: ";
        public static string MessageInscMunicRquired => "Inscrição municipal obrigatória.";
        public static string MessageNumNfseRquired => "Número da NFS-e Obrigatório";
        public static string MessageNameCertificateRquired => "Nome do certificado Obrigatório.";
        public static string MessagePasswordRquired => "Senha obrigatória.";
        public static string MessageProviderServiceRequired => "Obrigatório cadastrar um CNPJ de prestador de Serviço, caso não queira cadastrar um cnpj desmarque a opção SERVIÇO TOMADO";
        /// <summary>
        /// A long confirmation question that warns about extra consumption before proceeding; it
        /// pairs with the short caption on the next line.
        /// </summary>
        public static string MessageResetConsult => "Essa função Resetar Consulta direciona o programa para listar notas que possivelmente já foram baixadas, essa rotina pode gerar consumo excessivo ou bônus ao seu pacote contratado, deseja continuar?";
        public static string ResetConsult => "Resetar Consulta";
        public static string MessageCnpjRequired => "Cnpj Obrigatório.";
        public static string MessageErrorGetCertificate => "Erro ao tentar localizar o certificado pelo CNPJ.";
        public static string MessageCertificateUpdateSuccess => "Certificado atualizado com sucesso!";

        public static string MessageInvalidCnpj => "O CNPJ {0} é inválido.";
        public static string MessageNotDownloadCte => "Ainda não baixamos CT-es sem certificado.";
        #endregion
        #region Busca Individual Nf
        public static string MessageInformKeyValid => "Por favor, informe uma ou mais chaves de NF-es e/ou CT-es válidas.";
        public static string MessageInformKeyNFCeValid => "Por favor, informe uma ou mais chaves de NFC-es válidas.";
        /// <summary>
        /// Uses \r\n\r\n pairs to separate paragraphs, so it is meant for a multi-line display; it
        /// has no placeholder, and the whole notice is fixed text.
        /// </summary>
        public static string MessageNfcePortalUnavailable => "Prezado Cliente,\r\n\r\nO portal de download de NFC-e está indisponível desde o dia 16/12/2019, por esse motivo a IXVETEC no momento está sem efetuar o download desse tipo de arquivo. Assim que for retornado à disponibilidade no portal, o download também voltará a sua normalidade.\r\n\r\nDesde já colocamos os recursos de sincronismo por pasta, e-mail, ou API à disposição. Instruções sobre estas ferramentas poderão ser solicitadas aos nossos consultores pelo chat on-line.";

        /// <summary>
        /// This text and the next four start in lower case and carry no placeholder, so each reads
        /// as a sentence only when a count or list is placed before it. The first three end in \r\n
        /// so the listed keys start on a new line.
        /// </summary>
        public static string MessageInvalidKey => "chaves informadas são inválidas: \r\n";
        public static string MessageInvalidKeyWithoutCert => "chaves informadas não possuem certificado cadastrado: \r\n";
        public static string MessageInvalidUfKey => "chaves informadas não estão entre as UFs atendidas: \r\n";
        public static string MessageKeyAddedWithSuccess => "chaves foram adicionadas a fila de download com sucesso!";
        public static string MessageKeyDownloaded => "chaves já foram baixadas anteriormente!";
        #endregion
        #region Banner Novidades
        public static string MessageXmlProcessed => "Xmls processados...";
        /// <summary>
        /// The literal has no $ prefix, so the brace token stays in the returned text exactly as
        /// written. Because it is not a numbered slot, passing this value to string.Format as the
        /// format string throws FormatException.
        /// </summary>
        public static string UrlImageBanner => "https://cdn.banners.example/images/banners-versions/release-{Versions[PositionSelect]}.jpg";
        public static string UrlTxtBanner => "https://cdn.banners.example/images/banners-versions/releases.txt";
        #endregion
        #region Mech 
        public static string MessageCnpjAddedInMachine => "CNPJ do Certificado já foi cadastrado nessa máquina.";
        public static string MessageErrorEditedCertificate => "Erro ao tentar editar o certificado. Por favor tente mais tarde.";
        #endregion

        #region Iniciando Downloads
        /// <summary>
        /// Contact details are embedded in the literal, so updating them means editing this text
        /// directly.
        /// </summary>
        public static string MessageCertificateRuralCpfOff => "Certificado de Produtor Rural (CPF) não está habilitado para esse usuário. Entre em contato com o nosso Comercial no telefone (11) 0000-0000 ou no nosso chat (www.portal-fiscal.example).";
        public static string MessageStartingConsultAutomatic => "Iniciando consulta automática das NF-es...";
        public static string MessageWaitConsultCertificate => "Aguardando para consultar certificados...";
        public static string MessageConsultPaused => "Consulta Pausada, ative em configurações";
        public static string MessageConsultNfeCertificate => "Consultando NF-es do Certificado:";
        public static string MessageErrorConsultConsult => "Erro na Consulta:";
        /// <summary>
        /// {0} takes the A3 error detail and is followed by two dots, matching the trailing dots of
        /// other progress lines in this group.
        /// </summary>
        public static string MessageErrorConsultConsultA3 => "Erro na consulta A3: {0}..";
        public static string MessageXmlSavedSuccess => "Xml Chave '{0}' salvo com sucesso...";
        /// <summary>
        /// The key in {0} is followed by '...' inside the quotes, so the argument appears with an
        /// ellipsis after it.
        /// </summary>
        public static string MessageAddKeyQueueDownload => "Add Chave '{0}...' a fila de download...";
        public static string MessageConsultCertificateA3 => "Consultando NF-es do Certificado A3...";
        /// <summary>
        /// This text and the next are built to be joined: the second starts with ' | '. With 10 and
        /// 3 the result is "Total de Certificados: 10 | Consultando Agora: 3".
        /// </summary>
        public static string MessageCertificateTotal => "Total de Certificados: {0}";
        public static string MessageCertificateSimultaneous => " | Consultando Agora: {0}";

        #endregion

        #region Configuracoes
        public static string MessageSelectCertificateRmove => "Por favor, clique no certificado que deseja remover";
        /// <summary>
        /// {0} is the certificate name and {1} its CNPJ; swapping the arguments would swap them in
        /// the question.
        /// </summary>
        public static string MessageConfirmCertificateRmove => "Tem certeza que deseja remover o certificado {0}, CNPJ: {1}";
        public static string MessageSaveSuccess => "Salvo com sucesso!";
        public static string MessageSelectDate => "Selecione uma data para o lembrete de download.";

        #region Geral

        /// <summary>
        /// {0} is the rejected directory; this is a separate property from the near-identical text
        /// near the top of the class.
        /// </summary>
        public static string MessageErrorSaveDirectoryInvalid => "Não foi possível salvar as alterações. Directório '{0}' inválido ou não existe.";
        public static string MessageErrorSaveEmailInvalid => "Não foi possível salvar as alterações. O e-mail '{0}' é inválido.";
        /// <summary>
        /// {0} echoes the typed value that failed to parse as a number, for example 'abc'.
        /// </summary>
        public static string MessageErrorSaveConsultTimeInvalid => "Não foi possível salvar as alterações. O Intervalo de consulta '{0}' é um número inválido.";
        /// <summary>
        /// The interval bounds live only in this wording: at least 60 minutes and at most 1440, and
        /// 1440 / 60 = 24 hours, as the maximum text states.
        /// </summary>
        public static string MessageErrorSaveConsultTimeMinInvalid => "Não foi possível salvar as alterações. O Intervalo de consulta tem que ser no mínimo de 60 minutos.";
        public static string MessageErrorSaveConsultTimeMaxInvalid => "Não foi possível salvar as alterações. O Intervalo de consulta tem que ser no máximo de 1440 minutos(24 horas).";

        #endregion

        #region Layout
        /// <summary>
        /// From here to the restart texts, each document type gets an 'empty' text and an 'invalid'
        /// text, so a validator can report the two cases separately.
        /// </summary>
        public static string MessageErrorSaveChangeOrganizationNfe => "Não foi possível salvar as alterações. A Organização das NF-es digitada é inválida.";
        public static string MessageErrorSaveOrganizationEmpytNfe => "A Organização das NF-es não pode ser vazio.";
        public static string MessageErrorSaveOrganizationEmpytNfeProcuration => "A Organização das NF-es de procuração não pode ser vazio.";
        public static string MessageErrorSaveChangeOrganizationNfeProcuration => "Não foi possível salvar as alterações. A Organização das NF-es de procuração digitada é inválida.";
        public static string MessageErrorSaveChangeOrganizationCte => "Não foi possível salvar as alterações. A Organização dos CT-es digitada é inválida.";
        public static string MessageErrorSaveChangeOrganizationCteProcuration => "Não foi possível salvar as alterações. A Organização das CT-es de procuração digitada é inválida.";
        public static string MessageErrorSaveOrganizationEmpytCte => "A Organização dos CT-es não pode ser vazio.";
        public static string MessageErrorSaveOrganizationEmpytCteProcuration => "A Organização das CT-es de procuração não pode ser vazio.";
        public static string MessageErrorSaveOrganizationDanfeEmpty => "A Organização dos Danfes não pode ser vazio";
        public static string MessageErrorSaveChangeOrganizationDanfe => "Não foi possível salvar as alterações. A Organização dos Danfes digitada é inválida.";
        public static string MessageErrorSaveChangeOrganizationDacteEmpty => "A Organização das Dactes não pode ser vazio.";
        public static string MessageErrorSaveChangeOrganizationDacte => "Não foi possível salvar as alterações. A Organização das Dactes digitada é inválida.";
        public static string MessageErrorSaveChangeOrganizationNfsePrestEmpty => "A Organização das NFS-e não pode ser vazio.";
        public static string MessageErrorSaveChangeOrganizationNfsePrest => "Não foi possível salvar as alterações. A Organização das NFS-e digitada é inválida.";
        public static string MessageErrorSaveChangeOrganizationNfseTomEmpty => "A Organização das Dactes não pode ser vazio.";
        public static string MessageErrorSaveChangeOrganizationDNfseTom => "Não foi possível salvar as alterações. A Organização das NFSe digitada é inválida.";
        public static string MessageErrorSaveChangeOrganizationEventEmpty => "A Organização dos Eventos não pode ser vazio.";
        public static string MessageErrorSaveChangeOrganizationEvent => "Não foi possível salvar as alterações. A Organização dos Eventos digitada é inválida.";

        public static string MessageNotResetIxvetec => "As alterações de layout, só serão atualizadas após reiniciar o aplicativo!";
        /// <summary>
        /// Phrased as a yes/no question, unlike the statement above it that only announces the
        /// restart.
        /// </summary>
        public static string MessageResetIxvetec => "Para aplicar as configurações é necessário reiniciar o programa. Deseja reiniciar agora?";
        /// <summary>
        /// English and identical to the message SQLite reports for a corrupt database file, unlike
        /// the user-facing Portuguese around it; changing even its case or spacing would make it
        /// differ from that message.
        /// </summary>
        public static string MessageErrorDataBaseDisk => "database disk image is malformed";
        /// <summary>
        /// {0} receives the error detail, placed after the colon.
        /// </summary>
        public static string MessageErrorMountingWithoutCertificate => "Erro ao montar sem certificado: {0}";
        public static string CteAuthorized => "CT-e Autorizado";

        /// <summary>
        /// This caption and the next are the two states of one expand/collapse toggle.
        /// </summary>
        public static string MessageMoreOptions => "Mais opções...";
        public static string MessageLesserOptions => "Menos opções...";
        #endregion
        #region Certificados
        public static string MessageErrorRequestTestCertificate => "Não foi possível fazer uma requisição de teste com esse certificado";
        /// <summary>
        /// {0} and {1} are separated by a \n, so the second value starts on its own line. The V2
        /// variant below keeps only the first slot.
        /// </summary>
        public static string MessageErrorSelectCertificate => "Erro tentar escolher o certificado. Mensagem: {0} \n {1}";
        public static string MessageErrorSelectCertificateV2 => "Erro tentar escolher o certificado. Mensagem: {0}";
        public static string MessageRequiredSelectTypeFile => "Por favor selecione pelo menos um tipo de arquivo (NF-e ou CTe ou NFSe)";
        /// <summary>
        /// {0} holds the underlying message; the V2 text below is the same advice without the slot.
        /// </summary>
        public static string MessageErrorReadCertificate => "Erro ao tentar ler certificado. Por favor, verifique se o certificado e/ou senha são válidos. Mensagem: {0}";
        public static string MessageErrorReadCertificateV2 => "Erro ao tentar ler certificado. Por favor, verifique se o certificado e/ou senha são válidos.";
        public static string MessageNoneCnpjRegistred => "Nenhum Cnpj Cadastrado.";
        #endregion
        #endregion

        #region Downloads

        #region Xml
        public static string MessageStartingDownloadNfePending => "Iniciando Download das NF-es pendentes...";
        public static string MessageWaitingForNextProcessing => "Aguardando próximo processamento...";
        public static string MessageAddedKeyForDownload => "Adicionando chave '{0}' para download...";
        public static string MessageWDownloadPaused => "Download Pausado, ative em configurações";
        public static string MessageDownloadingXmlKey => "Baixando Xml chave '{0}'...";
        public static string MessageCertificateCnpjExpired => "O certificado do CNPJ: {0}, expirou";
        /// <summary>
        /// The limit of 5 attempts is written into the text, so it does not change if a retry count
        /// is configured differently.
        /// </summary>
        public static string Message5Attempts => "Erro: Mais de 5 tentativas de Download sem sucesso. O site da Fazenda pode estar inconsistente ou a conexão com a internet";
        public static string MessageCertificateNotFound => "Certificado não encontrado";
        public static string MessageCertificateNotFoundV2 => "Erro: Certificado não encontrado para chave  nº '{0}'..";
        /// <summary>
        /// {0} carries the error; the text then states that the note was moved to the log.
        /// </summary>
        public static string MessageNfMoveLog => "Erro: '{0}'. Nota movida para o log..";
        /// <summary>
        /// This text and the next two end in ', ' and the fourth starts in lower case, so any one
        /// of the first three joined with the fourth forms a full sentence, for example "O período
        /// de uso do sistema expirou, por favor entre em contato com nosso suporte.".
        /// </summary>
        public static string MessageAcessSuspended => "O acesso a essa conta está suspenso, ";
        public static string MessageLimitExcededV2 => "Essa conta excedeu os limites de download, ";
        public static string MessageTestOver => "O período de uso do sistema expirou, ";
        public static string MessageContactSuporte => "por favor entre em contato com nosso suporte.";
        public static string MessageErrorDownload => "Erro no download: {0}..";
        public static string MessageDownloadPaused => "O Download de Xml's foi pausado porque a pasta para salvar as NF-es não foi informada. Certifique-se de que o problema foi resolvido e ative novamente o download no menu de 'Configurações'.";
        /// <summary>
        /// English, and it ends with 'Error:' and no trailing space, so the appended detail needs
        /// its own leading space.
        /// </summary>
        public static string MessageErrorDownloadProblemsFazenda => "The xml downloaded from fazenda but had problems to save. Error:";
        /// <summary>
        /// A lower-case fragment with no key slot; the key or file name has to be concatenated
        /// before it.
        /// </summary>
        public static string MessageXmlSavedSuccessV2 => "salvo com sucesso...";
        #endregion Xml
        #region NFS-e
        /// <summary>
        /// One required-field text per NFS-e query input, meaning CNPJ, municipal registration,
        /// date range, password and number range, so each missing field can be named on its own.
        /// </summary>
        public static string CnpjRequiredNfse => "Cnpj obrigatório.";
        public static string InscMunicRequiredNfse => "Inscrição municipal obrigatório.";
        public static string StartDateRquiredNfse => "Data inicial obrigatório.";
        public static string EndDateRquiredNfse => "Data final obrigatório";
        public static string PasswordRquiredNfse => "Senha obrigatório";
        public static string NumStartRquiredNfse => "Nº da NFS-e Inicial obrigatório.";
        public static string NumEndRquiredNfse => "Nº da NFS-e Final obrigatório.";
        /// <summary>
        /// {0} takes the CNPJ whose municipal registration is blank.
        /// </summary>
        public static string MessageInsMunicEmpty => "Inscrição municipal do CNPJ '{0}' não foi preenchida.";
        public static string MessageReturnEmptyNfse => "A consulta não retornou resultado.";
        public static string MessageDownloadNfse => "Baixando Xml de NFS-e do cnpj '{0}'";
        #endregion
        #region Download XML
        public static string MessageToolTipTitle => "NF-e IXVETEC: Lembrete Download dos Xml's";
        /// <summary>
        /// {0} receives the day shown to the user. The text uses \n for line breaks and \" for the
        /// quoted menu names, which are written in the literal and must match the real menu
        /// captions.
        /// </summary>
        public static string MessageToolTipText => "Hoje é {0}, o que significa que é a hora de baixar suas notas fiscais. Para fazer isso, siga os seguintes passos: \n \n - Vá até a seção \"XMLs >> XMLs com Certificado A3\" \n - Selecione o certificado desejado e clique em \"Escolher\" \n - Digite a senha e clique em \"Iniciar\" \n \nCom essas etapas concluídas, a busca das notas será iniciada. É simples e rápido!";

        /// <summary>
        /// Same title text as the reminder title above but a separate property, so the two can
        /// diverge if one is edited.
        /// </summary>
        public static string MessageNotificateDayToolTipTitle => "NF-e IXVETEC: Lembrete Download dos Xml's";
        /// <summary>
        /// Starts with a space, so it can follow other text without an extra separator.
        /// </summary>
        public static string MessageNotificateDayToolTipText => " Está chegando ao final do mês e você precisa baixar seus XML! Se precisar de ajuda, fale com o nosso suporte.";




        #endregion

        #region NFS-e
        public static string ResponseToolTip1 => "Apenas serão listadas NF-es com Emissão de dias Selecionado até hoje.";
        /// <summary>
        /// The 31-day maximum is fixed in the wording only.
        /// </summary>
        public static string ResponseToolTip2 => "Período máximo de 31 dias.";
        public static string ResponseToolTip3 => "Senha usada para acessar Portal Municipal";
        public static string ResponseToolTip4 => "Marcar 'Cert. de Procuração', significa que as NF-es que serão baixadas nesse  certificado terá sua organização diferenciada (editada em configurações)";
        #endregion

        #region Manifestação
        public static string MessageNFeNotFound => "NF-e não encontrada";
        public static string MessageConfirmManifestation => "Tem certeza que deseja manifestar essa NF-e?";
        public static string MessageSelectOptionManifestation => "Por favor selecione uma opção antes de manifestar a NF-e.";
        public static string MessageManifestationRepeated => "Essa opção de manifestação já foi utilizada para essa NF-e";
        /// <summary>
        /// This text and the next end with a colon and no trailing space, so whatever follows needs
        /// its own leading space or line break.
        /// </summary>
        public static string MessageReturnFazenda => "A Fazenda retornou a mensagem:";
        public static string MessageErrorManifestationV2 => "Ocorreu um erro ao tentar manifestar a NF-e:";
        public static string MessageManifestationSuccess => "NF-e manifestada com sucesso!";

        #region Xml
        public static string MessageNoneEventBound => "Nenhum evento vinculado";
        #endregion
        #endregion

        #region NFC-e
        public static string MessageDangerNfce => "Performance de download depende do portal de NFC-e";
        public static string MessageErrorNfce => "Erro ao tentar baixar as seguintes NFC-es";
        public static string MessageNfceSucessAdd => "Notas adicionadas com Sucesso!";
        public static string MessageSelectCertA3Nfce => "Selecione o Certificado A3, na aba 'Xmls com Cert. A3' ";
        public static string MessageListCertEmptyNfce => "Cadastre um certificado para utilizar a função.";
        /// <summary>
        /// Ends with \r\n\r\n, so the list of supported states concatenated after it starts after a
        /// blank line.
        /// </summary>
        public static string MessageLimitedUfsToDownloadNfce => "No momento realizamos o download dos seguintes\r\nestados.\r\n\r\n";
        #endregion
        #endregion

        #region ConfigSMTP

        public static string MessageSaveErrorConfig => "Erro ao Salvar Configuração!";
        /// <summary>
        /// One empty-field text per SMTP setting, meaning host, port, display name, user name and
        /// password, so a validator can name the exact field that is missing.
        /// </summary>
        public static string MessageEmptyHostNameSmtp => "Campo Host na Configuração do SMTP está Vazio";
        public static string MessageEmptyPortSmtp => "Campo Port na Configuração do SMTP está Vazio";
        public static string MessageEmptyFromSmtp => "Campo From (Display Name) na Configuração do SMTP está Vazio";
        public static string MessageEmptyUserNameSmtp => "Campo Username na configuração do SMTP está Vazio";
        public static string MessageEmptyPasswordSmtp => "Campo Password na Configuração do SMTP está Vazio";


        #endregion

        #region Files (download queue)

        /// <summary>
        /// This text and the two after it end with a colon, so the file name or folder path is
        /// appended directly after it.
        /// </summary>
        public static string MessageNameProblemWithFile => "Problema no nome ou caminho do arquivo:";
        public static string MessageMemoryFull => "Memória insuficiente para concluir o download.";
        public static string MessageDeniedPermissionTxt => "Sem permissão para gravar na pasta:";
        /// <summary>
        /// Subject of the error report e-mail; the CNPJ is appended.
        /// </summary>
        public static string MessageErrorForReport => "Erro no download de arquivos do Cofre - CNPJ ";

        #endregion

    }
}
