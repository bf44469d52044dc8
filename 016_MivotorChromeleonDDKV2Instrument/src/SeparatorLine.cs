/*
 * Draws the control's Text at the left edge on a single line, vertically centered and trimmed with
 * an ellipsis. A horizontal line in LineColor then runs from just past the text to the right edge,
 * at mid-height. The control is transparent, is skipped by tab navigation, and repaints fully when
 * resized.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// This component displays a simple separator line with a label at the left.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class SeparatorLine : Control
    {
        private Color m_LineColor = Color.LightGray;

        /// <summary>
        /// Gets or sets the line's color.
        /// </summary>
        [Category("Appearance")]
        public Color LineColor
        {
            get { return m_LineColor; }
            set
            {
                // Invalidate triggers a repaint so the new color shows at once.
                m_LineColor = value;
                this.Invalidate();
            }
        }

        public SeparatorLine()
        {
            // prevent control from flickering during update.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // ResizeRedraw makes the line stretch or shrink with the control's width.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            // This style must be set before BackColor is made transparent, because WinForms
            // rejects a transparent BackColor without it.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
            this.TabStop = false;
        }


        /// <summary>
        /// Paints the label text and the separator line.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Subtracting 1 keeps the Right and Bottom coordinates inside the client area.
            Rectangle paintRect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            using (Brush textBrush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(
                    Text,
                    Font,
                    textBrush,
                    paintRect,
                    format);
            }
            // Measures the untrimmed text, so text wider than the control suppresses the line.
            SizeF textSize = e.Graphics.MeasureString(Text, Font);
            if (textSize.Width + 2f < paintRect.Width)
            {
                // draw a line if there is enough space
                using (Pen linePen = new Pen(m_LineColor))
                {
                    // The line starts 3 pixels past the text. With a height of 20, Bottom is 19,
                    // so y is (19 + 0) / 2 = 9.
                    Point left = new Point(paintRect.Left + (int)textSize.Width + 3, (paintRect.Bottom + paintRect.Top) / 2);
                    Point right = new Point(paintRect.Right, left.Y);
                    e.Graphics.DrawLine(linePen, left, right);
                }
            }
            base.OnPaint(e);
        }
    }
}
