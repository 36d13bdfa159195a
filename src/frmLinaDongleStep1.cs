/*
 * A borderless, custom-shaped step dialog with two choices, one for the mouse and one for the
 * charging dock. The constructor sets the UI culture before building controls so they load
 * localized resources. For the China culture it swaps in other fonts. It then clips the window to
 * a region computed from the background bitmap, scaled for screen DPI. With no title bar, dragging
 * is done by recording a grab point on mouse-down and shifting the form on left-button moves. The
 * labels and radio buttons forward their mouse events to the same pair of handlers and share
 * lastPoint.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using MouseUpdater.Properties;
using CustomShapedFormRegion;

namespace MouseUpdater
{
    public partial class frmLinaDongleStep1 : Form
    {
        public frmLinaDongleStep1()
        {
            // Must run before InitializeComponent, because ApplyResources picks resources for the
            // current UI culture.
            Thread.CurrentThread.CurrentUICulture = CLocalization.getInstance().getCulture();
            InitializeComponent();

            string cultureName = CLocalization.getInstance().getCulture().Name;
            // The default culture keeps the designer fonts.
            if (cultureName != CLocalization.RESOURCE_DEFAULT)
            {
                SetLocalizedFonts(cultureName);
            }

            #region Region Section
            Graphics graphics = Graphics.FromHwnd(this.Handle); // graphics object from Form 


            // The window size and region are both taken from this DPI-scaled copy, so the clipped
            // shape lines up with the window bounds.
            Size newSize = BitmapToRegion.GetNewSize((int)graphics.DpiX);
            Bitmap image = new Bitmap(this.BackgroundImage, newSize);

            this.FormBorderStyle = FormBorderStyle.None;
            this.Width = image.Width;
            this.Height = image.Height;
            // The scaled bitmap is passed with White and 100 to build the region. Areas outside
            // the region are neither drawn nor clickable.
            this.Region = BitmapToRegion.getRegionFast(image, Color.White, 100);
            image.Dispose();
            graphics.Dispose();
            #endregion
        }

        #region Event-Handlers

        private void Button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ButtonClose_Paint(object sender, PaintEventArgs e)
        {
            Brush brush = Brushes.Lime;
            Pen pen = new Pen(brush);
            pen.Width = 3.0F;

            Graphics g = Graphics.FromHwnd(this.Handle);

            g.DrawRectangle(pen, 0, 0, this.Width-1 , this.Height-1);
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // Exits the whole application, unlike Button1, which closes only this form.
            Application.Exit();
        }
        #endregion

        #region Private Methods
        private void SetLocalizedFonts(string culture)
        {
            // Only the China culture changes fonts. Any other non-default culture keeps the
            // designer fonts.
            if (culture == CLocalization.RESOURCE_CHINA)
            {
                labelHeader.Font = new Font(CLocalization.FONT_SIMHEI, 20.0F);

                radioMouse.Font = new Font(CLocalization.FONT_SIMHEI, 12.0F);
                radioChargingDock.Font = new Font(CLocalization.FONT_SIMHEI, 12.0F);

                labelInstruction1.Font = new Font(CLocalization.FONT_SIMHEI, 12.0F);
                labelInstruction2.Font = new Font(CLocalization.FONT_SIMHEI, 12.0F);

                Button1.Font = new Font(CLocalization.FONT_SIMHEI, 12.0F);
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Pointer position at the last mouse-down, in the coordinates of the control that raised
        /// it.
        /// </summary>
        Point lastPoint;
        #endregion

        #region Private Methods -- Move Form via mouse & touch pen
        private void frmLinaDongleStep1_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }

        private void frmLinaDongleStep1_MouseMove(object sender, MouseEventArgs e)
        {
            // For example, a press at (10,10) and a move to (15,12) shift the form 5 right and 2
            // down. Once the form moves under the pointer, later coordinates fall back near the
            // grab point.
            if (e.Button == MouseButtons.Left)
            {
                this.Left += e.X - lastPoint.X;
                this.Top += e.Y - lastPoint.Y;
            }
        }    

        /// <summary>
        /// The forwarded press and move come from the same label, so their offset difference stays
        /// correct even though the coordinates are the label's own.
        /// </summary>
        private void labelInstruction1_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaDongleStep1_MouseDown(sender, e);
        }

        private void labelInstruction1_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaDongleStep1_MouseMove(sender, e);
        }

        private void labelInstruction2_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaDongleStep1_MouseDown(sender, e);
        }

        private void labelInstruction2_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaDongleStep1_MouseMove(sender, e);
        }

        private void radioMouse_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaDongleStep1_MouseDown(sender, e);
        }

        private void radioMouse_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaDongleStep1_MouseMove(sender, e);
        }

        private void radioChargingDock_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaDongleStep1_MouseDown(sender, e);
        }

        private void radioChargingDock_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaDongleStep1_MouseMove(sender, e);
        }
        #endregion
    }
}
