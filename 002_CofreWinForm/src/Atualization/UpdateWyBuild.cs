// Stand-in for the program's self-updater (a commercial updater component and the vendor's update
// server, neither to be had here): the program is never updated, StartUpdate checks nothing.
namespace CofreWinForm.Atualization
{
    internal static class UpdateWyBuild
    {
        internal static void StartUpdate()
        {
        }
    }
}
