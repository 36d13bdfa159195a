/*
 * Shows a wizard step whose text comes from resources for the culture CLocalization supplies. The
 * constructor sets the thread's UI culture, builds the controls and swaps in SimHei fonts for the
 * Chinese resource culture. It then sizes and shapes the borderless window from its background
 * image at the screen's DPI. Button1 closes only this form, while ButtonClose exits the
 * application. Press and move handlers on the form and its four labels let the user drag the
 * window.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;
using CustomShapedFormRegion;

namespace MouseUpdater
{
    public partial class frmLinaMouseStep1 : Form
    {
        private Point lastPoint;

        public frmLinaMouseStep1()
        {
            // Must come before InitializeComponent, because ApplyResources looks up text and
            // layout for the current UI culture when it runs.
            Thread.CurrentThread.CurrentUICulture = CLocalization.getInstance().getCulture();
            InitializeComponent();

            string culture = CLocalization.getInstance().getCulture().Name;
            // The default resource culture keeps the designer fonts; any other culture goes to
            // SetLocalizedFonts.
            if (culture != CLocalization.RESOURCE_DEFAULT)
            {
                SetLocalizedFonts(culture);
            }

            Graphics g = Graphics.FromHwnd(Handle);
            Size scaledSize = BitmapToRegion.GetNewSize((int)g.DpiX);
            Bitmap bmp = new Bitmap(BackgroundImage, scaledSize);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Width = bmp.Width;
            this.Height = bmp.Height;
            // The region comes from the scaled bitmap, so it lines up with the Width and Height
            // just set from that same bitmap.
            this.Region = BitmapToRegion.getRegionFast(bmp, Color.White, 100);
            bmp.Dispose();
            g.Dispose();
        }

        #region Button Liseteners
        private void Button1_Click(object sender, EventArgs e)
        {
            // Close raises this form's Closed event, unlike the Application.Exit used by
            // ButtonClose.
            this.Close();
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
        #endregion

        private void frmLinaMouseStep1_Paint(object sender, PaintEventArgs e)
        {
            Brush penBrush = Brushes.Lime;
            Pen myPen = new Pen(penBrush);
            myPen.Width = 3;
            Graphics g = Graphics.FromHwnd(Handle);
            g.DrawRectangle(myPen, 0, 0, Width - 1, Height - 1);
            g.Dispose();
            myPen.Dispose();
        }

        #region Sets Localized Fonts
        /// <summary>
        /// Only RESOURCE_CHINA changes fonts: the header gets FONT_SIMHEI at 20 points and all
        /// other text gets it at 12. Other non-default cultures keep the designer fonts. It runs
        /// after InitializeComponent, so these fonts replace the ones applied from resources.
        /// </summary>
        private void SetLocalizedFonts(string culture)
        {
            if (culture == CLocalization.RESOURCE_CHINA)
            {
                labelHeader.Font = new Font(CLocalization.FONT_SIMHEI, 20f);
                radioMouse.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                radioChargingDock.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                labelInstruction1.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                labelInstruction2.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                labelInstruction3.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                Button1.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
            }
        }
        #endregion

        #region Mouse Events
        private void frmLinaMouseStep1_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }

        private void frmLinaMouseStep1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Shifts the window by the cursor's offset from the press point, which puts the
                // grabbed point back under the cursor.
                this.Left += e.X - lastPoint.X;
                this.Top += e.Y - lastPoint.Y;
            }
        }
        #endregion

        #region Label Mouse Events
        /// <summary>
        /// Forwards to the form's handler. The pressed label captures the mouse, so the press and
        /// move points share that label's coordinates and the offset math still holds.
        /// </summary>
        private void labelHeader_MouseDown(object sender, MouseEventArgs e)
        {
            frmLinaMouseStep1_MouseDown(sender, e);
        }

        private void labelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            frmLinaMouseStep1_MouseMove(sender, e);
        }

        private void labelInstruction1_MouseDown(object sender, MouseEventArgs e)
        {
            frmLinaMouseStep1_MouseDown(sender, e);
        }

        private void labelInstruction1_MouseMove(object sender, MouseEventArgs e)
        {
            frmLinaMouseStep1_MouseMove(sender, e);
        }

        private void labelInstruction2_MouseDown(object sender, MouseEventArgs e)
        {
            frmLinaMouseStep1_MouseDown(sender, e);
        }

        private void labelInstruction2_MouseMove(object sender, MouseEventArgs e)
        {
            frmLinaMouseStep1_MouseMove(sender, e);
        }

        private void labelInstruction3_MouseDown(object sender, MouseEventArgs e)
        {
            frmLinaMouseStep1_MouseDown(sender, e);
        }

        private void labelInstruction3_MouseMove(object sender, MouseEventArgs e)
        {
            frmLinaMouseStep1_MouseMove(sender, e);
        }
        #endregion
    }
}
