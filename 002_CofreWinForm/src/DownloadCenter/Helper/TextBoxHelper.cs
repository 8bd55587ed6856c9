/*
 * Walks a control tree depth-first and gives every TextBox and MaskedTextBox found at any depth
 * the given height, keeping its width. AutoSize is switched off first, because with it on a
 * single-line box keeps the height set by its font.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter.Helper
{
    public static class TextBoxHelper
    {
        public static void GetAllTextBox(Control control, int height)
        {
            foreach (Control c in control.Controls)
            {
                if (c.Controls.Count > 0)
                {
                    GetAllTextBox(c, height);
                }

                if (c is TextBox || c is MaskedTextBox)
                {
                    ChangeAutoSize(c);
                    c.Size = new Size(c.Size.Width, height);
                }
            }
        }

        public static void ChangeAutoSize(Control textBox)
        {
            // Sets a padding of 20 on every side.
            textBox.Padding = new Padding(20);
            textBox.AutoSize = false;
        }
    }
}
