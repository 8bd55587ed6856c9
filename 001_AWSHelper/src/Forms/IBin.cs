/*
 * Contract for listing, clearing and saving credentials held as string arrays.
 */
namespace AWSHelper.Forms
{
    public interface IBin
    {
        string[] binListCredentials();
        void clearCredential();
        void saveOnlyCredentials(string[] creds);
    }
}
