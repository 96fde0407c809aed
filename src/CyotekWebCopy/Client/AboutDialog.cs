using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ExceptionHandler;
using Cyotek.Media.Audio.Common;
using Cyotek.Web;
using Cyotek.Windows.Forms;
using Cyotek.WebCopy.ApplicationServices;
using Cyotek.WebCopy.Client.Properties;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Cyotek.Web.Crawler;

namespace Cyotek.WebCopy.Client
{
  internal partial class AboutDialog : Dialog
  {
    #region Constants

    private const string _issuesError = "One or more page errors were detected. Please view the Errors tab for more details.";

    private const string _issuesSkipped = "One or more page were skipped as being above the root. If this is not intended, please view the Skipped tab for more details.";

    #endregion Constants

    #region Fields

    private CopyPhase _phase;

    private PostCopyActionCollection _postCopyActions;

    private bool _succeeded;

    private WebsiteCopier _websiteCopier;

    private LinkInfo[] _erroredItems;

    private bool _hasErrors;

    private WebCopyProject _project;

    #endregion Fields

    #region Constructors

    public AboutDialog()
    {
      this.InitializeComponent();
    }

    #endregion Constructors

    #region Properties

    public PostCopyActionCollection PostCopyActions
    {
      get { return _postCopyActions; }
      set { _postCopyActions = value; }
    }

    public bool Succeeded
    {
      get { return _succeeded; }
      set { _succeeded = value; }
    }

    public WebsiteCopier WebsiteCopier
    {
      get { return _websiteCopier; }
      set { _websiteCopier = value; }
    }

    public bool HasErrors
    {
      get { return _hasErrors; }
      set { _hasErrors = value; }
    }

    public WebCopyProject Project
    {
      get { return _project; }
      set { _project = value; }
    }

    internal CopyPhase Phase
    {
      get { return _phase; }
      set { _phase = value; }
    }

    #endregion Properties

    #region Methods

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Only CommandLink controls placed directly on the form have CommandLink_Click removed
        // here.
        foreach (Control control in this.Controls)
        {
          if (control is CommandLink link)
          {
            link.Click -= this.CommandLink_Click;
          }
        }

