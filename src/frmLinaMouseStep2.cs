/*
 * Shows a borderless window shaped to its background bitmap, holding a header, instruction labels,
 * three image panels and two buttons, with text and layout loaded from localized resources. The
 * constructor sets the UI culture, builds the controls, may swap fonts for one culture, then sizes
 * the window to a DPI-scaled copy of the background image and cuts its region from that bitmap.
 * Every label and panel forwards MouseDown and MouseMove to the form's own handlers, which share
 * lastPoint so the window can be dragged from any of them.
 */
namespace MouseUpdater
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Threading;
    using System.Windows.Forms;
    using CustomShapedFormRegion;
    using MouseUpdater.Properties;

    public class frmLinaMouseStep2 : Form
    {
        /// <summary>
        /// Anchor for dragging, in the client coordinates of whichever control received MouseDown.
        /// </summary>
        private Point lastPoint;
        private IContainer components;
        private Button Button1;
        private Button ButtonClose;
        private Label labelInstruction1;
        private Label labelInstruction3;
        private Label labelInstruction6;
        private Panel panelStep1;
        private Panel panelStep2;
        private Label labelHeader;
        private Panel panelStep3;
        private Label labelInstruction2;
        private Label labelInstruction4;
        private Label labelInstruction5;

        public frmLinaMouseStep2()
        {
            // Must come before InitializeComponent, because ApplyResources picks localized text
            // and layout from the current UI culture.
            Thread.CurrentThread.CurrentUICulture = CLocalization.getInstance().getCulture();
            InitializeComponent();

            string culture = CLocalization.getInstance().getCulture().Name;
            // Fonts are left as designed for the default resource culture.
            if (culture != CLocalization.RESOURCE_DEFAULT)
            {
                SetLocalizedFonts(culture);
            }

            // Reading Handle forces the window to exist so its DPI can be queried.
            Graphics graphics = Graphics.FromHwnd(Handle);
            Size newSize = BitmapToRegion.GetNewSize((int)graphics.DpiX);
            var bitmap = new Bitmap(BackgroundImage, newSize);
            // The border is removed before sizing so Width and Height equal the scaled bitmap, and
            // the region comes from that same bitmap so its outline matches the window; white and
            // 100 are passed to the region builder.
            FormBorderStyle = FormBorderStyle.None;
            Width = bitmap.Width;
            Height = bitmap.Height;
            Region = BitmapToRegion.getRegionFast(bitmap, Color.White, 100);
            bitmap.Dispose();
            graphics.Dispose();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // Closes only this window.
            this.Close();
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // Ends the whole application, not just this window.
            Application.Exit();
        }

        /// <summary>
        /// Draws a 3-pixel lime frame from 0,0 to Width-1,Height-1 so the right and bottom edges
        /// stay inside the window; the pen and handle-based Graphics are disposed on every paint.
        /// </summary>
        private void frmLinaMouseStep2_Paint(object sender, PaintEventArgs e)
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
        /// Only RESOURCE_CHINA changes anything: the header gets FONT_SIMHEI at 20 points and the
        /// instruction labels and Button1 get it at 12; ButtonClose keeps its font.
        /// </summary>
        private void SetLocalizedFonts(String culture)
        {
            if (culture == CLocalization.RESOURCE_CHINA)
            {
                labelHeader.Font = new Font(CLocalization.FONT_SIMHEI, 20f);
                labelInstruction1.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                labelInstruction2.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                labelInstruction3.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                labelInstruction4.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                labelInstruction5.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                labelInstruction6.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
                Button1.Font = new Font(CLocalization.FONT_SIMHEI, 12f);
            }
        }

        private void frmLinaMouseStep2_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Shifts the form by the cursor's offset from lastPoint while the left button is held.
        /// Example: pressed at (10,10), cursor now at (15,8) gives Left += 5 and Top -= 2; the
        /// control moves with the form, so the cursor is back at (10,10) relative to it and the
        /// next event adds only new movement.
        /// </summary>
        private void frmLinaMouseStep2_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Left += e.X - lastPoint.X;
                Top += e.Y - lastPoint.Y;
            }
        }

        /// <summary>
        /// These forwarding pairs let a press on any label or panel start a drag; without them
        /// child controls would swallow the mouse events.
        /// </summary>
        private void labelHeader_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void labelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }

        private void panelStep1_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void panelStep1_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }

        private void panelStep2_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void panelStep2_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }

        private void panelStep3_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void panelStep3_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }

        private void labelInstruction1_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction1_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }
      
        private void labelInstruction2_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction2_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }

        private void labelInstruction3_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction3_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }

        private void labelInstruction4_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction4_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }

        private void labelInstruction5_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction5_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }

        private void labelInstruction6_MouseDown(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseDown(sender, e);
        }

        private void labelInstruction6_MouseMove(object sender, MouseEventArgs e)
        {
            this.frmLinaMouseStep2_MouseMove(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Colours set before a control's ApplyResources call can be overridden by resource values,
        /// while properties set after it win. Controls added earlier sit higher in z-order, and
        /// DeepPink pixels become transparent through TransparencyKey.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(frmLinaMouseStep2));
            Button1 = new Button();
            ButtonClose = new Button();
            labelInstruction1 = new Label();
            labelInstruction3 = new Label();
            labelInstruction6 = new Label();
            panelStep1 = new Panel();
            panelStep2 = new Panel();
            labelHeader = new Label();
            panelStep3 = new Panel();
            labelInstruction2 = new Label();
            labelInstruction4 = new Label();
            labelInstruction5 = new Label();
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
            labelInstruction3.BackColor = Color.Transparent;
            resources.ApplyResources(labelInstruction3, "labelInstruction3");
            labelInstruction3.ForeColor = Color.Gainsboro;
            labelInstruction3.Name = "labelInstruction3";
            labelInstruction3.MouseMove += labelInstruction3_MouseMove;
            labelInstruction3.MouseDown += labelInstruction3_MouseDown;
            labelInstruction6.BackColor = Color.Transparent;
            resources.ApplyResources(labelInstruction6, "labelInstruction6");
            labelInstruction6.ForeColor = Color.Gainsboro;
            labelInstruction6.Name = "labelInstruction6";
            labelInstruction6.MouseMove += labelInstruction6_MouseMove;
            labelInstruction6.MouseDown += labelInstruction6_MouseDown;
            panelStep1.BackgroundImage = Resources.mamba_step11;
            resources.ApplyResources(panelStep1, "panelStep1");
            panelStep1.Name = "panelStep1";
            panelStep1.MouseMove += panelStep1_MouseMove;
            panelStep1.MouseDown += panelStep1_MouseDown;
            panelStep2.BackgroundImage = Resources.mamba_step21;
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
            panelStep3.BackgroundImage = Resources.mamba_step3;
            resources.ApplyResources(panelStep3, "panelStep3");
            panelStep3.Name = "panelStep3";
            panelStep3.MouseMove += panelStep3_MouseMove;
            panelStep3.MouseDown += panelStep3_MouseDown;
            labelInstruction2.BackColor = Color.Transparent;
            resources.ApplyResources(labelInstruction2, "labelInstruction2");
            labelInstruction2.ForeColor = Color.Gainsboro;
            labelInstruction2.Name = "labelInstruction2";
            labelInstruction2.MouseMove += labelInstruction2_MouseMove;
            labelInstruction2.MouseDown += labelInstruction2_MouseDown;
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
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            BackgroundImage = Resources.background;
            Controls.Add(labelInstruction5);
            Controls.Add(labelInstruction4);
            Controls.Add(labelInstruction2);
            Controls.Add(panelStep3);
            Controls.Add(labelHeader);
            Controls.Add(panelStep2);
            Controls.Add(panelStep1);
            Controls.Add(labelInstruction6);
            Controls.Add(labelInstruction3);
            Controls.Add(labelInstruction1);
            Controls.Add(ButtonClose);
            Controls.Add(Button1);
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmLinaMouseStep2";
            TransparencyKey = Color.DeepPink;
            Paint += frmLinaMouseStep2_Paint;
            MouseDown += frmLinaMouseStep2_MouseDown;
            MouseMove += frmLinaMouseStep2_MouseMove;
            ResumeLayout(false);
        }
    }
}
