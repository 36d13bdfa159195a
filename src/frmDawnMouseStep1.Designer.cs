namespace MouseUpdater
{
    partial class frmDawnMouseStep1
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDawnMouseStep1));
            Button1 = new System.Windows.Forms.Button();
            ButtonClose = new System.Windows.Forms.Button();
            labelInstruction3 = new System.Windows.Forms.Label();
            labelInstruction4 = new System.Windows.Forms.Label();
            labelInstruction5 = new System.Windows.Forms.Label();
            panelStep1 = new System.Windows.Forms.Panel();
            panelStep2 = new System.Windows.Forms.Panel();
            labelHeader = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // Button1
            // 
            Button1.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(Button1, "Button1");
            Button1.Cursor = System.Windows.Forms.Cursors.Hand;
            Button1.ForeColor = System.Drawing.Color.Silver;
            Button1.Name = "Button1";
            Button1.UseVisualStyleBackColor = false;
            Button1.Click += new System.EventHandler(Button1_Click);
            // 
            // ButtonClose
            // 
            ButtonClose.BackgroundImage = MouseUpdater.Properties.Resources.Close;
            resources.ApplyResources(ButtonClose, "ButtonClose");
            ButtonClose.Name = "ButtonClose";
            ButtonClose.Click += new System.EventHandler(ButtonClose_Click);
            // 
            // labelInstruction3
            // 
            labelInstruction3.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(labelInstruction3, "labelInstruction3");
            labelInstruction3.ForeColor = System.Drawing.Color.Gainsboro;
            labelInstruction3.Name = "labelInstruction3";
            labelInstruction3.MouseMove += new System.Windows.Forms.MouseEventHandler(labelInstruction3_MouseMove);
            labelInstruction3.MouseDown += new System.Windows.Forms.MouseEventHandler(labelInstruction3_MouseDown);
            // 
            // labelInstruction4
            // 
            labelInstruction4.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(labelInstruction4, "labelInstruction4");
            labelInstruction4.ForeColor = System.Drawing.Color.Gainsboro;
            labelInstruction4.Name = "labelInstruction4";
            labelInstruction4.MouseMove += new System.Windows.Forms.MouseEventHandler(labelInstruction4_MouseMove);
            labelInstruction4.MouseDown += new System.Windows.Forms.MouseEventHandler(labelInstruction4_MouseDown);
            // 
            // labelInstruction5
            // 
            labelInstruction5.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(labelInstruction5, "labelInstruction5");
            labelInstruction5.ForeColor = System.Drawing.Color.Gainsboro;
            labelInstruction5.Name = "labelInstruction5";
            labelInstruction5.MouseMove += new System.Windows.Forms.MouseEventHandler(labelInstruction5_MouseMove);
            labelInstruction5.MouseDown += new System.Windows.Forms.MouseEventHandler(labelInstruction5_MouseDown);
            // 
            // panelStep1
            // 
            panelStep1.BackgroundImage = MouseUpdater.Properties.Resources.imperator_step1;
            resources.ApplyResources(panelStep1, "panelStep1");
            panelStep1.Name = "panelStep1";
            panelStep1.MouseMove += new System.Windows.Forms.MouseEventHandler(panelStep1_MouseMove);
            panelStep1.MouseDown += new System.Windows.Forms.MouseEventHandler(panelStep1_MouseDown);
            // 
            // panelStep2
            // 
            panelStep2.BackgroundImage = MouseUpdater.Properties.Resources.imperator_step2;
            resources.ApplyResources(panelStep2, "panelStep2");
            panelStep2.Name = "panelStep2";
            panelStep2.MouseMove += new System.Windows.Forms.MouseEventHandler(panelStep2_MouseMove);
            panelStep2.MouseDown += new System.Windows.Forms.MouseEventHandler(panelStep2_MouseDown);
            // 
            // labelHeader
            // 
            labelHeader.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(labelHeader, "labelHeader");
            labelHeader.ForeColor = System.Drawing.Color.Lime;
            labelHeader.Name = "labelHeader";
            labelHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(labelHeader_MouseMove);
            labelHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(labelHeader_MouseDown);
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(label1, "label1");
            label1.ForeColor = System.Drawing.Color.Gainsboro;
            label1.Name = "label1";
            label1.MouseMove += new System.Windows.Forms.MouseEventHandler(label1_MouseMove);
            label1.MouseDown += new System.Windows.Forms.MouseEventHandler(label1_MouseDown);
            // 
            // label2
            // 
            label2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(label2, "label2");
            label2.ForeColor = System.Drawing.Color.Gainsboro;
            label2.Name = "label2";
            label2.MouseMove += new System.Windows.Forms.MouseEventHandler(label2_MouseMove);
            label2.MouseDown += new System.Windows.Forms.MouseEventHandler(label2_MouseDown);
            // 
            // frmDawnMouseStep1
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackgroundImage = MouseUpdater.Properties.Resources.razerbladeBG;
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(labelHeader);
            Controls.Add(panelStep2);
            Controls.Add(panelStep1);
            Controls.Add(labelInstruction5);
            Controls.Add(labelInstruction4);
            Controls.Add(labelInstruction3);
            Controls.Add(ButtonClose);
            Controls.Add(Button1);
            Cursor = System.Windows.Forms.Cursors.Default;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "frmDawnMouseStep1";
            TransparencyKey = System.Drawing.Color.DeepPink;
            Paint += new System.Windows.Forms.PaintEventHandler(frmDawnMouseStep1_Paint);
            MouseDown += new System.Windows.Forms.MouseEventHandler(frmDawnMouseStep1_MouseDown);
            MouseMove += new System.Windows.Forms.MouseEventHandler(frmDawnMouseStep1_MouseMove);
            ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Button Button1;
        private System.Windows.Forms.Button ButtonClose;
        private System.Windows.Forms.Label labelInstruction3;
        private System.Windows.Forms.Label labelInstruction4;
        private System.Windows.Forms.Label labelInstruction5;
        private System.Windows.Forms.Panel panelStep1;
        private System.Windows.Forms.Panel panelStep2;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
