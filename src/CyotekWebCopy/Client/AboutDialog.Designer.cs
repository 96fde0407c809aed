namespace Cyotek.WebCopy.Client
{
  partial class AboutDialog
  {
    #region Fields

    private System.ComponentModel.IContainer _components;

    private Cyotek.Windows.Forms.SystemIconBox _captionIcon;

    private Cyotek.Windows.Forms.HeaderLabel _captionLabel;

    private Cyotek.Windows.Forms.GroupBox _panelGroupBox;

    private System.Windows.Forms.Button _closeButton;

    private Cyotek.Windows.Forms.LinkLabel _statusLink;

    private System.Windows.Forms.Label _filesLabel;

    private System.Windows.Forms.Label _downloadedSizeLabel;

    private System.Windows.Forms.Label _filesResultValueLabel;

    private System.Windows.Forms.Label _downloadedSizeResultLabel;

    private System.Windows.Forms.Label _startTimeLabel;

    private System.Windows.Forms.Label _endTimeLabel;

    private System.Windows.Forms.Label _elapsedTimeLabel;

    private System.Windows.Forms.Label _startTimeResultLabel;

    private System.Windows.Forms.Label _endTimeResultLabel;

    private System.Windows.Forms.Label _elapsedTimeResultLabel;

    private Cyotek.Windows.Forms.CommandLinkEx _actionsLink;

    private Cyotek.Windows.Forms.SimpleLabel _issuesLabel;

    #endregion Fields

    #region Methods

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
      this._captionLabel = new Cyotek.Windows.Forms.HeaderLabel();
      this._panelGroupBox = new Cyotek.Windows.Forms.GroupBox();
      this._closeButton = new System.Windows.Forms.Button();
      this._statusLink = new Cyotek.Windows.Forms.LinkLabel();
      this._filesLabel = new System.Windows.Forms.Label();
      this._downloadedSizeLabel = new System.Windows.Forms.Label();
      this._filesResultValueLabel = new System.Windows.Forms.Label();
      this._downloadedSizeResultLabel = new System.Windows.Forms.Label();
      this._startTimeLabel = new System.Windows.Forms.Label();
      this._endTimeLabel = new System.Windows.Forms.Label();
      this._elapsedTimeLabel = new System.Windows.Forms.Label();
      this._startTimeResultLabel = new System.Windows.Forms.Label();
      this._endTimeResultLabel = new System.Windows.Forms.Label();
      this._elapsedTimeResultLabel = new System.Windows.Forms.Label();
      this._actionsLink = new Cyotek.Windows.Forms.CommandLinkEx();
      this._issuesLabel = new Cyotek.Windows.Forms.SimpleLabel();
      this._captionIcon = new Cyotek.Windows.Forms.SystemIconBox();
      this._panelGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // _captionLabel
      // 
      this._captionLabel.Location = new System.Drawing.Point(59, 12);
      this._captionLabel.Name = "_captionLabel";
      this._captionLabel.Size = new System.Drawing.Size(118, 21);
      this._captionLabel.TabIndex = 0;
      this._captionLabel.Text = Properties.Resources.ABOUT_CAPTION;
      // 
      // _panelGroupBox
      // 
      this._panelGroupBox.BackColor = System.Drawing.SystemColors.Control;
      this._panelGroupBox.Controls.Add(this._closeButton);
      this._panelGroupBox.Controls.Add(this._statusLink);
      this._panelGroupBox.Dock = System.Windows.Forms.DockStyle.Bottom;
      this._panelGroupBox.Location = new System.Drawing.Point(0, 318);
      this._panelGroupBox.Margin = new System.Windows.Forms.Padding(3, 12, 3, 3);
      this._panelGroupBox.Name = "_panelGroupBox";
      this._panelGroupBox.Size = new System.Drawing.Size(561, 48);
      this._panelGroupBox.TabIndex = 13;
      this._panelGroupBox.TabStop = false;
      // 
      // _closeButton
      // 
      this._closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._closeButton.Location = new System.Drawing.Point(474, 13);
      this._closeButton.Name = "_closeButton";
      this._closeButton.Size = new System.Drawing.Size(75, 23);
      this._closeButton.TabIndex = 1;
      this._closeButton.Text = Properties.Resources.ABOUT_CLOSE;
      this._closeButton.UseVisualStyleBackColor = true;
      this._closeButton.Click += new System.EventHandler(this.CancelCloseButton_Click);
      // 
      // _statusLink
      // 
      this._statusLink.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      this._statusLink.Location = new System.Drawing.Point(12, 22);
      this._statusLink.Name = "_statusLink";
      this._statusLink.Size = new System.Drawing.Size(92, 14);
      this._statusLink.TabIndex = 0;
      this._statusLink.Text = Properties.Resources.ABOUT_STATUS;
      this._statusLink.Visible = false;
      this._statusLink.Click += new System.EventHandler(this.StatusLink_Click);
      // 
      // _filesLabel
      // 
      this._filesLabel.AutoSize = true;
      this._filesLabel.Location = new System.Drawing.Point(60, 43);
      this._filesLabel.Name = "_filesLabel";
      this._filesLabel.Size = new System.Drawing.Size(92, 13);
      this._filesLabel.TabIndex = 1;
      this._filesLabel.Text = Properties.Resources.ABOUT_FILES;
      // 
      // _downloadedSizeLabel
      // 
      this._downloadedSizeLabel.AutoSize = true;
      this._downloadedSizeLabel.Location = new System.Drawing.Point(60, 56);
      this._downloadedSizeLabel.Name = "_downloadedSizeLabel";
      this._downloadedSizeLabel.Size = new System.Drawing.Size(91, 13);
      this._downloadedSizeLabel.TabIndex = 3;
      this._downloadedSizeLabel.Text = Properties.Resources.ABOUT_DOWNLOADEDSIZE;
      // 
      // _filesResultValueLabel
      // 
      this._filesResultValueLabel.AutoSize = true;
      this._filesResultValueLabel.Location = new System.Drawing.Point(201, 43);
      this._filesResultValueLabel.Name = "_filesResultValueLabel";
      this._filesResultValueLabel.Size = new System.Drawing.Size(13, 13);
      this._filesResultValueLabel.TabIndex = 2;
      this._filesResultValueLabel.Text = Properties.Resources.ABOUT_VALUE;
      // 
      // _downloadedSizeResultLabel
      // 
      this._downloadedSizeResultLabel.AutoSize = true;
      this._downloadedSizeResultLabel.Location = new System.Drawing.Point(201, 56);
      this._downloadedSizeResultLabel.Name = "_downloadedSizeResultLabel";
      this._downloadedSizeResultLabel.Size = new System.Drawing.Size(13, 13);
      this._downloadedSizeResultLabel.TabIndex = 4;
      this._downloadedSizeResultLabel.Text = Properties.Resources.ABOUT_VALUE;
      // 
      // _startTimeLabel
      // 
      this._startTimeLabel.AutoSize = true;
      this._startTimeLabel.Location = new System.Drawing.Point(60, 69);
      this._startTimeLabel.Name = "_startTimeLabel";
      this._startTimeLabel.Size = new System.Drawing.Size(44, 13);
      this._startTimeLabel.TabIndex = 5;
      this._startTimeLabel.Text = Properties.Resources.ABOUT_STARTTIME;
      // 
      // _endTimeLabel
      // 
      this._endTimeLabel.AutoSize = true;
      this._endTimeLabel.Location = new System.Drawing.Point(60, 82);
      this._endTimeLabel.Name = "_endTimeLabel";
      this._endTimeLabel.Size = new System.Drawing.Size(60, 13);
      this._endTimeLabel.TabIndex = 7;
      this._endTimeLabel.Text = Properties.Resources.ABOUT_ENDTIME;
      // 
      // _elapsedTimeLabel
      // 
      this._elapsedTimeLabel.AutoSize = true;
      this._elapsedTimeLabel.Location = new System.Drawing.Point(60, 95);
      this._elapsedTimeLabel.Name = "_elapsedTimeLabel";
      this._elapsedTimeLabel.Size = new System.Drawing.Size(50, 13);
      this._elapsedTimeLabel.TabIndex = 9;
      this._elapsedTimeLabel.Text = Properties.Resources.ABOUT_ELAPSEDTIME;
      // 
      // _startTimeResultLabel
      // 
      this._startTimeResultLabel.AutoSize = true;
      this._startTimeResultLabel.Location = new System.Drawing.Point(201, 69);
      this._startTimeResultLabel.Name = "_startTimeResultLabel";
      this._startTimeResultLabel.Size = new System.Drawing.Size(13, 13);
      this._startTimeResultLabel.TabIndex = 6;
      this._startTimeResultLabel.Text = Properties.Resources.ABOUT_VALUE;
      // 
      // _endTimeResultLabel
      // 
      this._endTimeResultLabel.AutoSize = true;
      this._endTimeResultLabel.Location = new System.Drawing.Point(201, 82);
      this._endTimeResultLabel.Name = "_endTimeResultLabel";
      this._endTimeResultLabel.Size = new System.Drawing.Size(13, 13);
      this._endTimeResultLabel.TabIndex = 8;
      this._endTimeResultLabel.Text = Properties.Resources.ABOUT_VALUE;
      // 
      // _elapsedTimeResultLabel
      // 
      this._elapsedTimeResultLabel.AutoSize = true;
      this._elapsedTimeResultLabel.Location = new System.Drawing.Point(201, 95);
      this._elapsedTimeResultLabel.Name = "_elapsedTimeResultLabel";
      this._elapsedTimeResultLabel.Size = new System.Drawing.Size(13, 13);
      this._elapsedTimeResultLabel.TabIndex = 10;
      this._elapsedTimeResultLabel.Text = Properties.Resources.ABOUT_VALUE;
      // 
      // _actionsLink
      // 
      this._actionsLink.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this._actionsLink.Image = (System.Drawing.Image)resources.GetObject("_actionsLink.Image");
      this._actionsLink.Location = new System.Drawing.Point(63, 154);
      this._actionsLink.Margin = new System.Windows.Forms.Padding(3, 12, 3, 12);
      this._actionsLink.Name = "_actionsLink";
      this._actionsLink.NoteText = Properties.Resources.ABOUT_DONATE_NOTE;
      this._actionsLink.Size = new System.Drawing.Size(486, 58);
      this._actionsLink.TabIndex = 12;
      this._actionsLink.Text = Properties.Resources.ABOUT_DONATE;
      this._actionsLink.Click += new System.EventHandler(this.DonateLinkLabel_Click);
      // 
      // _issuesLabel
      // 
      this._issuesLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this._issuesLabel.BackColor = System.Drawing.SystemColors.Info;
      this._issuesLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this._issuesLabel.FitToWidth = true;
      this._issuesLabel.ForeColor = System.Drawing.SystemColors.InfoText;
      this._issuesLabel.Image = (System.Drawing.Image)resources.GetObject("_issuesLabel.Image");
      this._issuesLabel.Location = new System.Drawing.Point(63, 120);
      this._issuesLabel.Margin = new System.Windows.Forms.Padding(3, 12, 3, 0);
      this._issuesLabel.Name = "_issuesLabel";
      this._issuesLabel.Padding = new System.Windows.Forms.Padding(3);
      this._issuesLabel.Size = new System.Drawing.Size(486, 24);
      this._issuesLabel.TabIndex = 14;
      this._issuesLabel.Text = Properties.Resources.ABOUT_ISSUES;
      this._issuesLabel.Visible = false;
      this._issuesLabel.WordWrap = true;
      // 
      // _captionIcon
      // 
      this._captionIcon.Icon = Cyotek.Windows.Forms.SystemIcon.Warning;
      this._captionIcon.Location = new System.Drawing.Point(12, 12);
      this._captionIcon.Name = "_captionIcon";
      this._captionIcon.Size = new System.Drawing.Size(32, 32);
      this._captionIcon.TabIndex = 0;
      this._captionIcon.TabStop = false;
      // 
      // AboutDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.BackColor = System.Drawing.SystemColors.Window;
      this.CancelButton = this._closeButton;
      this.ClientSize = new System.Drawing.Size(561, 366);
      this.Controls.Add(this._issuesLabel);
      this.Controls.Add(this._actionsLink);
      this.Controls.Add(this._elapsedTimeResultLabel);
      this.Controls.Add(this._endTimeResultLabel);
      this.Controls.Add(this._startTimeResultLabel);
      this.Controls.Add(this._elapsedTimeLabel);
      this.Controls.Add(this._endTimeLabel);
      this.Controls.Add(this._startTimeLabel);
      this.Controls.Add(this._downloadedSizeResultLabel);
      this.Controls.Add(this._filesResultValueLabel);
      this.Controls.Add(this._downloadedSizeLabel);
      this.Controls.Add(this._filesLabel);
      this.Controls.Add(this._panelGroupBox);
      this.Controls.Add(this._captionLabel);
      this.Controls.Add(this._captionIcon);
      this.ForeColor = System.Drawing.SystemColors.WindowText;
      this.Name = "AboutDialog";
      this.Text = Properties.Resources.ABOUT_TITLE;
      this._panelGroupBox.ResumeLayout(false);
      this._panelGroupBox.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion Methods
  }
}
