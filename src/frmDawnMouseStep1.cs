/*
 * Shows a borderless step window whose outline follows its background image and which the user can
 * drag by pressing on the form or any of its labels and panels. The constructor scales the
 * background to a DPI-based size and builds the window Region from it. MouseDown stores a press
 * point in lastPoint, and MouseMove shifts the window by the offset from it; every child handler
 * forwards to these two.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SmoothProgressBar;
using MouseUpdater.Properties;
using Microsoft.Win32;
using CustomShapedFormRegion;

namespace MouseUpdater
{
    public partial class frmDawnMouseStep1 : Form
    {
        /// <summary>
        /// Press position in the sender's own client coordinates; only the form's MouseDown handler
        /// writes it.
        /// </summary>
        private System.Drawing.Point lastPoint;

        public frmDawnMouseStep1()
        {
            InitializeComponent();

            // This Graphics is created only to read the window's horizontal DPI, which GetNewSize
            // turns into the target size.
            Graphics _graphics = Graphics.FromHwnd(this.Handle);
            Size size = BitmapToRegion.GetNewSize((int)_graphics.DpiX);

            Bitmap bitmap = new Bitmap(BackgroundImage, size);
            FormBorderStyle = FormBorderStyle.None;
            // Width and Height take the scaled bitmap's size so the window matches the Region
            // built from that same bitmap.
            Width = bitmap.Width;
            Height = bitmap.Height;
            //creating the form's region from the bitmap
            Region = BitmapToRegion.getRegionFast(bitmap, Color.White, 100);
            bitmap.Dispose();
            _graphics.Dispose();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // Close ends only this form, while ButtonClose's Application.Exit ends the whole
            // application.
            Close();
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void frmDawnMouseStep1_Paint(object sender,PaintEventArgs e)
        {
            //Graphics format
            Brush b = Brushes.Lime;
            Pen p = new Pen(b);
            p.Width = 3;
            // Draws on a Graphics from the window handle rather than e.Graphics, and spans Width-1
            // by Height-1 so the right and bottom edges land on the last pixel column and row.
            Graphics g = Graphics.FromHwnd(this.Handle);
            g.DrawRectangle(p, 0, 0, this.Width-1, this.Height-1);
            g.Dispose();
            p.Dispose();
        }

        private void frmDawnMouseStep1_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }

        private void frmDawnMouseStep1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The window moves under the pointer, so after each move the pointer is back at
                // lastPoint relative to the sender, and the difference is the movement since the
                // last event. Example: press at (10,10), move to (15,12), and the window shifts 5
                // right and 2 down.
                this.Left += e.X - lastPoint.X;
                this.Top += e.Y - lastPoint.Y;
            }
        }

        /// <summary>
        /// Children get their own mouse events, so each forwards to the form handlers; press and
        /// move come from the same control, keeping lastPoint and e.X/e.Y in one coordinate space.
        /// </summary>
        private void labelHeader_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseDown(sender, e);
        }

        private void labelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseMove(sender, e);
        }

        private void label2_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseDown(sender, e);
        }

        private void label2_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseMove(sender, e);
        }

        private void panelStep1_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseDown(sender, e);
        }

        private void panelStep1_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseMove(sender, e);
        }

        private void panelStep2_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseDown(sender, e);
        }

        private void panelStep2_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseMove(sender, e);
        }

        private void labelInstruction3_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseDown(sender, e);
        }

        private void labelInstruction3_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseMove(sender, e);
        }

        private void labelInstruction4_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseDown(sender, e);
        }

        private void labelInstruction4_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseMove(sender, e);
        }

        private void labelInstruction5_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseDown(sender, e);
        }

        private void labelInstruction5_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseMove(sender, e);
        }

        /// <summary>
        /// label1 forwards the same way, so a drag can also start on it.
        /// </summary>
        private void label1_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseDown(sender, e);
        }

        private void label1_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseStep1_MouseMove(sender, e);
        }
    }
}
