/*
 * Shows a borderless closing window cut to the shape of its background bitmap, with two
 * instruction labels and two buttons that both end the application. The background, the header and
 * each instruction label pass their mouse-down and mouse-move events to one pair of handlers, so a
 * left-button drag on any of them moves the window.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CustomShapedFormRegion;

using DWORD = System.UInt32;

namespace MouseUpdater
{
    public class frmFinishLynnUpdater : Form
    {
        Point lastPoint;
        private IContainer components;
        private Button Button1;
        private Button ButtonClose;
        private Label labelHeader;
        private Label labelInstruction1;
        private Label labelInstruction2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFinishLynnUpdater));
            this.Button1 = new System.Windows.Forms.Button();
            this.ButtonClose = new System.Windows.Forms.Button();
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelInstruction1 = new System.Windows.Forms.Label();
            this.labelInstruction2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Button1
            // 
            this.Button1.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.Button1, "Button1");
            this.Button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Button1.ForeColor = System.Drawing.Color.Silver;
            this.Button1.Name = "Button1";
            this.Button1.UseVisualStyleBackColor = false;
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // ButtonClose
            // 
            this.ButtonClose.BackColor = System.Drawing.Color.DimGray;
            this.ButtonClose.BackgroundImage = global::MouseUpdater.Properties.Resources.Close;
            resources.ApplyResources(this.ButtonClose, "ButtonClose");
            this.ButtonClose.Name = "ButtonClose";
            this.ButtonClose.UseVisualStyleBackColor = false;
            this.ButtonClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // labelHeader
            // 
            this.labelHeader.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelHeader, "labelHeader");
            this.labelHeader.ForeColor = System.Drawing.Color.Lime;
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelHeader_MouseMove);
            this.labelHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelHeader_MouseDown);
            // 
            // labelInstruction1
            // 
            this.labelInstruction1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelInstruction1, "labelInstruction1");
            this.labelInstruction1.ForeColor = System.Drawing.Color.Gainsboro;
            this.labelInstruction1.Name = "labelInstruction1";
            this.labelInstruction1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelInstruction1_MouseMove);
            this.labelInstruction1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelInstruction1_MouseDown);
            // 
            // labelInstruction2
            // 
            this.labelInstruction2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelInstruction2, "labelInstruction2");
            this.labelInstruction2.ForeColor = System.Drawing.Color.Gainsboro;
            this.labelInstruction2.Name = "labelInstruction2";
            this.labelInstruction2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelInstruction2_MouseMove);
            this.labelInstruction2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelInstruction2_MouseDown);
            // 
            // frmFinishLynnUpdater
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::MouseUpdater.Properties.Resources.razerbladeBG;
            this.Controls.Add(this.labelInstruction2);
            this.Controls.Add(this.labelInstruction1);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.ButtonClose);
            this.Controls.Add(this.Button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmFinishLynnUpdater";
            this.TransparencyKey = System.Drawing.Color.DeepPink;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmFinishLynnUpdater_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmFinishLynnUpdater_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmFinishLynnUpdater_MouseMove);
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Scales the background to a DPI-dependent size, sizes the window to it and clips it to a
        /// region built from that bitmap, then disposes the bitmap and graphics.
        /// </summary>
        public frmFinishLynnUpdater()
        {
            InitializeComponent();

            var graphics = this.CreateGraphics();
            var newSize = CustomShapedFormRegion.BitmapToRegion.GetNewSize((int)graphics.DpiX);
            var bg = new Bitmap(this.BackgroundImage, newSize);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Width = bg.Width;
            Height = bg.Height;
            Region = BitmapToRegion.getRegionFast(bg, Color.White, 100);
            bg.Dispose();
            graphics.Dispose();
        }

        
        void Button1_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Draws a 3-pixel lime frame around the window, through a graphics object made from the
        /// handle and disposed afterwards.
        /// </summary>
        private void frmFinishLynnUpdater_Paint(object sender, PaintEventArgs e)
        {
            Brush brush = System.Drawing.Brushes.Lime;
            Pen pen = new Pen(brush);
            pen.Width = 3;
            Graphics g = Graphics.FromHwnd(this.Handle);
            g.DrawRectangle(pen, 0, 0, this.Width-1, this.Height-1);
            g.Dispose();
            pen.Dispose();
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }



        /// <summary>
        /// Stores the press position relative to the control that got it, and MouseMove measures
        /// its offset from here.
        /// </summary>
        private void frmFinishLynnUpdater_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }



        /// <summary>
        /// Moving by the offset brings the cursor back to the stored point, so a press at (10, 5)
        /// and a move to (14, 7) shift the window 4 right and 2 down.
        /// </summary>
        private void frmFinishLynnUpdater_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Left += e.X - lastPoint.X;
                this.Top += e.Y - lastPoint.Y;
            }
        }

        /// <summary>
        /// Forwarding keeps dragging working over the labels; the coordinates stay consistent
        /// because press and move come from the same label.
        /// </summary>
        private void labelHeader_MouseDown(object sender, MouseEventArgs e)
        {
            frmFinishLynnUpdater_MouseDown(sender, e);
        }

        private void labelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            frmFinishLynnUpdater_MouseMove(sender, e);
        }

        private void labelInstruction1_MouseDown(object sender, MouseEventArgs e)
        {
            frmFinishLynnUpdater_MouseDown(sender, e);
        }

        private void labelInstruction1_MouseMove(object sender, MouseEventArgs e)
        {
            frmFinishLynnUpdater_MouseMove(sender, e);
        }

        private void labelInstruction2_MouseDown(object sender, MouseEventArgs e)
        {
            frmFinishLynnUpdater_MouseDown(sender, e);
        }

        private void labelInstruction2_MouseMove(object sender, MouseEventArgs e)
        {
            frmFinishLynnUpdater_MouseMove(sender, e);
        }
    }
}
