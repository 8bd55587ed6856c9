using System.Drawing;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// A small "?" mark that shows TitleValue and TextValue in a tool tip while the mouse is on
    /// it. ConfigurationControl's designer names it without a namespace, so it lives here; its
    /// texts come from Componentes.ToolTipDictionary.
    /// </summary>
    public class ToolTipNFeIxvetec : UserControl
    {
        private readonly Label lbMark;
        private readonly ToolTip toolTip;
        private string textValue;

        public ToolTipNFeIxvetec()
        {
            lbMark = new Label
            {
                Text = "?",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.White,
                BackColor = Color.FromArgb(64, 64, 64),
                Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold),
                Cursor = Cursors.Help
            };
            toolTip = new ToolTip { IsBalloon = true, AutoPopDelay = 30000, ToolTipIcon = ToolTipIcon.Info };
            Controls.Add(lbMark);
        }

        public string TextValue
        {
            get => textValue;
            set
            {
                textValue = value;
                toolTip.SetToolTip(lbMark, value);
            }
        }

        public string TitleValue
        {
            get => toolTip.ToolTipTitle;
            set => toolTip.ToolTipTitle = value ?? string.Empty;
        }
    }
}
