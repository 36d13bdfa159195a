using System;
using System.ComponentModel;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;

namespace MouseUpdater
{
  partial class frmLynnMouseUpdater
  {

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLynnMouseUpdater));
      this.ButtonUpdate = new System.Windows.Forms.Button();
      this.progressBar = new SmoothProgressBar.SmoothProgressBar();
      this.ButtonClose = new System.Windows.Forms.Button();
      this.labelHeader = new System.Windows.Forms.Label();
      this.labelMouseUpdateStatus = new System.Windows.Forms.Label();
      this.dbgLabelUpdaterStatus = new System.Windows.Forms.Label();
      this.ButtonNext = new System.Windows.Forms.Button();
      this.PrinetorInfoText = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // ButtonUpdate
      // 
      this.ButtonUpdate.BackColor = System.Drawing.Color.Black;
      resources.ApplyResources(this.ButtonUpdate, "ButtonUpdate");
      this.ButtonUpdate.Cursor = System.Windows.Forms.Cursors.Hand;
      this.ButtonUpdate.ForeColor = System.Drawing.Color.Silver;
      this.ButtonUpdate.Name = "ButtonUpdate";
      this.ButtonUpdate.UseVisualStyleBackColor = false;
      this.ButtonUpdate.Click += new System.EventHandler(this.ButtonUpdate_Click);
      // 
      // progressBar
      // 
      this.progressBar.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
      this.progressBar.BackColor = System.Drawing.Color.Transparent;
      this.progressBar.ForeColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.progressBar, "progressBar");
      this.progressBar.Maximum = 100;
      this.progressBar.Minimum = 0;
      this.progressBar.Name = "progressBar";
      this.progressBar.ProgressBarColor = System.Drawing.Color.Blue;
      this.progressBar.Value = 0;
      this.progressBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.progressBar_MouseMove);
      this.progressBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.progressBar_MouseDown);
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
      // labelMouseUpdateStatus
      // 
      this.labelMouseUpdateStatus.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.labelMouseUpdateStatus, "labelMouseUpdateStatus");
      this.labelMouseUpdateStatus.ForeColor = System.Drawing.Color.LightGray;
      this.labelMouseUpdateStatus.Name = "labelMouseUpdateStatus";
      // 
      // dbgLabelUpdaterStatus
      // 
      this.dbgLabelUpdaterStatus.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.dbgLabelUpdaterStatus, "dbgLabelUpdaterStatus");
      this.dbgLabelUpdaterStatus.ForeColor = System.Drawing.Color.Fuchsia;
      this.dbgLabelUpdaterStatus.Name = "dbgLabelUpdaterStatus";
      // 
      // ButtonNext
      // 
      this.ButtonNext.BackColor = System.Drawing.Color.Black;
      resources.ApplyResources(this.ButtonNext, "ButtonNext");
      this.ButtonNext.Cursor = System.Windows.Forms.Cursors.Hand;
      this.ButtonNext.ForeColor = System.Drawing.Color.Silver;
      this.ButtonNext.Name = "ButtonNext";
      this.ButtonNext.UseVisualStyleBackColor = false;
      this.ButtonNext.Click += new System.EventHandler(this.ButtonNext_Click);
      // 
      // PrinetorInfoText
      // 
      this.PrinetorInfoText.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.PrinetorInfoText, "PrinetorInfoText");
      this.PrinetorInfoText.ForeColor = System.Drawing.Color.LightGray;
      this.PrinetorInfoText.Name = "PrinetorInfoText";
      // 
      // frmLynnMouseUpdater
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
      this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
      this.BackgroundImage = global::MouseUpdater.Properties.Resources.razerbladeBG;
      this.Controls.Add(this.PrinetorInfoText);
      this.Controls.Add(this.dbgLabelUpdaterStatus);
      this.Controls.Add(this.labelMouseUpdateStatus);
      this.Controls.Add(this.labelHeader);
      this.Controls.Add(this.ButtonClose);
      this.Controls.Add(this.progressBar);
      this.Controls.Add(this.ButtonNext);
      this.Controls.Add(this.ButtonUpdate);
      this.Cursor = System.Windows.Forms.Cursors.Default;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.MaximizeBox = false;
      this.Name = "frmLynnMouseUpdater";
      this.TransparencyKey = System.Drawing.Color.DeepPink;
      this.Load += new System.EventHandler(this.frmLynnMouseUpdater_Load);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmLynnMouseUpdater_Paint);
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmLynnMouseUpdater_MouseDown);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmLynnMouseUpdater_FormClosing);
      this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmLynnMouseUpdater_MouseMove);
      this.ResumeLayout(false);

    }

    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button ButtonUpdate;
    private System.Windows.Forms.Button ButtonClose;
    private System.Windows.Forms.Label labelHeader;
    private System.Windows.Forms.Label labelMouseUpdateStatus;
    private System.Windows.Forms.Label dbgLabelUpdaterStatus;
    private SmoothProgressBar.SmoothProgressBar progressBar;
    private System.Windows.Forms.Button ButtonNext;
    private System.Windows.Forms.Label PrinetorInfoText;
  }
}
