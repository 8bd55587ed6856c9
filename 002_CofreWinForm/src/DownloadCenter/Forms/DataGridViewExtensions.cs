using System.Reflection;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter.Forms
{
    public static class DataGridViewExtensions
    {
        /// <summary>
        /// Turns the grid's protected double buffering on or off, so a grid reloaded by a timer
        /// does not flicker.
        /// </summary>
        public static void DoubleBuffered(this DataGridView grid, bool setting)
        {
            typeof(DataGridView).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(grid, setting, null);
        }
    }
}
