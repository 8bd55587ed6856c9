// Replaces the Visual Basic Power Packs' LineShape (not served): only the members that
// 002_CofreWinForm's ConfigurationControl sets. A control that, once added to a parent, draws a
// straight line from (X1, Y1) to (X2, Y2) in the parent's coordinates.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    public class LineShape : Control
    {
        private int x1, y1, x2, y2;

        public LineShape()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            SetBounds(0, 0, 1, 1);
        }

        public int X1 { get => x1; set { x1 = value; Place(); } }

        public int Y1 { get => y1; set { y1 = value; Place(); } }

        public int X2 { get => x2; set { x2 = value; Place(); } }

        public int Y2 { get => y2; set { y2 = value; Place(); } }

        /// <summary>
        /// The control covers the line's bounding box, at least one pixel wide and high.
        /// </summary>
        private void Place()
        {
            SetBounds(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1) + 1, Math.Abs(y2 - y1) + 1);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawLine(SystemPens.ControlText, x1 - Left, y1 - Top, x2 - Left, y2 - Top);
        }
    }
}
