/*
 * Per-page SSL requirement. Yes is 0, so it is the default value of this enum.
 */
namespace Logic.Utils
{
    public enum PageSslProtectionEnum
    {
        Yes = 0, No = 1, DoesntMatter = 2
    }
}
