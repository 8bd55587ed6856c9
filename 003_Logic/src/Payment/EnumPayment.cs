/*
 * Defines payment type, payment status, readjustment index and branch codes, all with explicit
 * values spaced mostly by tens.
 */
namespace Logic.Payment
{
    public enum EnumPaymentType
    {
        Boleto = 0,

        CreditCard = 10,

        BankDeposit = 20,
    }

    /// <summary>
    /// Combined filter members such as AllLessCanceled (5) and PendentPlusLate (35) sit among
    /// single statuses, and the Paid subtypes fill 10 to 17.
    /// </summary>
    public enum EnumPaymentStatus
    {
        All = 0,
        AllLessCanceled = 5,
        AllLessCanceledAndCancBankFee = 7,
        Paid = 10,
        PaidBeforDueAt = 12,
        PaidInDay = 15,
        PaidWithLate = 17,
        Pendent = 20,
        Late = 30,
        PendentPlusLate = 35,
        CanceledAll = 40,
        CanceledBankFee = 50,
        CanceledNormal = 60
    }

    public enum EnumReadjust
    {
        None = 0,
        IGPM = 10,
        MinimumSalary = 20,
        IPCA = 30
    }

    public enum EnumBranch
    {
        Recife = 10,
        SaoPaulo = 20,
        RioDeJaneiro = 30,
        MinasGerais = 40,
        Ceara = 50,
        Bahia = 60,
        SantaCatarina = 70,
        RioGrandeDoSul = 80,
        Para = 90
    }


}