        if (_components != null)
        {
          _components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    protected override void OnLoad(EventArgs e)
    {
      int captionLinkTop;
      bool hasSkippedItems;

      base.OnLoad(e);

      switch (this._phase)
      {
        default:
          // A failed crawl always shows the failure caption, even when _succeeded is true.
          _captionLabel.Text = _websiteCopier.CrawlFailed ? Resources.ABOUT_CAPTION_FAILEDDOWNLOAD : _succeeded ? Resources.ABOUT_CAPTION_SUCCESSDOWNLOAD : Resources.ABOUT_CAPTION_FAILEDDOWNLOAD;
          break;

        case CopyPhase.Release:
          _captionLabel.Text = _websiteCopier.CrawlFailed ? Resources.ABOUT_CAPTION_FAILEDDOWNLOAD_RELEASE : _succeeded ? Resources.ABOUT_CAPTION_SUCCESSDOWNLOAD_RELEASE : Resources.ABOUT_CAPTION_FAILEDDOWNLOAD_RELEASE;
          break;
      }

      captionLinkTop = _issuesLabel.Top;
      // Only links from the current scan count, so earlier scans' errors in LinkMap are not
      // reported; the array is kept for StatusLink_Click.
      _erroredItems = this._project.LinkMap.Where(p => p.ScanIndex == _project.ScanIndex && p.Exception != null).ToArray();
      // The report link appears only when at least one link failed.
      _statusLink.Visible = _erroredItems.Length > 0;
      _filesResultValueLabel.Text = _websiteCopier.DownloadCount.ToString(CultureInfo.InvariantCulture);
      // Times are converted to local before display; elapsed time comes from the unconverted
      // values.
      _startTimeResultLabel.Text = _websiteCopier.Started.ToLocalTime().ToLongTimeString();
      _downloadedSizeResultLabel.Text = new FileSize(_websiteCopier.TotalDownloadedBytes).ToString(default(ByteUnit));
      _elapsedTimeResultLabel.Text = (_websiteCopier.Ended - _websiteCopier.Started).ToUnitString();
      _endTimeResultLabel.Text = _websiteCopier.Ended.ToLocalTime().ToLongTimeString();

      hasSkippedItems = this._project.LinkMap.Any(p => p.ScanIndex == _project.ScanIndex && p.SkipReason == SkipReason.TargetParentExcluded);

      if (_hasErrors || hasSkippedItems)
      {
        // The text shows the skipped-pages message whenever skipped items exist, otherwise the
        // page-error message.
        _issuesLabel.Text = this.GetIssueLabelText(_hasErrors, hasSkippedItems);
        _issuesLabel.Visible = true;
        // Moves the actions link below the issues label with a 9 px gap, e.g. 120 + 24 + 9 = 153.
        captionLinkTop += _issuesLabel.Height + 9;
      }

      _captionIcon.Icon = this.GetCaptionIcon();

      _actionsLink.Top = captionLinkTop;

      if (_postCopyActions != null)
      {
        int linkLeft;
        int linkTop;
        int linkWidth;
        int linkHeight;
        int linkTabIndex;

        linkLeft = _actionsLink.Left;
        // Generated links stack directly under the donate link at its width and height, one per
        // action.
        linkTop = _actionsLink.Bottom;
        linkWidth = _actionsLink.Width;
        linkHeight = _actionsLink.Height;
        linkTabIndex = _actionsLink.TabIndex;

        foreach (PostCopyAction action in this._postCopyActions)
        {
          CommandLinkEx link;

          link = new CommandLinkEx
          {
            Text = action.Title,
            NoteText = action.Description,
            Image = action.Image,
            TabIndex = linkTabIndex,
            Left = linkLeft,
            Top = linkTop,
            Width = linkWidth,
            Height = linkHeight,
            Tag = action
          };

          linkTabIndex++;

          this.Controls.Add(link);
          link.Click += this.CommandLink_Click;

          // With the donate link at 154 and height 58, the first action sits at 212 and a second
          // at 270.
          linkTop += linkHeight;
        }

        // Keeps the bottom panel after every generated link in tab order.
        _panelGroupBox.TabIndex = linkTabIndex + 1;

        // Sizes the form to end at the last link plus the docked panel and its top margin, e.g.
        // 328 + 48 + 12 = 388.
        this.SetClientHeight(linkTop + _panelGroupBox.Height + _panelGroupBox.Margin.Top);
      }
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      // The sound depends only on _succeeded, not on CrawlFailed.
      if (ServiceManager.Current.Settings.PlaySounds)
      {
        if (this._succeeded)
        {
          AudioResourcePlayer.PlaySuccess();
        }
        else
        {
          AudioResourcePlayer.PlayFailed();
        }
      }
    }

    private void CancelCloseButton_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// Tag holds the PostCopyAction attached in OnLoad; errors from the action are shown to the
    /// user instead of escaping the click handler.
    /// </summary>
    private void CommandLink_Click(object sender, EventArgs e)
    {
      try
      {
        ((PostCopyAction)((Control)sender).Tag).Action();
      }
      catch (Exception ex)
      {
        ExceptionManager.ProcessUserException(ex, "Unable to execute command", "Unable to execute command due to the following error:");
      }
    }

    private void DonateLinkLabel_Click(object sender, EventArgs e)
    {
      ProcessHelpers.OpenUrl(CyotekUri.GetDonateUri());
    }

    private string GetIssueLabelText(bool hasErrors, bool hasSkippedItems)
    {
      string result;

      if (hasErrors && hasSkippedItems)
      {
        result = _issuesSkipped;
      }
      else
      {
        result = hasSkippedItems ? _issuesSkipped : _issuesError;
      }

      return result;
    }

    private Cyotek.Windows.Forms.SystemIcon GetCaptionIcon()
    {
      Cyotek.Windows.Forms.SystemIcon icon;

      // Failure takes precedence over page errors, which take precedence over the plain
      // information icon.
      if (!_succeeded)
      {
        icon = Cyotek.Windows.Forms.SystemIcon.Error;
      }
      else if (this._hasErrors)
      {
        icon = Cyotek.Windows.Forms.SystemIcon.Warning;
      }
      else
      {
        icon = Cyotek.Windows.Forms.SystemIcon.Information;
      }

      return icon;
    }
    private void StatusLink_Click(object sender, EventArgs e)
    {
      Exception[] exceptions;
      DateTime utcNow;
      bool includeTraceInformation;
      string description;

      exceptions = _erroredItems.Select(p => p.Exception).ToArray();
      utcNow = DateTime.UtcNow;
      includeTraceInformation = true;
      // One URI per line, in the same order as the exceptions list.
      description = string.Join(Environment.NewLine, _erroredItems.Select(p => p.Uri.ToRawString()).ToArray());

      ExceptionManager.ShowSendReportDialog(exceptions, utcNow, includeTraceInformation, description);
    }

    #endregion
  }
}
