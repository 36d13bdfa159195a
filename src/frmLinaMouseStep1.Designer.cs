namespace MouseUpdater
{
    partial class frmLinaMouseStep1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLinaMouseStep1));
            this.Button1 = new System.Windows.Forms.Button();
            this.ButtonClose = new System.Windows.Forms.Button();
            this.labelInstruction1 = new System.Windows.Forms.Label();
            this.labelInstruction2 = new System.Windows.Forms.Label();
            this.labelHeader = new System.Windows.Forms.Label();
            this.radioMouse = new System.Windows.Forms.RadioButton();
            this.radioChargingDock = new System.Windows.Forms.RadioButton();
            this.labelInstruction3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Button1
            // 
            resources.ApplyResources(this.Button1, "Button1");
            this.Button1.BackColor = System.Drawing.Color.Black;
            this.Button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Button1.FlatAppearance.BorderColor = System.Drawing.Color.Lime;
            this.Button1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.ForestGreen;
            this.Button1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.ForestGreen;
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
            // labelHeader
            // 
            this.labelHeader.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelHeader, "labelHeader");
            this.labelHeader.ForeColor = System.Drawing.Color.Lime;
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelHeader_MouseMove);
            this.labelHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelHeader_MouseDown);
            // 
            // radioMouse
            // 
            resources.ApplyResources(this.radioMouse, "radioMouse");
            this.radioMouse.BackColor = System.Drawing.Color.Transparent;
            this.radioMouse.ForeColor = System.Drawing.Color.Silver;
            this.radioMouse.Name = "radioMouse";
            this.radioMouse.UseVisualStyleBackColor = false;
            // 
            // radioChargingDock
            // 
            resources.ApplyResources(this.radioChargingDock, "radioChargingDock");
            this.radioChargingDock.BackColor = System.Drawing.Color.Transparent;
            this.radioChargingDock.ForeColor = System.Drawing.Color.Silver;
            this.radioChargingDock.Name = "radioChargingDock";
            this.radioChargingDock.UseVisualStyleBackColor = false;
            // 
            // labelInstruction3
            // 
            this.labelInstruction3.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelInstruction3, "labelInstruction3");
            this.labelInstruction3.ForeColor = System.Drawing.Color.Gainsboro;
            this.labelInstruction3.Name = "labelInstruction3";
            this.labelInstruction3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelInstruction3_MouseMove);
            this.labelInstruction3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelInstruction3_MouseDown);
            // 
            // frmLinaMouseStep1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::MouseUpdater.Properties.Resources.background;
            this.Controls.Add(this.labelInstruction3);
            this.Controls.Add(this.radioChargingDock);
            this.Controls.Add(this.radioMouse);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.labelInstruction2);
            this.Controls.Add(this.labelInstruction1);
            this.Controls.Add(this.ButtonClose);
            this.Controls.Add(this.Button1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmLinaMouseStep1";
            this.TransparencyKey = System.Drawing.Color.DeepPink;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmLinaMouseStep1_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmLinaMouseStep1_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmLinaMouseStep1_MouseMove);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button Button1;
        private System.Windows.Forms.Button ButtonClose;
        private System.Windows.Forms.Label labelInstruction1;
        private System.Windows.Forms.Label labelInstruction2;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.RadioButton radioMouse;
        private System.Windows.Forms.RadioButton radioChargingDock;
        private System.Windows.Forms.Label labelInstruction3;
    }
}
