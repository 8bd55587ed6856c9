/*
 * Three named administrator entries, each with a fixed numeric value.
 */
namespace Logic.Users
{
    public enum SoftwareAdministrators
    {
        MasterLogin = 18, 
        SupportDirector = 32, 
        ComercialDirector = 42 
    }
}
