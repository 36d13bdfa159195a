/*
 * Shows the wizard's closing screen as a borderless window shaped from its background image. The
 * constructor scales that image to a size derived from the screen DPI, sizes the form to it and
 * sets the window region from the scaled bitmap. Paint then draws a lime border on top. Both
 * buttons end the whole application. The form and its labels share one pair of drag handlers, so
 * the window can be moved by grabbing any of them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CustomShapedFormRegion;

namespace MouseUpdater
{
    public partial class frmFinishDawnUpdater : Form
    {
        private Point lastPoint;

        public frmFinishDawnUpdater()
        {
            InitializeComponent();
            // Reading Handle creates the window if needed; this Graphics is used only to read the
            // horizontal DPI.
            Graphics g = Graphics.FromHwnd(Handle);
            Size scaledSize = BitmapToRegion.GetNewSize((int)g.DpiX);
            Bitmap bmp = new Bitmap(BackgroundImage, scaledSize);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Width = bmp.Width;
            this.Height = bmp.Height;
            // The region is built from the same scaled bitmap that set Width and Height, so the
            // shape matches the window size.
            this.Region = BitmapToRegion.getRegionFast(bmp, Color.White, 100);
            bmp.Dispose();
            g.Dispose();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void frmFinishDawnUpdater_Paint(object sender, PaintEventArgs e)
        {
            Brush penBrush = Brushes.Lime;
            Pen myPen = new Pen(penBrush);
            myPen.Width = 3;
            Graphics g = Graphics.FromHwnd(Handle);
            // Width - 1 and Height - 1 keep the right and bottom lines within the window bounds.
            g.DrawRectangle(myPen, 0, 0, Width - 1, Height - 1);
            g.Dispose();
            myPen.Dispose();
        }

        #region Mouse Events
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void frmFinishDawnUpdater_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }

        private void frmFinishDawnUpdater_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Moves the window by the cursor's offset from the press point. For example,
                // pressed at (10,10) and now at (15,12) shifts it 5 right and 2 down, which puts
                // the pressed point back under the cursor.
                this.Left += e.X - lastPoint.X;
                this.Top += e.Y - lastPoint.Y;
            }
        }
        #endregion

        #region Label Mouse Events
        /// <summary>
        /// Label events carry label-relative coordinates. The pressed control captures the mouse,
        /// so the press and move points come from the same label and their difference is still the
        /// right offset.
        /// </summary>
        private void labelHeader_MouseDown(object sender, MouseEventArgs e)
        {
            frmFinishDawnUpdater_MouseDown(sender, e);
        }

        private void labelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            frmFinishDawnUpdater_MouseMove(sender, e);
        }

        private void labelInstruction1_MouseDown(object sender, MouseEventArgs e)
        {
            frmFinishDawnUpdater_MouseDown(sender, e);
        }

        private void labelInstruction1_MouseMove(object sender, MouseEventArgs e)
        {
            frmFinishDawnUpdater_MouseMove(sender, e);
        }

        private void labelInstruction2_MouseDown(object sender, MouseEventArgs e)
        {
            frmFinishDawnUpdater_MouseDown(sender, e);
        }

        private void labelInstruction2_MouseMove(object sender, MouseEventArgs e)
        {
            frmFinishDawnUpdater_MouseMove(sender, e);
        }
        #endregion
    }
}
