/*
 * Company list filter by status: all is 0, then active, suspended and cancelled in steps of ten.
 */
namespace Logic.Users
{
    public enum EnumCompanyFilter
    {
        CompaniesAll = 0,
        CompaniesActive = 10,
        CompaniesSuspended = 20,
        CompaniesCancelled = 30
    }
}
