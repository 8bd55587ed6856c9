/*
 * Numbers the create, update and delete actions for an auth key from 1 to 3.
 */
namespace Logic.PrinetecEmissor
{
    public enum EnumActionPrinetecAuthKey { Create = 1, Update = 2, Delete = 3 }
}
