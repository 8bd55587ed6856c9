/*
 * Holds a single named company id, whose value is 11.
 */
namespace Logic.Users
{
    public enum EnumCompanies
    {
        IXVETEC = 11

    }
}
