/*
 * Role ids. Their values do not follow declaration order: LimitedUser is 4.
 */
namespace Logic.Users
{
    public enum EnumRoles
    {
        LimitedUser = 4,
        NormalUser = 2,
        Administrator = 3
    }
}
