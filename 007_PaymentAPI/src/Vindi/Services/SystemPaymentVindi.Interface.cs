using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Payment.API.Vindi.Services
{
    public interface ISystemPaymentVindi
    {
        /// <summary>
        /// Obtém ou define a chave de autenticação pela Vindi
        /// </summary>
        string AuthorizationKey { get; set; }

        /// <summary>
        /// Obtém ou define a url base da api da Vindi
        /// </summary>
        string BaseUrl { get; set; }

        /// <summary>
        /// Obtém ou define a resposta emitida pela api da Vindi
        /// </summary>
        string ResponseStr { get; set; }

        #region Vindi Product

        /// <summary>
        /// Listar os Produtos
        /// </summary>
        Task<Data.Product.ProductCollectionResource> GetAllProductAsync(System.String queryId = "");

        /// <summary>
        /// Cadastrar Preço de Produto
        /// </summary>
        Task<Data.Product.ProductSingleResource> PostProductAsync(Data.Product.ProductResourcePost item);

        /// <summary>
        /// Visualizar Produtos e Preços
        /// </summary>
        Task<Data.Product.ProductSingleResource> GetProductAsync(System.String product_id);

        /// <summary>
        /// Edita o Preço de um Produto
        /// </summary>
        Task<Data.Product.ProductSingleResource> PutProductAsync(System.String product_id, Data.Product.ProductResource item);

        #endregion


        #region Vindi Product Items

        /// <summary>
        /// Visualizar Itens de Fatura
        /// </summary>
        Task<Data.ProductItems.ProdItemsSingleResource> GetProdItemsAsync(string id);

        /// <summary>
        /// Editar Itens de Fatura
        /// </summary>
        Task<Data.ProductItems.ProdItemsSingleResource> PutProdItemsAsync(string id, Data.ProductItems.ProdItemsResourcePut item);

        /// <summary>
        /// Remover Itens de Fatura
        /// Não poderão ser removidos itens de fatura referentes a perídodos de ciclo já encerrados.
        /// </summary>
        Task<object> DeleteProdItemsAsync(string id);

        /// <summary>
        /// Cadastrar Itens de Fatura
        /// </summary>
        Task<Data.ProductItems.ProdItemsSingleResource> PostProdItemsAsync(Data.ProductItems.ProdItemsResourcePost item);

        #endregion


        #region Vindi Plan

        /// <summary>
        /// Listar os Planos
        /// </summary>
        Task<Data.Plan.PlansCollectionResource> GetAllPlanAsync(System.String queryId = "");

        /// <summary>
        /// Cadastrar Plano
        /// </summary>
        Task<Data.Plan.PlansSingleResource> PostPlanAsync(Data.Plan.PlansResourcePost item);

        /// <summary>
        /// Visualizar Plano
        /// </summary>
        Task<Data.Plan.PlansSingleResource> GetPlanAsync(System.String plan_id);

        /// <summary>
        /// Editar Plano
        /// </summary>
        Task<Data.Plan.PlansSingleResource> PutPlanAsync(System.String plan_id, Data.Plan.PlansResource item);

        /// <summary>
        /// Editar Plano
        /// </summary>
        Task<Data.Plan.PlansSingleResource> PutPlanAsync(System.String plan_id, Data.Plan.PlansResource item, System.Threading.CancellationToken cancellationToken);
        
        #endregion

        #region Vindi Issue

        /// <summary>
        /// Listar Faturas
        /// </summary>
        Task<Data.Issue.IssueCollectionResource> GetAllIssueAsync(System.String id = "");

        /// <summary>
        /// Visualizar Fatura
        /// </summary>
        Task<Data.Issue.IssueSingleResource> GetIssueAsync(System.String id);

        /// <summary>
        /// Editar Faturas pendentes
        /// </summary>
        Task<Data.Issue.IssueSingleResource> PutIssueAsync(System.String id, Data.Issue.IssueResource item);
        #endregion

        #region Vindi Transactions

        /// <summary>
        /// Listar Transações
        /// </summary>
        Task<Data.Transactions.TransactionsCollectionResource> GetAllTransactionAsync(System.String queryId = "");

        /// <summary>
        /// Cria Transações
        /// </summary>
        Task<Data.Transactions.TransactionsSingleResource> PostTransactionAsync(Data.Transactions.TransactionsResource item);

        /// <summary>
        /// Cria Transações
        /// </summary>
        Task<Data.Transactions.TransactionsSingleResource> PostTransactionAsync(Data.Transactions.TransactionsResourcePost item);

        /// <summary>
        /// Visualizar Transação
        /// </summary>
        Task<Data.Transactions.TransactionsSingleResource> GetTransactionAsync(System.String id);

        /// <summary>
        /// Editar Transações
        /// </summary>
        Task<Data.Transactions.TransactionsSingleResource> PutTransactionAsync(System.String id, Data.Transactions.TransactionsResource item);

        /// <summary>
        /// Cria Movimentação de cobrança
        /// </summary>
        Task<Data.Movements.MovementsSingleResource> PostMovementsAsync(Data.Movements.MovementsResource item);

        #endregion

        #region Vindi Customers

        /// <summary>
        /// Listar Clientes
        /// </summary>
        Task<Data.Customers.ClientCollectionResource> GetAllCustomerAsync(System.Int32 page = 1, System.String query = "");

        /// <summary>
        /// Criar Cliente
        /// </summary>
        Task<Data.Customers.ClientSingleResource> PostCustomerAsync(Data.Customers.ClientResourcePost item);

        /// <summary>
        /// Visualizar Cliente
        /// </summary>
        Task<Data.Customers.ClientSingleResource> GetCustomerAsync(System.String client_id);

        /// <summary>
        /// Atualizar Cliente
        /// </summary>
        Task<Data.Customers.ClientSingleResource> PutCustomerAsync(System.String customer_id, Data.Customers.ClientResourcePut item);

        /// <summary>
        /// Excluir Cliente
        /// </summary>
        Task<object> DeleteCustomerAsync(System.String customer_id);
        #endregion

        #region Vindi Merchant
        /// <summary>
        /// Visualizar configurações da empresa
        /// </summary>
        Task<Data.Merchant.MerchantSingleResource> GetMerchantAsync();
        #endregion

        #region Vindi Import Batches


        /// <summary>
        /// Listar Lotes de arquivos de retorno de débito de conta corrente
        /// </summary>
        Task<Data.ImporteBatches.ImportBatchesCollectionResource> GetAllImportBatchesAsync(System.String query = "");

        /// <summary>
        /// Uploads a file for the import batch with this id, reusing FileParameter from the
        /// invoicing client, together with a payment code. The result comes back as a raw string
        /// rather than a typed batch resource.
        /// </summary>
        Task<string> PaymentCodeUploadAsync(System.String id, NFe.IO.FileParameter file, string paymentCode);

        /// <summary>
        /// Same upload as the overload above, but the token lets the caller abandon the request
        /// while it is in flight.
        /// </summary>
        Task<string> PaymentCodeUploadAsync(System.String id, NFe.IO.FileParameter file, string paymentCode, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Visualizar Lote de arquivo de retorno de débito de conta corrente
        /// </summary>
        Task<Data.ImporteBatches.ImportBatchesSingleResource> GetImportBatchesAsync(System.String id);
        #endregion

        #region Vindi Discount

        /// <summary>
        /// Visualizar desconto
        /// </summary>
        Task<Data.Discounts.DiscountSingleSource> GetDiscount(System.Int32 discount_id);

        /// <summary>
        /// Visualizar desconto
        /// </summary>
        Task<Data.Discounts.DiscountSingleSource> GetDicount(System.Int32 discount_id, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Remover desconto
        /// </summary>
        Task<object> DeleteDiscount(System.Int32 discount_id);

        /// <summary>
        /// Remover desconto
        /// </summary>
        Task<object> DeleteDiscount(System.Int32 discount_id, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Cadatros do  desconto
        /// </summary>
        Task<Data.Discounts.DiscountSingleSource> PostDiscount(Data.Discounts.DiscountResourcePost item);

        /// <summary>
        /// Cadatros do  desconto
        /// </summary>
        Task<Data.Discounts.DiscountSingleSource> PostDiscount(Data.Discounts.DiscountResourcePost item, System.Threading.CancellationToken cancellationToken);
        #endregion

        #region Payment
        /// <summary>
        /// Lists payments, with an optional query string that defaults to empty, meaning no filter.
        /// </summary>
        Task<Data.Payment.PaymentCollectionResource> GetAllPayment(System.String query = "");

        /// <summary>
        /// Fetches one payment by its string id. Unlike most methods here, this one and
        /// GetAllPayment have no Async suffix even though both return a Task.
        /// </summary>
        Task<Data.Payment.PaymentSingleResource> GetPaymentById(System.String payment_id);

        #endregion

        #region Vindi Periods

        /// <summary>
        /// Listar períodos de uma assinatura
        /// </summary>
        Task<Data.Periods.PeriodsCollectionResource> GetAllPeriodsAsync(System.String queryId = "");

        /// <summary>
        /// Visualizar período de assinatura
        /// </summary>
        Task<Data.Periods.PeriodsSingleResource> GetPeriodsAsync(System.String id);

		#endregion

        #region Vindi Bills

        /// <summary>
        /// Proporciona o faturamento de uma fatura na data atual.
        /// Este método irá gerar uma cobrança para a fatura e poderá sofrer alterações de acordo a data de emissão configurada na fatura,
        /// caso essa data seja diferente da atual.
        /// </summary>
        Task<string> BillAsync(System.String id);

        /// <summary>
        /// Proporciona o faturamento de uma fatura na data atual.
        /// </summary>
        Task<string> BillAsync(System.String id, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Listar Faturas
        /// </summary>
        Task<Data.Bills.BillsCollectionResource> GetAllBillsAsync(System.Int32 page = 1, System.String query = "");

        /// <summary>
        /// Cadastrar Fatura
        /// </summary>
        Task<Data.Bills.BillsSingleResource> PostBillsAsync(Data.Bills.BillsResourcePost item);

        /// <summary>
        /// Visualizar Fatura
        /// </summary>
        Task<Data.Bills.BillsSingleResource> GetBillsAsync(System.String id);

        /// <summary>
        /// Editar Fatura
        /// </summary>
        Task<Data.Bills.BillsSingleResource> PutBillsAsync(System.String id, Data.Bills.BillsResourcePost item);

        /// <summary>
        /// Cancelar fatura
        /// </summary>
        Task<object> DeleteBillsAsync(System.String id, System.String comments);

        /// <summary>
        /// Valida se existem cobranças pendentes para uma fatura, caso existam, será disparada a consulta da cobrança na gateway.
        /// </summary>
        Task<string> ValidatedBillsAsync(System.String id);

        /// <summary>
        /// Valida se existem cobranças pendentes para uma fatura, caso existam, será disparada a consulta da cobrança na gateway.
        /// </summary>
        Task<string> ValidatedBillsAsync(System.String id, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Proporciona a antecipação e o faturamento de uma fatura na data informada.
        /// Para utilizar este endpoint, é necessário informar a configuração de token e e-mail
        /// do gateway de pagamento que será utilizado para antecipar a conta.
        /// A condição para a antecipação de uma fatura é que a data de vencimento da fatura seja igual ou superior ao
        /// adicionar trinta dias antes da data de vencimento da mesma. Em outras palavras,
        /// a data de vencimento da fatura deve ser igual ou superior a trinta dias da data de antecipação.
        /// Por exemplo, caso a fatura tenha vencimento em 31/07/2017, a mesma somente será antecipada caso seja solicita a antecipação em 01/07/2017.
        /// </summary>
        Task<string> AntecipateChargeBillsAsync(System.String id, Data.Bills.ChargePost item);

        /// <summary>
        /// Proporciona a antecipação e o faturamento de uma fatura na data informada.
        /// </summary>
        Task<string> AntecipateChargeBillsAsync(System.String id, Data.Bills.ChargePost item, System.Threading.CancellationToken cancellationToken);
        #endregion

        #region Vindi Invoices

        /// <summary>
        /// Listar notas fiscais
        /// </summary>
        Task<Data.Invoices.InvoicesCollectionResource> GetAllInvoicesAsync(System.Int32 page = 1, System.String query = "");

        /// <summary>
        /// Criar nota fiscal
        /// </summary>
        Task<Data.Invoices.InvoicesSingleResource> PostInvoicesAsync(Data.Invoices.InvoicesResourcePost item);

        /// <summary>
        /// Visualizar nota fiscal
        /// </summary>
        Task<Data.Invoices.InvoicesSingleResource> GetInvoicesAsync(System.String id);

        /// <summary>
        /// Envio para nova emissão de nota 
        /// </summary>
        Task<string> RetryInvoicesdAsync(System.String id);

        /// <summary>
        /// Envio para nova emissão de nota 
        /// </summary>
        Task<string> RetryInvoicesdAsync(System.String id, System.Threading.CancellationToken cancellationToken);

        #endregion

        #region Usages
        /// <summary>
        /// Cria um uso para uma assinatura
        /// podem ser utilizados para gerar cobrança acessórias para a assinatura,
        /// por exemplo, a assinatura de um plano de telefonia poderá ser gerada uma cobrança por minutos excedentes
        /// </summary>
        Task<Data.Usages.UsagesSingleResource> PostUsagesAsync(Data.Usages.UsagesSingleResource item);

        /// <summary>
        /// Remover uso de uma assinatura
        /// </summary>
        Task<object> DeleteUsagesAsync(System.String id);
        #endregion

        #region Messages

        /// <summary>
        /// Visualizar Mensagens
        /// </summary>
        Task<Data.Messages.MessagesCollectionResource> GetAllMessagesAsync(System.String id = "");

        /// <summary>
        /// Enviar Mensagem
        /// </summary>
        Task<Data.Messages.MessagesSingleResource> PostMessagesAsync(Data.Messages.MessagesResource item);

        /// <summary>
        /// Visualizar Mensagem
        /// </summary>
        Task<Data.Messages.MessagesSingleResource> GetMessagesAsync(System.String id);

        #endregion

        #region BillsItems

        /// <summary>
        /// Visualizar Itens de Fatura
        /// </summary>
        Task<Data.BillsItems.BillsItemsSingleResource> GetBillsItemsAsync(System.String id);

        #endregion

        #region Subscriptions

        /// <summary>
        /// Listar Assinaturas
        /// </summary>
        Task<Data.Subscriptions.SubscriptionsCollectionResource> GetAllSubscriptionAsync(System.Int32 page = 1, System.String query = "");

        /// <summary>
        /// Cadastrar uma assinatura
        /// Para efetuar o cadastro de uma assinatura, é preciso ter os seguintes cadastrados na API:
        /// 
        ///     1. Plano de pagamento (não é preciso criar um ciclo)
        ///     2. Método de pagamento
        ///     3. Produto
        ///     4. Cliente
        ///     5. Produto do plano (preço do produto - price_open)
        ///     
        ///     O body do request deve conter o id do cliente, o id do plano, o id do produto e o id do prço do produto.
        ///     Opcionalmente, pode ser enviado o tipo do método de pagamento (credit_card, online_bank_slip ou bank_slip),
        ///     caso seja enviado na request, o método de pagamento específcio deve estar cadastrado na API.
        ///     Opcionalmente, pode ser enviado as configurações da assinatura através do parâmetro subscription_settings. 
        ///     Caso enviado o id do método de pagamento e o tipo do método de pagamento na mesma request, 
        ///     somente o id será considerado. Caso possua apenas um método de pagamento do tipo cadastrado na API, 
        ///     este será utilizado caso a request não possua o ID do método de pagamento.
        /// 
        /// </summary>
        Task<Data.Subscriptions.SubscriptionsSingleResource> PostSubscriptionAsync(Data.Subscriptions.SubscriptionsResourcePost item);

        /// <summary>
        /// Visualizar uma assinatura
        /// </summary>
        Task<Data.Subscriptions.SubscriptionsSingleResource> GetSubscriptionAsync(System.String subscriptions_id);

        /// <summary>
        /// Atualizar uma assinatura
        /// A atualização das assinaturas podem modificar de forma direta os itens da assinatura e apenas fatura em que ainda não foi gerada,
        /// para acompanhar o estado atual dos items pertinentes da assinatura, 
        /// o atributo updateable_items do response do endpoint poderá ser consultado para validar quais items podem ser alterados.
        /// grace_period_charges
        /// false - Caso o caminho informado seja false, o recurso está bloqueado a cobranças inadimplentes;
        /// true - Caso o caminho informado seja true, indica que o recurso está desbloqueado de forma definitiva.
        /// </summary>
        Task<Data.Subscriptions.SubscriptionsSingleResource> PutSubscriptionAsync(System.String subscriptions_id, Data.Subscriptions.SubscriptionsResourcePut item);

        /// <summary>
        /// Cancelar uma assinatura
        /// Para cancelar uma assinatura, deve-se estar com a assinatura ativa (active).
        /// Assinaturas canceladas, não podem ser reativadas.
        /// </summary>
        Task<object> DeleteSubscriptionAsync(System.String subscriptions_id, System.Boolean cancel_bills, System.String comments = "");

        /// <summary>
        /// Reativar uma assinatura
        /// Neste endpoint, faltas de pagamento de assinaturas canceladas por falta de pagamento (due), são reativadas
        /// com a data atual. Os outros tipos de cancelamento não poderão ser reativados, caso contrário, a API 
        /// proverá uma mensagem de erro informando que os cancelamentos manuais (inactive) não são elegíveis a reativação.
        /// </summary>
        Task<string> ReactivateAsync(System.String subscriptions_id);

        /// <summary>
        /// Reativar uma assinatura
        /// </summary>
        Task<string> ReactivateAsync(System.String subscriptions_id, System.Threading.CancellationToken cancellationToken);

        #endregion

        #region PaymentProfiles

        /// <summary>
        /// Listar todos os payment profiles
        /// </summary>
        Task<Data.PaymentProfiles.PaymentProfileCollectionResource> GetAllPaymentProfileAsync(System.String id = "");

        /// <summary>
        /// Cadastro do payment profile
        /// </summary>
        Task<Data.PaymentProfiles.PaymentProfileSingleResource> PostPaymentProfileAsync(Data.PaymentProfiles.PaymentProfileResourcePost item);

        /// <summary>
        /// Listar payment profiles
        /// </summary>
        Task<Data.PaymentProfiles.PaymentProfileSingleResource> GetPaymentProfileAsync(System.String id);

        /// <summary>
        /// Remover payment profiles
        /// </summary>
        Task<object> DeletePaymentProfileAsync(System.String id);

        #endregion

        #region Transactions

        /// <summary>
        /// Disparar consulta de cobrança em gateway.
        /// A disparo da consulta de uma cobrança, objetiva emitir a consulta da cobrança em seu status atual na gateway
        /// </summary>
        Task<Data.Transactions.TransactionsSingleResource> VerifydAsync(System.String id);

        /// <summary>
        /// Disparar consulta de cobrança em gateway.
        /// </summary>
        Task<Data.Transactions.TransactionsSingleResource> VerifydAsync(System.String id, System.Threading.CancellationToken cancellationToken);

        #endregion

        #region Chargers

        /// <summary>
        /// Listar Cobranças
        /// </summary>
        Task<Data.Charges.ChargesCollectionResource> GetAllChargesAsync(System.String queryId = "");

        /// <summary>
        /// Visualizar Cobrança
        /// </summary>
        Task<Data.Charges.ChargesSingleResource> GetChargesAsync(System.String id);

        /// <summary>
        /// Editar Cobranca pendente
        /// </summary>
        Task<Data.Charges.ChargesSingleResource> PutChargesAsync(System.String id, Data.Charges.ChargesResourcePost item);

        /// <summary>
        /// Remover Cobrancas pendentes
        /// Cobranças finalizadas em pagamento não poderão ser excluídas
        /// </summary>
        Task<object> DeleteChargesAsync(System.String id);

        /// <summary>
        /// Re-emissao da cobranca
        /// </summary>
        Task<string> ReissueChargesAsync(System.String id, Data.Charges.ChargesResource item);

        /// <summary>
        /// Re-emissao da cobranca
        /// </summary>
        Task<string> ReissueChargesAsync(System.String id, Data.Charges.ChargesResource item, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Cobrar cobrança
        /// Solicita o pagamento da cobrança, objetivo é enviar a cobrança para uma gateway.
        /// </summary>
        Task<Data.Charges.ChargesSingleResource> ChargeAsync(System.String id, Data.Charges.ChargesResource item);

        /// <summary>
        /// Cobrar cobrança
        /// </summary>
        Task<Data.Charges.ChargesSingleResource> ChargeAsync(System.String id, Data.Charges.ChargesResource item, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Solicitar reembolso de cobrança
        /// </summary>
        Task<string> RefundChargeAsync(System.String id, Data.Charges.ChargesResource item);

        /// <summary>
        /// Solicitar reembolso de cobrança
        /// </summary>
        Task<string> RefundChargeAsync(System.String id, Data.Charges.ChargesResource item, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Marcar como fraude
        /// </summary>
        Task<string> FraudChargeAsync(System.String id, Data.Charges.ChargesResource item);

        /// <summary>
        /// Marcar como fraude
        /// </summary>
        Task<string> FraudChargeAsync(System.String id, Data.Charges.ChargesResource item, System.Threading.CancellationToken cancellationToken);

        #endregion
		
    }
}
