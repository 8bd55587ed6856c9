/*
 * Company list filter by billing management: all is 0, then 10 and 20.
 */
namespace Logic.Users
{
    public enum EnumCompanyBillingManageFilter
    {
        CompaniesAll = 0,
        BillingByConsoleIxvetec = 10,
        ExternalBilling = 20
    }
}
