/*
 * A flicker-free bar that paints Minimum to Value as a solid block from the left edge. Every
 * property setter invalidates the control, so each change is repainted and raises Invalidated,
 * which the wizard tests hook to record progress.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SmoothProgressBar
{
    /// <summary>
    /// A progress bar that fills the part from Minimum to Value with one solid colour.
    /// </summary>
    public class SmoothProgressBar : UserControl
    {
        private int minimum = 0;
        private int maximum = 100;
        private int value = 0;
        private Color progressBarColor = Color.Blue;

        public SmoothProgressBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; Invalidate(); }
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; Invalidate(); }
        }

        public int Value
        {
            get { return value; }
            set { this.value = value; Invalidate(); }
        }

        public Color ProgressBarColor
        {
            get { return progressBarColor; }
            set { progressBarColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A zero or negative range would divide by zero or invert the fill, so nothing is
            // drawn then.
            int range = maximum - minimum;
            if (range <= 0)
            {
                return;
            }
            // Multiplying before dividing keeps integer precision: width 200, Minimum 0, Maximum
            // 100 and Value 25 give 200 * 25 / 100 = 50 pixels.
            int filled = ClientRectangle.Width * (value - minimum) / range;
            using (SolidBrush brush = new SolidBrush(progressBarColor))
            {
                e.Graphics.FillRectangle(brush, 0, 0, filled, ClientRectangle.Height);
            }
        }
    }
}
