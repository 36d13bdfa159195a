/*
 * Shows a borderless window shaped to its background bitmap, holding a header, instruction labels,
 * three image panels and two buttons. The constructor builds the controls from resources, then
 * sizes the window to a DPI-scaled copy of the background image and cuts the window region from
 * that bitmap. Each label and panel forwards MouseDown and MouseMove to the form's handlers, which
 * share lastPoint so the window can be dragged from any of them. Button1 closes this window, while
 * ButtonClose exits the application.
 */
namespace MouseUpdater
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using CustomShapedFormRegion;
    using MouseUpdater.Properties;
    
    internal class frmPrinetorMouseStep2 : Form
    {
        /// <summary>
        /// Cursor position on the pressed control when the drag began, in that control's client
        /// coordinates.
        /// </summary>
        private Point lastPoint;
        private IContainer components;
        private Button Button1;
        private Button ButtonClose;
        private Label labelInstruction1;
        private Label labelInstruction2;
        private Label labelInstruction3;
        private Label labelInstruction4;
        private Label labelInstruction5;
        private Panel panelStep1;
        private Panel panelStep2;
        private Label labelHeader;
        private Panel panel1;
        private Label label1;
        private Label label2;

        public frmPrinetorMouseStep2()
        {
            // Must run first because BackgroundImage, read below, is assigned there; no UI culture
            // is set here, so resources follow the thread's current culture.
            this.InitializeComponent();
            // Touching Handle creates the window so its horizontal DPI can be read for scaling.
            Graphics graphics = Graphics.FromHwnd(Handle);
            Size newSize = BitmapToRegion.GetNewSize((int)graphics.DpiX);
            var bitmap = new Bitmap(BackgroundImage, newSize);
            // Removing the border before sizing keeps the window exactly the size of the scaled
            // bitmap, and the region is built from that same bitmap so the two line up; both GDI
            // objects are released once the region is assigned.
            FormBorderStyle = FormBorderStyle.None;
            Width = bitmap.Width;
            Height = bitmap.Height;
            Region = BitmapToRegion.getRegionFast(bitmap, Color.White, 100);
            bitmap.Dispose();
            graphics.Dispose();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // Closes this window only.
            this.Close();
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // Exits the whole application.
            Application.Exit();
        }

        /// <summary>
        /// Draws a 3-pixel lime outline whose right and bottom edges use Width-1 and Height-1 so
        /// they fall inside the window; pen and Graphics are released on each paint.
        /// </summary>
        private void frmPrinetorMouseStep2_Paint(object sender, PaintEventArgs e)
        {
            Brush lime = Brushes.Lime;
            Pen pen = new Pen(lime)
            {
                Width = 3f
            };
            Graphics graphics = Graphics.FromHwnd(this.Handle);
            graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            graphics.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// Records the press point; the drag itself happens in MouseMove.
        /// </summary>
        private void frmPrinetorMouseStep2_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Moves the window by the cursor's offset from lastPoint while the left button is down.
        /// Example: pressed at (20,5), cursor now at (18,12) gives Left -= 2 and Top += 7; after
        /// the move the cursor is back at (20,5) relative to the control, so each event applies
        /// only fresh movement.
        /// </summary>
        private void frmPrinetorMouseStep2_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Left += e.X - lastPoint.X;
                Top += e.Y - lastPoint.Y;
            }
        }

        /// <summary>
        /// Each handler pair here hands a child control's mouse events to the form's drag handlers,
        /// so the window can be dragged from labels and panels too.
        /// </summary>
        private void labelHeader_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void labelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        private void label2_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void label2_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        private void panelStep1_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void panelStep1_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        private void panelStep2_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void panelStep2_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        private void labelInstruction1_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction1_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }
      
        private void labelInstruction2_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction2_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        private void labelInstruction3_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction3_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        private void labelInstruction4_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction4_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        private void labelInstruction5_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction5_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        private void label1_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseDown(sender, e);
        }

        private void label1_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmPrinetorMouseStep2_MouseMove(sender, e);
        }

        /// <summary>
        /// Releases the components container only on an explicit Dispose, then lets the base form
        /// clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Properties assigned after a control's ApplyResources call override resource values,
        /// while colours set before it may be replaced. Earlier-added controls sit above later
        /// ones, and DeepPink pixels show through via TransparencyKey. Button1 keeps a hand cursor
        /// while the form uses the default one.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(frmPrinetorMouseStep2));
            Button1 = new Button();
            ButtonClose = new Button();
            labelInstruction1 = new Label();
            labelInstruction2 = new Label();
            labelInstruction3 = new Label();
            labelInstruction4 = new Label();
            labelInstruction5 = new Label();
            panelStep1 = new Panel();
            panelStep2 = new Panel();
            labelHeader = new Label();
            panel1 = new Panel();
            label1 = new Label();
            label2 = new Label();
            SuspendLayout();
            Button1.BackColor = Color.Black;
            resources.ApplyResources(Button1, "Button1");
            Button1.Cursor = Cursors.Hand;
            Button1.ForeColor = Color.Silver;
            Button1.Name = "Button1";
            Button1.UseVisualStyleBackColor = false;
            Button1.Click += Button1_Click;
            ButtonClose.BackgroundImage = Resources.Close;
            resources.ApplyResources(ButtonClose, "ButtonClose");
            ButtonClose.Name = "ButtonClose";
            ButtonClose.Click += ButtonClose_Click;
            labelInstruction1.BackColor = Color.Transparent;
            resources.ApplyResources(labelInstruction1, "labelInstruction1");
            labelInstruction1.ForeColor = Color.Gainsboro;
            labelInstruction1.Name = "labelInstruction1";
            labelInstruction1.MouseMove += labelInstruction1_MouseMove;
            labelInstruction1.MouseDown += labelInstruction1_MouseDown;
            labelInstruction2.BackColor = Color.Transparent;
            resources.ApplyResources(labelInstruction2, "labelInstruction2");
            labelInstruction2.ForeColor = Color.Gainsboro;
            labelInstruction2.Name = "labelInstruction2";
            labelInstruction2.MouseMove += labelInstruction2_MouseMove;
            labelInstruction2.MouseDown += labelInstruction2_MouseDown;
            labelInstruction3.BackColor = Color.Transparent;
            resources.ApplyResources(labelInstruction3, "labelInstruction3");
            labelInstruction3.ForeColor = Color.Gainsboro;
            labelInstruction3.Name = "labelInstruction3";
            labelInstruction3.MouseMove += labelInstruction3_MouseMove;
            labelInstruction3.MouseDown += labelInstruction3_MouseDown;
            labelInstruction4.BackColor = Color.Transparent;
            resources.ApplyResources(labelInstruction4, "labelInstruction4");
            labelInstruction4.ForeColor = Color.Gainsboro;
            labelInstruction4.Name = "labelInstruction4";
            labelInstruction4.MouseMove += labelInstruction4_MouseMove;
            labelInstruction4.MouseDown += labelInstruction4_MouseDown;
            labelInstruction5.BackColor = Color.Transparent;
            resources.ApplyResources(labelInstruction5, "labelInstruction5");
            labelInstruction5.ForeColor = Color.Gainsboro;
            labelInstruction5.Name = "labelInstruction5";
            labelInstruction5.MouseMove += labelInstruction5_MouseMove;
            labelInstruction5.MouseDown += labelInstruction5_MouseDown;
            panelStep1.BackgroundImage = Resources.orochi_step1;
            resources.ApplyResources(panelStep1, "panelStep1");
            panelStep1.Name = "panelStep1";
            panelStep1.MouseMove += panelStep1_MouseMove;
            panelStep1.MouseDown += panelStep1_MouseDown;
            panelStep2.BackgroundImage = Resources.orochi_step2;
            resources.ApplyResources(panelStep2, "panelStep2");
            panelStep2.Name = "panelStep2";
            panelStep2.MouseMove += panelStep2_MouseMove;
            panelStep2.MouseDown += panelStep2_MouseDown;
            labelHeader.BackColor = Color.Transparent;
            resources.ApplyResources(labelHeader, "labelHeader");
            labelHeader.ForeColor = Color.Lime;
            labelHeader.Name = "labelHeader";
            labelHeader.MouseMove += labelHeader_MouseMove;
            labelHeader.MouseDown += labelHeader_MouseDown;
            panel1.BackgroundImage = Resources.orochi_step3;
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            panel1.MouseMove += panel1_MouseMove;
            panel1.MouseDown += panel1_MouseDown;
            label1.BackColor = Color.Transparent;
            resources.ApplyResources(label1, "label1");
            label1.ForeColor = Color.Gainsboro;
            label1.Name = "label1";
            label1.MouseMove += label1_MouseMove;
            label1.MouseDown += label1_MouseDown;
            label2.BackColor = Color.Transparent;
            resources.ApplyResources(label2, "label2");
            label2.ForeColor = Color.Gainsboro;
            label2.Name = "label2";
            label2.MouseMove += label2_MouseMove;
            label2.MouseDown += label2_MouseDown;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = Resources.razerbladeBG;
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(panel1);
            Controls.Add(labelHeader);
            Controls.Add(panelStep2);
            Controls.Add(panelStep1);
            Controls.Add(labelInstruction5);
            Controls.Add(labelInstruction4);
            Controls.Add(labelInstruction3);
            Controls.Add(labelInstruction2);
            Controls.Add(labelInstruction1);
            Controls.Add(ButtonClose);
            Controls.Add(Button1);
            Cursor = Cursors.Default;
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmPrinetorMouseStep2";
            TransparencyKey = Color.DeepPink;
            Paint += frmPrinetorMouseStep2_Paint;
            MouseDown += frmPrinetorMouseStep2_MouseDown;
            MouseMove += frmPrinetorMouseStep2_MouseMove;
            ResumeLayout(false);
        }
    }
}
