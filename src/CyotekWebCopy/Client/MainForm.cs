using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ExceptionHandler;
using Cyotek.Net.Http;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.Ui;
using Cyotek.Web.Crawler.Ui.Commands;
using Cyotek.Windows.Forms;
using Cyotek.Windows.Forms.IndirectUi;
using Cyotek.WebCopy.ApplicationServices;
using Cyotek.WebCopy.ApplicationServices.Commands;
using Cyotek.WebCopy.ApplicationServices.Resources;
using Cyotek.WebCopy.CommandLineInterface;

namespace Cyotek.WebCopy.Client
{
  internal sealed class MainForm : ApplicationForm, IWebCopyApplication, IApplication, IDirty
  {
    #region Private Member Declarations

    private static readonly object EventCopiedWebsite = new object();

    private static readonly object EventCopyingWebsite = new object();

    private bool _isBusy;

    private ProgressDialog _progressDialog;

    private WebCopyCommandLineOptions _commandLine;

    private WebsiteCopier _copier;

    private CopyPhase _currentState;

    private WebCopyProject _project;

    private ComboBoxMru _urlMru;

    private bool[] _viewDataValid;

    private CrawlerEventBinder _eventBinder;

    private bool _copyErrors;

    private System.ComponentModel.IContainer components;

    private CommandToolStripContainer _toolStripContainer;

    private Cyotek.Windows.Forms.SplitContainer _mainSplitContainer;

    private CommandButton _openInBrowserButton;

    private Cyotek.Windows.Forms.SplitContainer _rulesFormsSplitContainer;

    private RulesListView _rulesList;

    private CommandButton _editRulesButton;

    private FormsListView _formsList;

    private CommandButton _editFormsButton;

    private AutoCompleteComboBox _uriComboBox;

    private TabbedViewHost _projectTabContainer;

    private System.Windows.Forms.TabPage _resultsTab;

    private ResultsListView _resultsList;

    private CommandButton _browseSaveFolderButton;

    private CommandTextBox _saveFolderTextBox;

    private System.Windows.Forms.TabPage _errorsTab;

    private PageErrorsListView _pageErrorsList;

    private System.Windows.Forms.TabPage _siteMapTab;

    private SiteBrowserTreeView _siteBrowser;

    private CommandButton _openSaveFolderButton;

    private System.Windows.Forms.TabPage _skippedTab;

    private SkippedPagesListView _skippedList;

    private System.Windows.Forms.TabPage _pagesTab;

    private PagesListView _pagesList;

    private System.Windows.Forms.TabPage _differencesTab;

    private CrawlDifferencesListView _diffList;

    private System.Windows.Forms.Timer _resultsViewTimer;

    private CommandButton _captureFormButton;

    private System.Windows.Forms.RadioButton _showCurrentErrorsRadioButton;

    private System.Windows.Forms.RadioButton _showAllErrorsRadioButton;

    private System.Windows.Forms.Panel _errorsFilterPanel;

    private System.Windows.Forms.Timer _siteMapRefreshTimer;

    private CommandButton _testRulesButton;

    private CommandButton _copyButton;

    private CommandButton _quickScanButton;

    private System.Windows.Forms.TableLayoutPanel _headerTableLayoutPanel;

    #endregion Private Member Declarations

    #region Constructors

    public MainForm()
    {
      this.InitializeComponent();
      // This is assigned after InitializeComponent because the container does not exist before
      // then.
      this.ToolStripContainer = this._toolStripContainer;
    }

    #endregion Constructors

    #region Event Handling

    [Category("Action")]
    public event EventHandler<CopiedWebsiteEventArgs> CopiedWebsite
    {
      add { this.Events.AddHandler(EventCopiedWebsite, value); }
      remove { this.Events.RemoveHandler(EventCopiedWebsite, value); }
    }

    [Category("Action")]
    public event EventHandler CopyingWebsite
    {
      add { this.Events.AddHandler(EventCopyingWebsite, value); }
      remove { this.Events.RemoveHandler(EventCopyingWebsite, value); }
    }

    #endregion Event Handling

    #region Properties

    public override string WelcomeHelpTopic
    {
      get { return LocalizedText.ky(13388); }
    }

    public override string WelcomeSampleFile
    {
      get { return Path.Combine(ApplicationEnvironment.UserSettingsFolder, LocalizedText.ky(13601)); }
    }

    ProgressDialog IWebCopyApplication.ProgressDialog
    {
      get { return this._progressDialog; }
    }

    WebCopyProject IWebCopyApplication.Project
    {
      get { return this._project; }
      set
      {
        ServiceManager services;

        services = ServiceManager.Current;

        // The handlers must be removed from the old project and copier before the fields are
        // replaced, or they would keep raising into this form.
        this.DetachProjectEvents(this._project);
        this.DetachCopierEvents(this._copier);

        if (this._eventBinder != null)
        {
          this._eventBinder.Dispose();
        }

        this._project = value;
        // A fresh copier is made for every project. InitializeCopier must follow it because it
        // does nothing while _copier is null.
        this._copier = new WebsiteCopier(this._project);
        this.InitializeCopier();
        this.Document = value;
        this.AttachProjectEvents(value);
        this.AttachCopierEvents(this._copier);
        this._eventBinder = new CrawlerEventBinder(this._copier);
        this._resultsList.Bind(this._copier);
        this._siteBrowser.Project = this._project;

        // The services are replaced so that commands resolved later act on this copier and project
        // rather than the previous ones.
        services.AddService<WebsiteCopier>(this._copier);
        services.AddService<WebCrawler>(this._copier);
        services.AddService<WebCrawlerProject>(this._project);

        // Passing true resets every bound control and view to the new project.
        this.UpdateProject(true);
      }
    }

    WebsiteCopier IWebCopyApplication.WebsiteCopier
    {
      get { return this._copier; }
    }

    #endregion Properties

    #region Interface Methods

    bool IWebCopyApplication.ConfirmCancelAction()
    {
      return MessageWindow.Show(LocalizedText.ky(13581), this._progressDialog.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
    }

    void IWebCopyApplication.OpenFile(WebCopyProject project)
    {
      if (this.NewFile())
      {
        ((IWebCopyApplication)this).Project = project;
      }
    }

    #endregion Interface Methods

    #region Protected Overridden Methods

    protected override bool ConfirmCloseFile()
    {
      // A project cannot be closed or replaced while a crawl is running.
      return !this._isBusy && base.ConfirmCloseFile();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this._urlMru.Dispose();

        if (this.components != null)
        {
          this.components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    protected override void InitializeDefaultTools(ExternalToolsCollection definitions)
    {
      definitions.Add(new ExternalTool
      {
        Title = LocalizedText.ky(13775),
        Command = LocalizedText.ky(14120),
        Arguments = LocalizedText.ky(12867),
        InitialDirectory = LocalizedText.ky(13090)
      });

      definitions.Add(new ExternalTool
      {
        Title = LocalizedText.ky(15382),
        Command = LocalizedText.ky(15589),
        Arguments = LocalizedText.ky(13245)
      });

      definitions.Add(new ExternalTool
      {
        Title = LocalizedText.ky(13075),
        Command = LocalizedText.ky(13252),
        Arguments = LocalizedText.ky(13245)
      });

      definitions.Add(new ExternalTool
      {
        Title = LocalizedText.ky(13197),
        Command = LocalizedText.ky(13214),
        Arguments = LocalizedText.ky(13245)
      });

      definitions.Add(new ExternalTool
      {
        Title = LocalizedText.ky(15474),
        Command = LocalizedText.ky(15403),
        Arguments = LocalizedText.ky(15413)
      });
    }

    protected override bool NewFileCore()
    {
      bool result;

      result = this.ConfirmCloseFile();

      if (result)
      {
        this.OpenProject(string.Empty);
      }

      return result;
    }

    protected override void OnFileChanged(EventArgs e)
    {
      // Property dialogs are closed so none stay open over a different project.
      System.Windows.Forms.Application.OpenForms.CloseAll<LinkInfoPropertiesDialog>();

      // The site map becomes the default only for a project that has a file name.
      if (!string.IsNullOrEmpty(this.FileName) && ((WebCopyAppSettings)this.Settings).DefaultToSitemapView)
      {
        this._projectTabContainer.SelectedTab = this._siteMapTab;
      }
      else
      {
        this._projectTabContainer.SelectedTab = this._resultsTab;
      }

      this.UpdateStatusBar();

      base.OnFileChanged(e);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);

      if (!e.Cancel)
      {
        // The form is hidden before teardown so the dialog closing is not visible, and only once
        // the close has been allowed.
        this.Hide();
        this.CloseProgressDialog();
        // CertificateError is a static event, so it must be unhooked here or the static list would
        // keep this form alive.
        WebCrawler.CertificateError -= this.Copier_CertificateError;
      }
    }

    protected override void OnFormInitialized(EventArgs e)
    {
      base.OnFormInitialized(e);

      this.SmallImageList.FillImageList();

      this.OnSettingsReloaded();

      this.RegisterFileDropHandler(WebCopyStrings.Extension, this.FileDropHandler);

      this.InitializeCommands();

      this._urlMru = new ComboBoxMru(LocalizedText.ky(15575), this._uriComboBox);
      // The array is created after OnSettingsReloaded has already run, which is why
      // InvalidateSiteMap checks it for null. It has one flag per tab page and is indexed by tab
      // position.
      this._viewDataValid = new bool[this._projectTabContainer.TabPages.Count];

      MenuBuilder.BuildContextMenus();

      this.BindSplitter(this._rulesFormsSplitContainer);
      this.BindSplitter(this._mainSplitContainer);

      // The subscription is static and shared by every crawler, unlike the per-copier events
      // attached in the Project setter.
      WebCrawler.CertificateError += this.Copier_CertificateError;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // the tool bar needs to be above any panels, otherwise the layout gets thrown off
      this.Controls.SetChildIndex(this._toolStripContainer, 0);
    }

    protected override void OnOptionDialogInitializing(OptionDialogInitializationEventArgs e)
    {
      string name;

      name = e.Name;

      if (name == LocalizedText.ky(15536))
      {
        ServiceManager.Current.AddService<UiSettingGroupPageCollection>(SettingsPageBuilder.BuildSettingsPages());
      }
      else if (name == LocalizedText.ky(15945))
      {
        e.Categories = WebCrawlerOptionPages.CreatePropertiesTree();
      }
      else if (name == LocalizedText.ky(15963))
      {
        e.Categories.Add(WebCrawlerOptionPages.MetaProvidersAddinTab);
      }

      base.OnOptionDialogInitializing(e);
    }

    protected override void OnSettingsReloaded()
    {
      WebCopyAppSettings settings = (WebCopyAppSettings)ServiceManager.Current.Application.Settings;

      this.StatusStrip.Visible = settings.ShowStatusBar;

      this.SetSiteBrowserTextParts(settings);

      this.ApplyListColors(this._skippedList, settings);
      this.ApplyListColors(this._pagesList, settings);
      this.ApplyListColors(this._diffList, settings);

      this.InitializeCopier();

      this._resultsList.AutoScroll = settings.AutoScroll;

      this.InvalidateSiteMap();

      base.OnSettingsReloaded();
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      if (this._uriComboBox.CanFocus)
      {
        this._uriComboBox.Focus();
      }
    }

    protected override void OnToolsInitialized(ExternalToolsCollection e)
    {
      base.OnToolsInitialized(e);

      e.ProcessCommandLineFunction = this.OnProcessCommandLineFunction;
      e.ArgumentVariables = ValueMenuDefinitions.GetFileNameItems();
    }

    protected override OpenFileResult OpenFileCore(string fileName)
    {
      OpenFileResult result;

      result = OpenFileResult.Cancelled;

      if (this.ConfirmCloseFile())
      {
        // A missing file shows a message and reports Cancelled instead of failing.
        if (File.Exists(fileName))
        {
          if (this.OpenProject(fileName))
          {
            result = OpenFileResult.OK;
          }
        }
        else
        {
          MessageWindow.Show(string.Format(LocalizedText.ky(15922), fileName), MessageBoxIcon.Exclamation);
        }
      }

      return result;
    }

    protected override void ProcessCommandLine()
    {
      this._commandLine = new WebCopyCommandLineOptions(CommandLineTokenizer.Default);

      CommandLineSettingsApplier.ApplyProjectOptions(this._project, this._commandLine);

      // Analyze takes precedence over Download. The options are applied to the current project
      // before either one starts.
      if (this._commandLine.Analyze)
      {
        this.CommandManager[typeof(AnalyzeWebsiteCommand)].ExecuteAsync(CommandSource.System);
      }
      else if (this._commandLine.Download)
      {
        this.CommandManager[typeof(CopyWebsiteCommand)].ExecuteAsync(CommandSource.System);
      }
      else
      {
        base.ProcessCommandLine();
      }
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      bool result;

      // Escape is consumed while busy even when the user declines to cancel, so it never reaches
      // the base handling.
      if (keyData == Keys.Escape && this._isBusy)
      {
        if (((IWebCopyApplication)this).ConfirmCancelAction())
        {
          this._copier.Cancel();
        }

        result = true;
      }
      else
      {
        result = base.ProcessDialogKey(keyData);
      }

      return result;
    }

    protected override bool SaveFileCore(string fileName)
    {
      this._project.Write(fileName);

      return true;
    }

    protected override void SetControlState(bool enabled)
    {
      base.SetControlState(enabled);

      this._mainSplitContainer.Panel1.Enabled = enabled;

      foreach (Cyotek.Windows.Forms.ListView view in this._projectTabContainer.TabPages.Cast<TabPage>().SelectMany(tab => tab.Controls.OfType<Cyotek.Windows.Forms.ListView>()))
      {
        // Automatic filtering is switched off while busy, presumably so that items arriving during
        // the crawl are not refiltered each time.
        view.AutomaticFiltering = enabled;
      }

      // This timer refreshes the status bar once a second, and it runs only while the controls are
      // disabled during a crawl.
      this._resultsViewTimer.Enabled = !enabled;
    }

    #endregion Protected Overridden Methods

    #region Event Handlers

    private void ErrorFilterRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      this._pageErrorsList.ShowOnlyCurrent = this._showCurrentErrorsRadioButton.Checked;
    }

    private void ProgressDialog_Canceled(object sender, EventArgs e)
    {
      this._copier.Cancel();
    }

    private void ProgressDialog_Canceling(object sender, CancelEventArgs e)
    {
      if (this._isBusy && !((IWebCopyApplication)this).ConfirmCancelAction())
      {
        e.Cancel = true;
      }
    }

    #region Copier Events

    private void Copier_Analyzed(object sender, EventArgs e)
    {
      this.CompletePhase(CopyPhase.Analyze);
    }

    private void Copier_Analyzing(object sender, EventArgs e)
    {
      this.BeginPhase(CopyPhase.Analyze);
    }

    private void Copier_AuthorizationRequest(object sender, AuthenticationEventArgs e)
    {
      // In quiet mode nothing is prompted, and the arguments are left unchanged.
      if (!this._commandLine.Quiet)
      {
        if (this.InvokeRequired)
        {
          this.Invoke((EventHandler<AuthenticationEventArgs>)this.Copier_AuthorizationRequest, sender, e);
          return;
        }

        // The bar is paused while the modal prompt waits for input.
        this._progressDialog.ProgressBarState = ProgressBarState.Paused;

        using (BasicAuthenticationDialog dialog = new BasicAuthenticationDialog(e))
        {
          DialogResult result;

          result = dialog.ShowDialog(this);

          // Any result other than OK cancels this request. Abort also stops any further password
          // prompts for the project.
          if (result != DialogResult.OK)
          {
            e.Cancel = true;
          }

          if (result == DialogResult.Abort)
          {
            this._project.DoNotAskForPasswords = true;
          }
        }

        this._progressDialog.ProgressBarState = ProgressBarState.Normal;
      }
    }

    private void Copier_CertificateError(object sender, CertificateErrorEventArgs e)
    {
      if (!this._commandLine.Quiet)
      {
        if (this.InvokeRequired)
        {
          this.Invoke((EventHandler<CertificateErrorEventArgs>)this.Copier_CertificateError, sender, e);
          return;
        }

        // The progress dialog is closed so the modal certificate prompt is in front. It is
        // recreated only when the user chooses Ignore; otherwise it stays closed for the rest of
        // the run.
        this.CloseProgressAndActivate();

        using (InvalidCertificateDialog dialog = new InvalidCertificateDialog(e.Uri, e.Certificate, e.SslPolicyErrors))
        {
          if (dialog.ShowDialog(this) == DialogResult.Ignore)
          {
            e.Handled = true;
            this.CreateProgressDialog();
          }
        }
      }
    }

    private void Copier_CopiedWebsite(object sender, EventArgs e)
    {
      this.CompletePhase(CopyPhase.Copy);
    }

    private void Copier_CopyingWebsite(object sender, EventArgs e)
    {
      this.BeginPhase(CopyPhase.Copy);
    }

    private void Copier_CrawlException(object sender, ExceptionEventArgs e)
    {
      string title;
      string message;

      if (this._copier.IsAnalyzing)
      {
        message = LocalizedText.ky(14600);
        title = LocalizedText.ky(14523);
      }
      else
      {
        message = LocalizedText.ky(14609);
        title = LocalizedText.ky(14842);
      }

      e.ExceptionHandled = true;

      ExceptionManager.ProcessUserException(e.Exception, title, message);
    }

    private void Copier_Processing(object sender, UriCancelEventArgs e)
    {
      if (this.InvokeRequired)
      {
        this.Invoke((EventHandler<UriCancelEventArgs>)this.Copier_Processing, sender, e);
        return;
      }

      this.StatusText = string.Format(LocalizedText.ky(14797), e.Uri.PathAndQuery);

      if (this._progressDialog != null)
      {
        this._progressDialog.StatusText = e.Uri.PathAndQuery;
        // The dialog may be missing, for example while a certificate prompt is shown, so progress
        // is written only when it exists.
        this._progressDialog.Value = this._copier.CurrentRequest;
      }
    }

    private void Copier_Remapping(object sender, UriCancelEventArgs e)
    {
      if (this.InvokeRequired)
      {
        this.Invoke((EventHandler<UriCancelEventArgs>)this.Copier_Remapping, sender, e);
        return;
      }

      if (this._progressDialog != null)
      {
        this._progressDialog.StatusText = e.Uri.PathAndQuery;
        this._progressDialog.ActionText = LocalizedText.ky(14811);
        this._progressDialog.Value = this._copier.CurrentRequest;
      }

      this.StatusText = string.Format(LocalizedText.ky(14754), e.Uri.PathAndQuery);
    }

    private void Copier_TotalRequestsChanged(object sender, EventArgs e)
    {
      if (this._progressDialog != null)
      {
        if (this.InvokeRequired)
        {
          this.Invoke((EventHandler)this.Copier_TotalRequestsChanged, sender, e);
          return;
        }

        // The maximum is raised as new links are found, so Value stays within range.
        this._progressDialog.MaxValue = this._copier.TotalRequests;
      }
    }

    private void Copier_UriException(object sender, UriExceptionEventArgs e)
    {
      // These are set on the calling thread before marshalling. Invoke waits, so the copier sees
      // the exception as handled as soon as this returns.
      this._copyErrors = true;
      e.ExceptionHandled = true;

      if (this.InvokeRequired)
      {
        this.Invoke((EventHandler<UriExceptionEventArgs>)this.Copier_UriException, sender, e);
        return;
      }

      this._pageErrorsList.AddItem(this._project.LinkMap[e.Uri]);
    }

    private void Copier_UriSkipped(object sender, UriSkippedEventArgs e)
    {
      if (this.InvokeRequired)
      {
        this.Invoke((EventHandler<UriSkippedEventArgs>)this.Copier_UriSkipped, sender, e);
        return;
      }

      this._skippedList.AddItem(this._project.LinkMap[e.Uri]);
    }

    #endregion Copier Events

    private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Changes to this one property are ignored completely and do not mark the project dirty.
      if (!string.Equals(LocalizedText.ky(15122), e.PropertyName, StringComparison.OrdinalIgnoreCase))
      {
        if (this.InvokeRequired)
        {
          this.Invoke((Action<object, PropertyChangedEventArgs>)this.Project_PropertyChanged, sender, e);
          return;
        }

        // An empty property name still marks the project dirty but updates no control.
        if (!string.IsNullOrEmpty(e.PropertyName))
        {
          // The text is compared first so a change that came from this box does not write back
          // into it.
          if (string.Equals(e.PropertyName, LocalizedText.ky(15338), StringComparison.OrdinalIgnoreCase) && !this._saveFolderTextBox.Text.Equals(this._project.SaveFolder))
          {
            this._saveFolderTextBox.Text = this._project.SaveFolder;
          }
          else if (string.Equals(e.PropertyName, LocalizedText.ky(15359), StringComparison.OrdinalIgnoreCase) && !this._uriComboBox.Text.Equals(this._project.Uri))
          {
            this._uriComboBox.Text = this._project.Uri;
          }
          else if (TabUsageTracker.IsSiteMapProperty(e.PropertyName))
          {
            this.InvalidateSiteMap();
          }
        }

        this.IsDirty = true;
      }
    }

    private void RulesPanel_Resize(object sender, EventArgs e)
    {
      // This keeps the test button 6 px left of the edit button. With edit at 322 and test 55
      // wide, it gives 322 - 61 = 261.
      this._testRulesButton.Left = this._editRulesButton.Left - (this._testRulesButton.Width + 6);
      this._testRulesButton.Top = this._editRulesButton.Top;
    }

    private void FormsPanel_Resize(object sender, EventArgs e)
    {
      // With the edit button at 293 and the capture button 94 wide, this gives 293 - 100 = 193.
      this._captureFormButton.Left = this._editFormsButton.Left - (this._captureFormButton.Width + 6);
      this._captureFormButton.Top = this._editFormsButton.Top;
    }

    private void SiteMapRefreshTimer_Tick(object sender, EventArgs e)
    {
      // Stopping first makes the 500 ms timer act as a one-shot debounce. The site map is not
      // rebuilt while a crawl is running.
      this._siteMapRefreshTimer.Stop();

      if (!this._copier.IsCrawling)
      {
        this._siteBrowser.Populate();
      }
    }

    private void ResultsViewTimer_Tick(object sender, EventArgs e)
    {
      this.UpdateStatusBar();
    }

    #region Site Browser

    private void SiteBrowser_LoadedSubTree(object sender, CrawlerTreeNodeEventArgs e)
    {
      this.SetStatus(string.Empty);
    }

    private void SiteBrowser_LoadingSubTree(object sender, CrawlerTreeNodeEventArgs e)
    {
      this.SetStatus(LocalizedText.ky(15307));
    }

    private void SiteBrowser_NodeActivated(object sender, TreeViewEventArgs e)
    {
      CrawlerTreeNode node;

      node = e.Node as CrawlerTreeNode;

      // Only leaf nodes open properties; nodes with children are left to expand.
      if (node != null && node.Nodes.Count == 0)
      {
        this.CommandManager[typeof(UriNodeLinkPropertiesCommand)].Execute(CommandSource.System, node);
      }
    }

    #endregion Site Browser

    #region Project Items

    private void LinkList_ItemActivate(object sender, EventArgs e)
    {
      LinkInfoListView control;
      LinkInfo item;

      control = sender as LinkInfoListView;
      item = control?.SelectedItem;

      if (item != null)
      {
        WebCrawlerUiHelpers.ShowLinkInfoProperties(item);
      }
    }

    #endregion Project Items

    private void ProjectTabContainer_Selected(object sender, TabControlEventArgs e)
    {
      TabUsageTracker.TrackTabUsage(e.TabPage);
      this.RefreshSelectedView(false);
    }

    private void EditorButton_Resize(object sender, EventArgs e)
    {
      Control control;

      control = (Control)sender;

      // This pins the button to the bottom-right corner of its parent, inside its margin. With a
      // 380 x 182 panel, a 55 x 25 button and a margin of 3, it lands at (322, 154).
      control.Location = new Point(control.Parent.ClientSize.Width - (control.Width + control.Margin.Right), control.Parent.ClientSize.Height - (control.Height + control.Margin.Bottom));
    }

    #endregion Event Handlers

    #region Private Methods

    private void ApplyListColors(LinkInfoListView listView, WebCopyAppSettings settings)
    {
      listView.NewItemColor = settings.NewItemColor;
      listView.MissingItemColor = settings.MissingItemColor;
    }

    private void AttachCopierEvents(WebsiteCopier copier)
    {
      copier.AuthorizationRequest += this.Copier_AuthorizationRequest;
      copier.CrawlException += this.Copier_CrawlException;
      copier.UriException += this.Copier_UriException;
      copier.Processing += this.Copier_Processing;
      copier.Analyzing += this.Copier_Analyzing;
      copier.Analyzed += this.Copier_Analyzed;
      copier.CopyingWebsite += this.Copier_CopyingWebsite;
      copier.CopiedWebsite += this.Copier_CopiedWebsite;
      copier.UriSkipped += this.Copier_UriSkipped;
      copier.TotalRequestsChanged += this.Copier_TotalRequestsChanged;
      copier.Remapping += this.Copier_Remapping;
    }

    private void AttachProjectEvents(WebCrawlerProject project)
    {
      project.PropertyChanged += this.Project_PropertyChanged;
    }

    private void BeginPhase(CopyPhase phase)
    {
      string title;
      string action;

      if (this.InvokeRequired)
      {
        this.Invoke((Action<CopyPhase>)this.BeginPhase, phase);
        return;
      }

      // Only the outermost phase is remembered. A nested phase that begins while another is active
      // still resets the views and retitles the progress dialog, but it does not become the phase
      // that CompletePhase waits for.
      if (this._currentState == CopyPhase.None)
      {
        this._currentState = phase;
      }

      this.ResetViews(phase);

      switch (phase)
      {
        case CopyPhase.Analyze:
          title = LocalizedText.ky(15319);
          action = LocalizedText.ky(15274);
          break;

        case CopyPhase.Copy:
          title = LocalizedText.ky(15241);
          action = LocalizedText.ky(15260);
          break;

        default:
          throw new ArgumentException(LocalizedText.ky(9340));
      }

      this._isBusy = true;

      this.DisableControls();
      this.UpdateStatusBar();
      this.CreateProgressDialog();
      this._progressDialog.Text = title;
      this._progressDialog.ActionText = action;
      this.StatusText = action;

      if (phase == CopyPhase.Copy)
      {
        // The copying event is raised only for the copy phase, after the progress dialog has been
        // set up.
        this.OnCopyingWebsite(EventArgs.Empty);
      }
    }

    private void ClearViews(CopyPhase phase)
    {
      for (int i = 0; i < this._projectTabContainer.TabCount; i++)
      {
        foreach (Control control in this._projectTabContainer.TabPages[i].Controls)
        {
          // The first matching branch wins, so a control that is more than one of these types is
          // cleared only in the first way that matches.
          if (control is LinkInfoListView linkList)
          {
            linkList.Clear();
          }
          else if (control is Cyotek.Windows.Forms.ListView filteredList)
          {
            filteredList.Items.Clear();
            filteredList.ClearFilters();
          }
          else if (control is System.Windows.Forms.ListView list)
          {
            list.Items.Clear();
          }
          else if (control is System.Windows.Forms.TreeView tree)
          {
            tree.Nodes.Clear();
          }
          else if (control is TextBoxBase textBox)
          {
            textBox.Clear();
          }
          else if (control is WebBrowser browser)
          {
            browser.Navigate(LocalizedText.ky(16271));
          }
        }
      }

      // Only analysis moves the user back to the results tab.
      if (phase == CopyPhase.Analyze)
      {
        this._projectTabContainer.SelectedTab = this._resultsTab;
      }
    }

    private void CloseProgressAndActivate()
    {
      if (this._progressDialog != null)
      {
        this.CloseProgressDialog();
        this.BringToFront();
        this.Activate();
      }
    }

    private void CloseProgressDialog()
    {
      if (this._progressDialog != null)
      {
        // The handlers are removed before closing so that tearing the dialog down cannot call back
        // into the copier's Cancel.
        this._progressDialog.Canceled -= this.ProgressDialog_Canceled;
        this._progressDialog.Canceling -= this.ProgressDialog_Canceling;

        // The delayed show may not have created a handle yet. Close is called only on a live
        // window, but the dialog is always disposed and the field cleared.
        if (this._progressDialog.IsHandleCreated && !this._progressDialog.IsDisposed)
        {
          this._progressDialog.Close();
        }

        this._progressDialog.Dispose();
        this._progressDialog = null;
      }
    }

    /// <summary>
    /// BeginPhase records only the first phase while the state is None, so a completion for any
    /// other phase is ignored here. The controls are re-enabled only when the phase that started
    /// the run finishes.
    /// </summary>
    private void CompletePhase(CopyPhase phase)
    {
      if (phase == this._currentState)
      {
        if (this.InvokeRequired)
        {
          this.Invoke((Action<CopyPhase>)this.CompletePhase, phase);
          return;
        }

        this._currentState = CopyPhase.None;

        switch (phase)
        {
          case CopyPhase.Analyze:
          case CopyPhase.Copy:
            // A cancelled run does not reload views or show a completion window.
            if (!this._copier.Canceled)
            {
              this.RefreshSelectedView(true);
            }
            break;

          default:
            throw new ArgumentException(LocalizedText.ky(15180));
        }

        this._isBusy = false;

        this.EnableControls();
        this.StatusText = string.Empty;
        this.CloseProgressAndActivate();
        this.UpdateStatusBar();
        Cursor.Current = Cursors.Default;

        // After a run, the errors tab opens if any URI failed; otherwise the site map opens.
        this._projectTabContainer.SelectedTab = this._copyErrors ? this._errorsTab : this._siteMapTab;

        if (!this._copier.Canceled)
        {
          switch (phase)
          {
            case CopyPhase.Analyze:
              // If an analysis completes as part of a copy, the completion window is left for the
              // copy phase to show.
              if (!this._copier.IsCopying)
              {
                this.ShowCompletion(phase, null);
              }
              break;

            case CopyPhase.Copy:
              CopiedWebsiteEventArgs args;

              args = new CopiedWebsiteEventArgs();
              args.Actions.Add(new PostCopyAction
              {
                Title = LocalizedText.ky(15173),
                Description = LocalizedText.ky(15186),
                Image = Properties.Resources.OpenFolderImage,
                Action = this.OpenSaveFolder
              });

              this.OnCopiedWebsite(args);

              this.ShowCompletion(phase, args.Actions);
              break;
          }
        }
      }
    }

    private void CreateProgressDialog()
    {
      if (this._progressDialog == null || this._progressDialog.IsDisposed)
      {
        this._progressDialog = new ProgressDialog();
        this._progressDialog.Canceled += this.ProgressDialog_Canceled;
        this._progressDialog.Canceling += this.ProgressDialog_Canceling;
        this._progressDialog.AnimationFileName = ResourceCacheHolder.Cache.GetBinaryFile(LocalizedText.ky(14735));
        this._progressDialog.StatusText = string.Empty;

        // The dialog is shown only after 1000 ms. An existing, undisposed dialog is reused rather
        // than replaced.
        this._progressDialog.SetupDelayedShow(this, 1000);
      }
    }

    private void DetachCopierEvents(WebsiteCopier copier)
    {
      if (copier != null)
      {
        copier.AuthorizationRequest -= this.Copier_AuthorizationRequest;
        copier.CrawlException -= this.Copier_CrawlException;
        copier.UriException -= this.Copier_UriException;
        copier.Processing -= this.Copier_Processing;
        copier.Analyzing -= this.Copier_Analyzing;
        copier.Analyzed -= this.Copier_Analyzed;
        copier.CopyingWebsite -= this.Copier_CopyingWebsite;
        copier.CopiedWebsite -= this.Copier_CopiedWebsite;
        copier.UriSkipped -= this.Copier_UriSkipped;
        copier.TotalRequestsChanged -= this.Copier_TotalRequestsChanged;
        copier.Remapping -= this.Copier_Remapping;
      }
    }

    private void DetachProjectEvents(WebCrawlerProject project)
    {
      if (project != null)
      {
        project.PropertyChanged -= this.Project_PropertyChanged;
      }
    }

    private void DisableControls()
    {
      this.SetControlState(false);
    }

    private void EnableControls()
    {
      this.SetControlState(true);
    }

    private void FileDropHandler(string fileName)
    {
      this.OpenFile(fileName);
    }

    private void InitializeCommands()
    {
      ToolTip toolTip;
      ICommandManager commandManager;

      commandManager = ServiceManager.Current.CommandManager;

      toolTip = this.ToolTip;

      this._openInBrowserButton.Attach(commandManager[typeof(OpenSiteInBrowserCommand)], toolTip);
      this._browseSaveFolderButton.Attach(commandManager[typeof(BrowseSaveFolderCommand)], toolTip);
      this._editRulesButton.Attach(commandManager[typeof(RulesEditorCommand)], toolTip);
      this._editFormsButton.Attach(commandManager[typeof(FormsEditorCommand)], toolTip);
      this._captureFormButton.Attach(commandManager[typeof(CaptureFormCommand)], toolTip, LocalizedText.ky(16147));
      this._testRulesButton.Attach(commandManager[typeof(TestRulesCommand)], toolTip);
      this._uriComboBox.Attach((ITextCommand)commandManager[typeof(SettingsUriCommand)], toolTip);
      this._saveFolderTextBox.Attach((ITextCommand)commandManager[typeof(SettingsSaveFolderCommand)], toolTip);
      this._openSaveFolderButton.Attach(commandManager[typeof(OpenSaveFolderCommand)], toolTip);
      this._quickScanButton.Attach(commandManager[typeof(QuickAnalyzeWebsiteCommand)], toolTip);
      this._copyButton.Attach(commandManager[typeof(CopyWebsiteCommand)], toolTip);

      this.SetupActionButton(this._copyButton, LocalizedText.ky(16377), Properties.Resources.CopyWebsiteImage, LocalizedText.ky(16371));
      this.SetupActionButton(this._quickScanButton, LocalizedText.ky(16084), Properties.Resources.QuickScanImage, LocalizedText.ky(16039));

      // This is called once so the buttons are placed before the first resize event.
      this.RulesPanel_Resize(this._rulesFormsSplitContainer.Panel1, EventArgs.Empty);
      this.FormsPanel_Resize(this._rulesFormsSplitContainer.Panel2, EventArgs.Empty);
    }

    private void InitializeCopier()
    {
      if (this._copier != null)
      {
        WebCopyAppSettings settings;

        settings = (WebCopyAppSettings)this.Settings;

        // The settings hold sizes in kilobytes. For example, 64 becomes 65536 bytes.
        this._copier.HttpBufferSize = settings.HttpBufferSize * 1024;
        this._copier.MemoryBufferSize = settings.MemoryBufferSize * 1024;
        this._copier.AcceptLanguage = settings.DefaultAcceptLanguage;
      }
    }

    private void InvalidateSiteMap()
    {
      if (this._projectTabContainer.SelectedTab == this._siteMapTab)
      {
        // If the site map is visible, the debounce timer restarts so that a burst of changes
        // causes a single repopulate. Otherwise the tab is marked stale and reloads the next time
        // it is selected.
        this._siteMapRefreshTimer.Restart();
      }
      else if (this._viewDataValid != null)
      {
        this._viewDataValid[this._projectTabContainer.TabPages.IndexOf(this._siteMapTab)] = false;
      }
    }

    private void LoadView(TabPage page)
    {
      // The flag is set by SelectedIndex, not by the index of page, so callers must pass the
      // selected tab. It is set before loading, so a load that throws still counts as valid until
      // the next reset.
      this._viewDataValid[this._projectTabContainer.SelectedIndex] = true;

      this.SetStatus(LocalizedText.ky(15355));

      if (page == this._siteMapTab)
      {
        this._siteBrowser.Populate();
      }
      else if (page == this._skippedTab)
      {
        this._skippedList.LoadFrom(this._project.LinkMap);
      }
      else if (page == this._pagesTab)
      {
        this._pagesList.LoadFrom(this._project.LinkMap);
      }
      else if (page == this._errorsTab)
      {
        this._pageErrorsList.LoadFrom(this._project.LinkMap);
      }
      else if (page == this._differencesTab)
      {
        this._diffList.LoadFrom(this._project.LinkMap);
      }

      this.SetStatus(string.Empty);
    }

    private void OnCopiedWebsite(CopiedWebsiteEventArgs e)
    {
      EventHandler<CopiedWebsiteEventArgs> handler;

      handler = (EventHandler<CopiedWebsiteEventArgs>)this.Events[MainForm.EventCopiedWebsite];

      if (handler != null)
      {
        handler(this, e);
      }
    }

    private void OnCopyingWebsite(EventArgs e)
    {
      EventHandler handler;

      handler = (EventHandler)this.Events[MainForm.EventCopyingWebsite];

      if (handler != null)
      {
        handler(this, e);
      }
    }

    private string OnProcessCommandLineFunction(string input)
    {
      Dictionary<string, string> variables;

      variables = new Dictionary<string, string>();

      ExternalToolsCollection.AddDefaultVariables(variables);

      // This is added after the defaults. Dictionary.Add throws if a default variable already uses
      // this name.
      variables.Add(LocalizedText.ky(15133), this._project.Uri);

      return ExternalToolsCollection.ReplaceFields(variables, input);
    }

    private bool OpenProject(string fileName)
    {
      bool result = false;

      WebCopyProject project;

      // An empty name is how NewFileCore asks for a blank project.
      if (!string.IsNullOrEmpty(fileName))
      {
        try
        {
          this.StatusText = LocalizedText.ky(14726);

          if (WebCopyProject.IsProject(fileName))
          {
            project = WebCopyProject.Read(fileName);

            result = true;

            // A version above this value still loads, and result stays true. The user only gets a
            // warning.
            if (project.Version > 139)
            {
              MessageWindow.Warn(string.Format(LocalizedText.ky(14950), this.Application.ProductName), LocalizedText.ky(15023));
            }
          }
          else
          {
            // A file that is not a project is replaced with a blank project, and false is
            // returned.
            project = new WebCopyProject();
            MessageWindow.Warn(string.Format(LocalizedText.ky(15013), fileName), AssemblyHelpers.GetProductName());
          }
        }
        catch (Exception ex)
        {
          // When reading fails, the form still gets a blank project, so _project is never left
          // null.
          project = new WebCopyProject();

          ExceptionManager.ProcessUserException(ex, LocalizedText.ky(15023), LocalizedText.ky(15205), new object[] { ex.GetBaseException().Message });
        }
      }
      else
      {
        project = new WebCopyProject();
      }

      if (string.IsNullOrEmpty(project.SaveFolder))
      {
        project.SaveFolder = ((WebCopyAppSettings)ServiceManager.Current.Settings).DefaultSavePath;
      }

      // This runs after the default save folder has been applied, so a newly opened or blank
      // project starts clean.
      project.IsDirty = false;

      ((IWebCopyApplication)this).Project = project;

      return result;
    }

    private void OpenSaveFolder()
    {
      WindowsExplorer.OpenFolderInExplorer(this._project.GetBaseFolder());
    }

    private void RefreshSelectedView(bool force)
    {
      TabPage page;

      page = this._projectTabContainer.SelectedTab;

      // The results tab is skipped because it is bound live to the copier. Tabs whose first
      // control is an IViewerInterface are also skipped. The others load lazily and reload only
      // when stale or when force is set.
      if (page != null && page != this._resultsTab && (page.Controls.Count == 0 || !(page.Controls[0] is IViewerInterface)))
      {
        if (!this._viewDataValid[this._projectTabContainer.SelectedIndex] || force)
        {
          this.LoadView(page);
        }
      }
    }

    private void ResetViews(CopyPhase phase)
    {
      // All views are marked stale, so each reloads the next time it is selected.
      this._viewDataValid = new bool[this._projectTabContainer.TabPages.Count];

      this.ClearViews(phase);

      this._projectTabContainer.SelectedTab = this._resultsTab;

      // This error flag covers only the current run.
      this._copyErrors = false;
    }

    private void SetSiteBrowserTextParts(WebCopyAppSettings settings)
    {
      SiteBrowserTextParts parts;

      parts = SiteBrowserTextParts.None;

      if (settings.ShowFolderPaths)
      {
        parts |= SiteBrowserTextParts.PageFolderPath;
      }

      if (settings.ShowPageNames)
      {
        parts |= SiteBrowserTextParts.PageName;
      }

      if (settings.ShowPageTitles)
      {
        parts |= SiteBrowserTextParts.PageTitle;
      }

      if (settings.ShowPageUris)
      {
        parts |= SiteBrowserTextParts.PageUri;
      }

      this._siteBrowser.UseShellIcons = settings.UseShellIcons;
      this._siteBrowser.TextParts = parts;
      this._siteBrowser.NewItemColor = settings.NewItemColor;
      this._siteBrowser.MissingItemColor = settings.MissingItemColor;
      this._siteBrowser.MaximumChildren = settings.MaximumChildren;
    }

    private void SetupActionButton(CommandButton button, string text, Bitmap image, string toolTip)
    {
      button.Text = text;
      button.Image = image;
      button.TextImageRelation = TextImageRelation.ImageAboveText;
      this.ToolTip.SetToolTip(button, toolTip);
    }

    private void ShowCompletion(CopyPhase phase, PostCopyActionCollection actions)
    {
      // In quiet mode the completion window is skipped, but the quit check still runs.
      if (!this._commandLine.Quiet)
      {
        using (CopyWorker worker = new CopyWorker())
        {
          worker.op = this._copyErrors;
          worker.os = phase;
          worker.om = this._copier.Canceled;
          worker.oq = this._project;
          worker.oo = this._copier;
          worker.ol = actions;

          worker.Run();
        }
      }

      // The form exits only for a command-line run that asked to quit. Clearing IsDirty stops the
      // exit from prompting to save.
      if ((this._commandLine.Analyze || this._commandLine.Download) && this._commandLine.Quit)
      {
        this.IsDirty = false;
        this.CommandManager[typeof(ExitCommand)].Execute(CommandSource.System);
      }
    }

    private void UpdateProject(bool reset)
    {
      // With false, nothing is refreshed.
      if (reset)
      {
        this.StatusText = LocalizedText.ky(9256);

        this._uriComboBox.Text = this._project.Uri ?? string.Empty;
        this._saveFolderTextBox.Text = this._project.SaveFolder;

        this._formsList.Project = this._project;
        this._formsList.Collection = this._project.Forms;
        this._rulesList.Project = this._project;
        this._rulesList.Collection = this._project.Rules;
        this._rulesList.FeatureSupport = this._project.FeatureSupport;

        this.UpdateStatusBar();

        this.ResetViews(CopyPhase.None);
      }
    }

    private void UpdateStatusBar()
    {
      WebsiteCopier copier;

      copier = this._copier;

      if (copier != null)
      {
        CommandToolStripStatusLabel label;

        label = (CommandToolStripStatusLabel)this.StatusBar.Buttons[LocalizedText.ky(12461)];
        // Zero counts and zero byte totals hide their labels instead of showing 0.
        label.Text = copier.PendingRequests == 0 ? string.Empty : copier.PendingRequests.ToString(CultureInfo.InvariantCulture);
        label.Visible = copier.PendingRequests > 0;

        label = (CommandToolStripStatusLabel)this.StatusBar.Buttons[LocalizedText.ky(15448)];
        label.Text = copier.TotalDownloadedBytes == 0L ? string.Empty : new FileSize(copier.TotalDownloadedBytes).ToString(ByteUnit.Automatic);
        label.Visible = copier.TotalDownloadedBytes > 0L;

        label = (CommandToolStripStatusLabel)this.StatusBar.Buttons[LocalizedText.ky(15532)];

        // A Started value of MinValue means no crawl has run, and the label is hidden.
        if (copier.Started > DateTime.MinValue)
        {
          DateTime end;

          // Started is compared with UtcNow while crawling, so it must be a UTC time. Once the
          // crawl ends, Ended is used so the elapsed time stops growing.
          end = copier.IsCrawling ? DateTime.UtcNow : copier.Ended;

          label.Text = (end - copier.Started).ToUnitString();
          label.Visible = true;
        }
        else
        {
          label.Text = string.Empty;
          label.Visible = false;
        }
      }
    }

    #endregion Private Methods

    #region Component Designer

    private void InitializeComponent()
    {
      System.Windows.Forms.Label saveFolderLabel;
      System.Windows.Forms.Label websiteLabel;
      System.Windows.Forms.Panel headerPanel;
      System.Windows.Forms.Panel actionButtonsPanel;
      System.Windows.Forms.TableLayoutPanel rulesTableLayoutPanel;
      System.Windows.Forms.TableLayoutPanel formsTableLayoutPanel;
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this._toolStripContainer = new Cyotek.ApplicationServices.Windows.Forms.CommandToolStripContainer();
      this._mainSplitContainer = new Cyotek.Windows.Forms.SplitContainer();
      this._headerTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._saveFolderTextBox = new Cyotek.ApplicationServices.Windows.Forms.CommandTextBox();
      this._quickScanButton = new Cyotek.ApplicationServices.Windows.Forms.CommandButton();
      this._copyButton = new Cyotek.ApplicationServices.Windows.Forms.CommandButton();
      this._openSaveFolderButton = new Cyotek.ApplicationServices.Windows.Forms.CommandButton();
      this._uriComboBox = new Cyotek.WebCopy.Client.AutoCompleteComboBox();
      this._browseSaveFolderButton = new Cyotek.ApplicationServices.Windows.Forms.CommandButton();
      this._openInBrowserButton = new Cyotek.ApplicationServices.Windows.Forms.CommandButton();
      this._rulesFormsSplitContainer = new Cyotek.Windows.Forms.SplitContainer();
      this._rulesList = new Cyotek.Web.Crawler.Ui.RulesListView();
      this._testRulesButton = new Cyotek.ApplicationServices.Windows.Forms.CommandButton();
      this._editRulesButton = new Cyotek.ApplicationServices.Windows.Forms.CommandButton();
      this._editFormsButton = new Cyotek.ApplicationServices.Windows.Forms.CommandButton();
      this._formsList = new Cyotek.Web.Crawler.Ui.FormsListView();
      this._captureFormButton = new Cyotek.ApplicationServices.Windows.Forms.CommandButton();
      this._projectTabContainer = new Cyotek.ApplicationServices.Windows.Forms.TabbedViewHost();
      this._resultsTab = new System.Windows.Forms.TabPage();
      this._resultsList = new Cyotek.Web.Crawler.Ui.ResultsListView();
      this._errorsTab = new System.Windows.Forms.TabPage();
      this._pageErrorsList = new Cyotek.Web.Crawler.Ui.PageErrorsListView();
      this._errorsFilterPanel = new System.Windows.Forms.Panel();
      this._showAllErrorsRadioButton = new System.Windows.Forms.RadioButton();
      this._showCurrentErrorsRadioButton = new System.Windows.Forms.RadioButton();
      this._siteMapTab = new System.Windows.Forms.TabPage();
      this._siteBrowser = new Cyotek.Web.Crawler.Ui.SiteBrowserTreeView();
      this._skippedTab = new System.Windows.Forms.TabPage();
      this._skippedList = new Cyotek.Web.Crawler.Ui.SkippedPagesListView();
      this._pagesTab = new System.Windows.Forms.TabPage();
      this._pagesList = new Cyotek.Web.Crawler.Ui.PagesListView();
      this._differencesTab = new System.Windows.Forms.TabPage();
      this._diffList = new Cyotek.Web.Crawler.Ui.CrawlDifferencesListView();
      this._resultsViewTimer = new System.Windows.Forms.Timer();
      this._siteMapRefreshTimer = new System.Windows.Forms.Timer();
      saveFolderLabel = new System.Windows.Forms.Label();
      websiteLabel = new System.Windows.Forms.Label();
      headerPanel = new System.Windows.Forms.Panel();
      actionButtonsPanel = new System.Windows.Forms.Panel();
      rulesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      formsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._toolStripContainer.ContentPanel.SuspendLayout();
      this._toolStripContainer.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._mainSplitContainer)).BeginInit();
      this._mainSplitContainer.Panel1.SuspendLayout();
      this._mainSplitContainer.Panel2.SuspendLayout();
      this._mainSplitContainer.SuspendLayout();
      this._headerTableLayoutPanel.SuspendLayout();
      headerPanel.SuspendLayout();
      actionButtonsPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._rulesFormsSplitContainer)).BeginInit();
      this._rulesFormsSplitContainer.Panel1.SuspendLayout();
      this._rulesFormsSplitContainer.Panel2.SuspendLayout();
      this._rulesFormsSplitContainer.SuspendLayout();
      rulesTableLayoutPanel.SuspendLayout();
      formsTableLayoutPanel.SuspendLayout();
      this._projectTabContainer.SuspendLayout();
      this._resultsTab.SuspendLayout();
      this._errorsTab.SuspendLayout();
      this._errorsFilterPanel.SuspendLayout();
      this._siteMapTab.SuspendLayout();
      this._skippedTab.SuspendLayout();
      this._pagesTab.SuspendLayout();
      this._differencesTab.SuspendLayout();
      this.SuspendLayout();
      // 
      // saveFolderLabel
      // 
      saveFolderLabel.AutoSize = true;
      saveFolderLabel.Location = new System.Drawing.Point(3, 32);
      saveFolderLabel.Name = LocalizedText.ky(9216);
      saveFolderLabel.Size = new System.Drawing.Size(64, 13);
      saveFolderLabel.TabIndex = 3;
      saveFolderLabel.Text = LocalizedText.ky(9232);
      // 
      // websiteLabel
      // 
      websiteLabel.AutoSize = true;
      websiteLabel.Location = new System.Drawing.Point(3, 6);
      websiteLabel.Name = LocalizedText.ky(9442);
      websiteLabel.Size = new System.Drawing.Size(49, 13);
      websiteLabel.TabIndex = 0;
      websiteLabel.Text = LocalizedText.ky(9461);
      // 
      // _toolStripContainer
      // 
      this._toolStripContainer.ContentPanel.Controls.Add(this._mainSplitContainer);
      this._toolStripContainer.ContentPanel.Size = new System.Drawing.Size(784, 536);
      this._toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this._toolStripContainer.Location = new System.Drawing.Point(0, 0);
      this._toolStripContainer.Name = LocalizedText.ky(9419);
      this._toolStripContainer.Size = new System.Drawing.Size(784, 561);
      this._toolStripContainer.TabIndex = 0;
      // 
      // _mainSplitContainer
      // 
      this._mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this._mainSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this._mainSplitContainer.Location = new System.Drawing.Point(0, 0);
      this._mainSplitContainer.Name = LocalizedText.ky(9432);
      this._mainSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this._mainSplitContainer.Panel1.Controls.Add(this._headerTableLayoutPanel);
      this._mainSplitContainer.Panel2.Controls.Add(this._projectTabContainer);
      this._mainSplitContainer.Panel2.Padding = new System.Windows.Forms.Padding(6);
      this._mainSplitContainer.Size = new System.Drawing.Size(784, 536);
      this._mainSplitContainer.SplitterDistance = 250;
      this._mainSplitContainer.TabIndex = 0;
      // 
      // _headerTableLayoutPanel
      // 
      this._headerTableLayoutPanel.ColumnCount = 1;
      this._headerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._headerTableLayoutPanel.Controls.Add(headerPanel, 0, 0);
      this._headerTableLayoutPanel.Controls.Add(this._rulesFormsSplitContainer, 0, 1);
      this._headerTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._headerTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._headerTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
      this._headerTableLayoutPanel.Name = LocalizedText.ky(9381);
      this._headerTableLayoutPanel.RowCount = 2;
      this._headerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._headerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._headerTableLayoutPanel.Size = new System.Drawing.Size(784, 250);
      this._headerTableLayoutPanel.TabIndex = 0;
      // 
      // headerPanel
      // 
      headerPanel.Controls.Add(this._saveFolderTextBox);
      headerPanel.Controls.Add(actionButtonsPanel);
      headerPanel.Controls.Add(websiteLabel);
      headerPanel.Controls.Add(this._openSaveFolderButton);
      headerPanel.Controls.Add(this._uriComboBox);
      headerPanel.Controls.Add(this._browseSaveFolderButton);
      headerPanel.Controls.Add(this._openInBrowserButton);
      headerPanel.Controls.Add(saveFolderLabel);
      headerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      headerPanel.Location = new System.Drawing.Point(3, 3);
      headerPanel.Name = LocalizedText.ky(9356);
      headerPanel.Size = new System.Drawing.Size(778, 56);
      headerPanel.TabIndex = 0;
      // 
      // _saveFolderTextBox
      // 
      this._saveFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._saveFolderTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this._saveFolderTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
      this._saveFolderTextBox.CueText = null;
      this._saveFolderTextBox.Location = new System.Drawing.Point(73, 29);
      this._saveFolderTextBox.Name = LocalizedText.ky(9374);
      this._saveFolderTextBox.Size = new System.Drawing.Size(534, 20);
      this._saveFolderTextBox.TabIndex = 4;
      // 
      // actionButtonsPanel
      // 
      actionButtonsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      actionButtonsPanel.Controls.Add(this._quickScanButton);
      actionButtonsPanel.Controls.Add(this._copyButton);
      actionButtonsPanel.Location = new System.Drawing.Point(671, 1);
      actionButtonsPanel.Name = LocalizedText.ky(9580);
      actionButtonsPanel.Size = new System.Drawing.Size(101, 48);
      actionButtonsPanel.TabIndex = 7;
      // 
      // _quickScanButton
      // 
      this._quickScanButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this._quickScanButton.Image = Cyotek.WebCopy.Client.Properties.Resources.QuickScanImage;
      this._quickScanButton.Location = new System.Drawing.Point(0, 0);
      this._quickScanButton.Name = LocalizedText.ky(9598);
      this._quickScanButton.Size = new System.Drawing.Size(48, 48);
      this._quickScanButton.TabIndex = 0;
      this._quickScanButton.Text = LocalizedText.ky(9550);
      this._quickScanButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      // 
      // _copyButton
      // 
      this._copyButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this._copyButton.Image = Cyotek.WebCopy.Client.Properties.Resources.CopyWebsiteImage;
      this._copyButton.Location = new System.Drawing.Point(53, 0);
      this._copyButton.Name = LocalizedText.ky(9544);
      this._copyButton.Size = new System.Drawing.Size(48, 48);
      this._copyButton.TabIndex = 1;
      this._copyButton.Text = LocalizedText.ky(9558);
      this._copyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      // 
      // _openSaveFolderButton
      // 
      this._openSaveFolderButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this._openSaveFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._openSaveFolderButton.Location = new System.Drawing.Point(642, 27);
      this._openSaveFolderButton.Name = LocalizedText.ky(9552);
      this._openSaveFolderButton.Padding = new System.Windows.Forms.Padding(5);
      this._openSaveFolderButton.ShowCommandText = false;
      this._openSaveFolderButton.Size = new System.Drawing.Size(23, 23);
      this._openSaveFolderButton.TabIndex = 6;
      // 
      // _uriComboBox
      // 
      this._uriComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._uriComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this._uriComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
      this._uriComboBox.DelayUpdates = true;
      this._uriComboBox.Location = new System.Drawing.Point(73, 3);
      this._uriComboBox.Name = LocalizedText.ky(9524);
      this._uriComboBox.Size = new System.Drawing.Size(563, 21);
      this._uriComboBox.TabIndex = 1;
      this._uriComboBox.UseDelayedUpdate = true;
      // 
      // _browseSaveFolderButton
      // 
      this._browseSaveFolderButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this._browseSaveFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._browseSaveFolderButton.Location = new System.Drawing.Point(613, 27);
      this._browseSaveFolderButton.Name = LocalizedText.ky(9477);
      this._browseSaveFolderButton.Padding = new System.Windows.Forms.Padding(5);
      this._browseSaveFolderButton.ShowCommandText = false;
      this._browseSaveFolderButton.Size = new System.Drawing.Size(23, 23);
      this._browseSaveFolderButton.TabIndex = 5;
      // 
      // _openInBrowserButton
      // 
      this._openInBrowserButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this._openInBrowserButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._openInBrowserButton.Location = new System.Drawing.Point(642, 1);
      this._openInBrowserButton.Name = LocalizedText.ky(9703);
      this._openInBrowserButton.Padding = new System.Windows.Forms.Padding(5);
      this._openInBrowserButton.ShowCommandText = false;
      this._openInBrowserButton.Size = new System.Drawing.Size(23, 23);
      this._openInBrowserButton.TabIndex = 2;
      // 
      // _rulesFormsSplitContainer
      // 
      this._rulesFormsSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this._rulesFormsSplitContainer.Location = new System.Drawing.Point(3, 65);
      this._rulesFormsSplitContainer.Name = LocalizedText.ky(9678);
      this._rulesFormsSplitContainer.Panel1.Controls.Add(rulesTableLayoutPanel);
      this._rulesFormsSplitContainer.Panel1.Resize += new System.EventHandler(this.RulesPanel_Resize);
      this._rulesFormsSplitContainer.Panel2.Controls.Add(formsTableLayoutPanel);
      this._rulesFormsSplitContainer.Panel2.Resize += new System.EventHandler(this.FormsPanel_Resize);
      this._rulesFormsSplitContainer.Size = new System.Drawing.Size(778, 182);
      this._rulesFormsSplitContainer.SplitterDistance = 380;
      this._rulesFormsSplitContainer.TabIndex = 1;
      this._rulesFormsSplitContainer.TogglePanel = System.Windows.Forms.FixedPanel.Panel2;
      // 
      // rulesTableLayoutPanel
      // 
      rulesTableLayoutPanel.ColumnCount = 3;
      rulesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      rulesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      rulesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      rulesTableLayoutPanel.Controls.Add(this._rulesList, 0, 0);
      rulesTableLayoutPanel.Controls.Add(this._testRulesButton, 1, 1);
      rulesTableLayoutPanel.Controls.Add(this._editRulesButton, 2, 1);
      rulesTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      rulesTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      rulesTableLayoutPanel.Name = LocalizedText.ky(9680);
      rulesTableLayoutPanel.RowCount = 2;
      rulesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      rulesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      rulesTableLayoutPanel.Size = new System.Drawing.Size(380, 182);
      rulesTableLayoutPanel.TabIndex = 0;
      // 
      // _rulesList
      // 
      this._rulesList.CheckBoxes = true;
      rulesTableLayoutPanel.SetColumnSpan(this._rulesList, 3);
      this._rulesList.DisableItemCheckOnDoubleClick = true;
      this._rulesList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._rulesList.FullRowSelect = true;
      this._rulesList.HideSelection = false;
      this._rulesList.Location = new System.Drawing.Point(3, 3);
      this._rulesList.Name = LocalizedText.ky(9658);
      this._rulesList.Size = new System.Drawing.Size(374, 145);
      this._rulesList.TabIndex = 0;
      this._rulesList.UseCompatibleStateImageBehavior = false;
      this._rulesList.View = System.Windows.Forms.View.Details;
      // 
      // _testRulesButton
      // 
      this._testRulesButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this._testRulesButton.AutoSize = true;
      this._testRulesButton.Location = new System.Drawing.Point(261, 154);
      this._testRulesButton.Name = LocalizedText.ky(9612);
      this._testRulesButton.Size = new System.Drawing.Size(55, 25);
      this._testRulesButton.TabIndex = 1;
      this._testRulesButton.Text = LocalizedText.ky(9620);
      // 
      // _editRulesButton
      // 
      this._editRulesButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this._editRulesButton.AutoSize = true;
      this._editRulesButton.Location = new System.Drawing.Point(322, 154);
      this._editRulesButton.Name = LocalizedText.ky(9834);
      this._editRulesButton.Size = new System.Drawing.Size(55, 25);
      this._editRulesButton.TabIndex = 2;
      this._editRulesButton.Text = LocalizedText.ky(9620);
      this._editRulesButton.Resize += new System.EventHandler(this.EditorButton_Resize);
      // 
      // formsTableLayoutPanel
      // 
      formsTableLayoutPanel.ColumnCount = 3;
      formsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      formsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      formsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      formsTableLayoutPanel.Controls.Add(this._editFormsButton, 2, 1);
      formsTableLayoutPanel.Controls.Add(this._formsList, 0, 0);
      formsTableLayoutPanel.Controls.Add(this._captureFormButton, 1, 1);
      formsTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      formsTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      formsTableLayoutPanel.Name = LocalizedText.ky(9847);
      formsTableLayoutPanel.RowCount = 2;
      formsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      formsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      formsTableLayoutPanel.Size = new System.Drawing.Size(390, 182);
      formsTableLayoutPanel.TabIndex = 0;
      // 
      // _editFormsButton
      // 
      this._editFormsButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this._editFormsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._editFormsButton.AutoSize = true;
      this._editFormsButton.Location = new System.Drawing.Point(293, 154);
      this._editFormsButton.Name = LocalizedText.ky(9793);
      this._editFormsButton.Size = new System.Drawing.Size(94, 25);
      this._editFormsButton.TabIndex = 2;
      this._editFormsButton.Text = LocalizedText.ky(9774);
      this._editFormsButton.Resize += new System.EventHandler(this.EditorButton_Resize);
      // 
      // _formsList
      // 
      this._formsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._formsList.CheckBoxes = true;
      formsTableLayoutPanel.SetColumnSpan(this._formsList, 3);
      this._formsList.DisableItemCheckOnDoubleClick = true;
      this._formsList.FullRowSelect = true;
      this._formsList.HideSelection = false;
      this._formsList.Location = new System.Drawing.Point(3, 3);
      this._formsList.Name = LocalizedText.ky(9789);
      this._formsList.Size = new System.Drawing.Size(384, 145);
      this._formsList.TabIndex = 0;
      this._formsList.UseCompatibleStateImageBehavior = false;
      this._formsList.View = System.Windows.Forms.View.Details;
      // 
      // _captureFormButton
      // 
      this._captureFormButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this._captureFormButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._captureFormButton.AutoSize = true;
      this._captureFormButton.Location = new System.Drawing.Point(193, 154);
      this._captureFormButton.Name = LocalizedText.ky(9743);
      this._captureFormButton.Size = new System.Drawing.Size(94, 25);
      this._captureFormButton.TabIndex = 1;
      this._captureFormButton.Text = LocalizedText.ky(9774);
      // 
      // _projectTabContainer
      // 
      this._projectTabContainer.Controls.Add(this._resultsTab);
      this._projectTabContainer.Controls.Add(this._errorsTab);
      this._projectTabContainer.Controls.Add(this._siteMapTab);
      this._projectTabContainer.Controls.Add(this._skippedTab);
      this._projectTabContainer.Controls.Add(this._pagesTab);
      this._projectTabContainer.Controls.Add(this._differencesTab);
      this._projectTabContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this._projectTabContainer.Location = new System.Drawing.Point(6, 6);
      this._projectTabContainer.Name = LocalizedText.ky(9753);
      this._projectTabContainer.SelectedIndex = 0;
      this._projectTabContainer.Size = new System.Drawing.Size(772, 266);
      this._projectTabContainer.TabIndex = 0;
      this._projectTabContainer.ViewType = Cyotek.ApplicationServices.ViewerType.TabbedView;
      this._projectTabContainer.Selected += new System.Windows.Forms.TabControlEventHandler(this.ProjectTabContainer_Selected);
      // 
      // _resultsTab
      // 
      this._resultsTab.Controls.Add(this._resultsList);
      this._resultsTab.Location = new System.Drawing.Point(4, 22);
      this._resultsTab.Name = LocalizedText.ky(9959);
      this._resultsTab.Padding = new System.Windows.Forms.Padding(3);
      this._resultsTab.Size = new System.Drawing.Size(764, 240);
      this._resultsTab.TabIndex = 0;
      this._resultsTab.Text = LocalizedText.ky(9969);
      this._resultsTab.UseVisualStyleBackColor = true;
      // 
      // _resultsList
      // 
      this._resultsList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._resultsList.Location = new System.Drawing.Point(3, 3);
      this._resultsList.Name = LocalizedText.ky(9929);
      this._resultsList.ShowLocalFileCommands = true;
      this._resultsList.Size = new System.Drawing.Size(758, 234);
      this._resultsList.TabIndex = 0;
      this._resultsList.ItemActivate += new System.EventHandler(this.LinkList_ItemActivate);
      // 
      // _errorsTab
      // 
      this._errorsTab.Controls.Add(this._pageErrorsList);
      this._errorsTab.Controls.Add(this._errorsFilterPanel);
      this._errorsTab.Location = new System.Drawing.Point(4, 22);
      this._errorsTab.Name = LocalizedText.ky(9945);
      this._errorsTab.Padding = new System.Windows.Forms.Padding(3);
      this._errorsTab.Size = new System.Drawing.Size(764, 240);
      this._errorsTab.TabIndex = 1;
      this._errorsTab.Text = LocalizedText.ky(9899);
      this._errorsTab.UseVisualStyleBackColor = true;
      // 
      // _pageErrorsList
      // 
      this._pageErrorsList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._pageErrorsList.Location = new System.Drawing.Point(3, 27);
      this._pageErrorsList.Name = LocalizedText.ky(9892);
      this._pageErrorsList.Size = new System.Drawing.Size(758, 210);
      this._pageErrorsList.TabIndex = 0;
      this._pageErrorsList.ItemActivate += new System.EventHandler(this.LinkList_ItemActivate);
      // 
      // _errorsFilterPanel
      // 
      this._errorsFilterPanel.Controls.Add(this._showAllErrorsRadioButton);
      this._errorsFilterPanel.Controls.Add(this._showCurrentErrorsRadioButton);
      this._errorsFilterPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this._errorsFilterPanel.Location = new System.Drawing.Point(3, 3);
      this._errorsFilterPanel.Name = LocalizedText.ky(9904);
      this._errorsFilterPanel.Size = new System.Drawing.Size(758, 24);
      this._errorsFilterPanel.TabIndex = 3;
      // 
      // _showAllErrorsRadioButton
      // 
      this._showAllErrorsRadioButton.AutoSize = true;
      this._showAllErrorsRadioButton.Location = new System.Drawing.Point(3, 3);
      this._showAllErrorsRadioButton.Name = LocalizedText.ky(9865);
      this._showAllErrorsRadioButton.Size = new System.Drawing.Size(66, 17);
      this._showAllErrorsRadioButton.TabIndex = 1;
      this._showAllErrorsRadioButton.Text = LocalizedText.ky(9876);
      this._showAllErrorsRadioButton.UseVisualStyleBackColor = true;
      this._showAllErrorsRadioButton.CheckedChanged += new System.EventHandler(this.ErrorFilterRadioButton_CheckedChanged);
      // 
      // _showCurrentErrorsRadioButton
      // 
      this._showCurrentErrorsRadioButton.AutoSize = true;
      this._showCurrentErrorsRadioButton.Checked = true;
      this._showCurrentErrorsRadioButton.Location = new System.Drawing.Point(75, 3);
      this._showCurrentErrorsRadioButton.Name = LocalizedText.ky(10089);
      this._showCurrentErrorsRadioButton.Size = new System.Drawing.Size(109, 17);
      this._showCurrentErrorsRadioButton.TabIndex = 2;
      this._showCurrentErrorsRadioButton.TabStop = true;
      this._showCurrentErrorsRadioButton.Text = LocalizedText.ky(10096);
      this._showCurrentErrorsRadioButton.UseVisualStyleBackColor = true;
      this._showCurrentErrorsRadioButton.CheckedChanged += new System.EventHandler(this.ErrorFilterRadioButton_CheckedChanged);
      // 
      // _siteMapTab
      // 
      this._siteMapTab.Controls.Add(this._siteBrowser);
      this._siteMapTab.Location = new System.Drawing.Point(4, 22);
      this._siteMapTab.Name = LocalizedText.ky(10078);
      this._siteMapTab.Padding = new System.Windows.Forms.Padding(3);
      this._siteMapTab.Size = new System.Drawing.Size(764, 240);
      this._siteMapTab.TabIndex = 2;
      this._siteMapTab.Text = LocalizedText.ky(10031);
      this._siteMapTab.UseVisualStyleBackColor = true;
      // 
      // _siteBrowser
      // 
      this._siteBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
      this._siteBrowser.FullRowSelect = true;
      this._siteBrowser.ItemHeight = 21;
      this._siteBrowser.Location = new System.Drawing.Point(3, 3);
      this._siteBrowser.Name = LocalizedText.ky(10023);
      this._siteBrowser.ShowLines = false;
      this._siteBrowser.Size = new System.Drawing.Size(758, 234);
      this._siteBrowser.TabIndex = 0;
      this._siteBrowser.TextParts = ((Cyotek.Web.Crawler.Ui.SiteBrowserTextParts)(((Cyotek.Web.Crawler.Ui.SiteBrowserTextParts.FolderName | Cyotek.Web.Crawler.Ui.SiteBrowserTextParts.PageTitle) | Cyotek.Web.Crawler.Ui.SiteBrowserTextParts.PageName)));
      this._siteBrowser.LoadedSubTree += new System.EventHandler<Cyotek.Web.Crawler.Ui.CrawlerTreeNodeEventArgs>(this.SiteBrowser_LoadedSubTree);
      this._siteBrowser.LoadingSubTree += new System.EventHandler<Cyotek.Web.Crawler.Ui.CrawlerTreeNodeEventArgs>(this.SiteBrowser_LoadingSubTree);
      this._siteBrowser.NodeActivated += new System.EventHandler<System.Windows.Forms.TreeViewEventArgs>(this.SiteBrowser_NodeActivated);
      // 
      // _skippedTab
      // 
      this._skippedTab.Controls.Add(this._skippedList);
      this._skippedTab.Location = new System.Drawing.Point(4, 22);
      this._skippedTab.Name = LocalizedText.ky(10039);
      this._skippedTab.Padding = new System.Windows.Forms.Padding(3);
      this._skippedTab.Size = new System.Drawing.Size(764, 240);
      this._skippedTab.TabIndex = 3;
      this._skippedTab.Text = LocalizedText.ky(9987);
      this._skippedTab.UseVisualStyleBackColor = true;
      // 
      // _skippedList
      // 
      this._skippedList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._skippedList.Location = new System.Drawing.Point(3, 3);
      this._skippedList.Name = LocalizedText.ky(10011);
      this._skippedList.Size = new System.Drawing.Size(758, 234);
      this._skippedList.TabIndex = 3;
      this._skippedList.ItemActivate += new System.EventHandler(this.LinkList_ItemActivate);
      // 
      // _pagesTab
      // 
      this._pagesTab.Controls.Add(this._pagesList);
      this._pagesTab.Location = new System.Drawing.Point(4, 22);
      this._pagesTab.Name = LocalizedText.ky(10214);
      this._pagesTab.Padding = new System.Windows.Forms.Padding(3);
      this._pagesTab.Size = new System.Drawing.Size(764, 240);
      this._pagesTab.TabIndex = 4;
      this._pagesTab.Text = LocalizedText.ky(10233);
      this._pagesTab.UseVisualStyleBackColor = true;
      // 
      // _pagesList
      // 
      this._pagesList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._pagesList.Location = new System.Drawing.Point(3, 3);
      this._pagesList.Name = LocalizedText.ky(10227);
      this._pagesList.ShowLocalFileCommands = true;
      this._pagesList.Size = new System.Drawing.Size(758, 234);
      this._pagesList.TabIndex = 2;
      this._pagesList.ItemActivate += new System.EventHandler(this.LinkList_ItemActivate);
      // 
      // _differencesTab
      // 
      this._differencesTab.Controls.Add(this._diffList);
      this._differencesTab.Location = new System.Drawing.Point(4, 22);
      this._differencesTab.Name = LocalizedText.ky(10181);
      this._differencesTab.Padding = new System.Windows.Forms.Padding(3);
      this._differencesTab.Size = new System.Drawing.Size(764, 240);
      this._differencesTab.TabIndex = 5;
      this._differencesTab.Text = LocalizedText.ky(10198);
      this._differencesTab.UseVisualStyleBackColor = true;
      // 
      // _diffList
      // 
      this._diffList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._diffList.Location = new System.Drawing.Point(3, 3);
      this._diffList.Name = LocalizedText.ky(10154);
      this._diffList.ShowLocalFileCommands = true;
      this._diffList.Size = new System.Drawing.Size(758, 234);
      this._diffList.TabIndex = 3;
      this._diffList.ItemActivate += new System.EventHandler(this.LinkList_ItemActivate);
      // 
      // _resultsViewTimer
      // 
      this._resultsViewTimer.Interval = 1000;
      this._resultsViewTimer.Tick += new System.EventHandler(this.ResultsViewTimer_Tick);
      // 
      // _siteMapRefreshTimer
      // 
      this._siteMapRefreshTimer.Interval = 500;
      this._siteMapRefreshTimer.Tick += new System.EventHandler(this.SiteMapRefreshTimer_Tick);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.ClientSize = new System.Drawing.Size(784, 561);
      this.Controls.Add(this._toolStripContainer);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject(LocalizedText.ky(10170))));
      this.Name = LocalizedText.ky(10127);
      this.Text = LocalizedText.ky(10118);
      this._toolStripContainer.ContentPanel.ResumeLayout(false);
      this._toolStripContainer.ResumeLayout(false);
      this._toolStripContainer.PerformLayout();
      this._mainSplitContainer.Panel1.ResumeLayout(false);
      this._mainSplitContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._mainSplitContainer)).EndInit();
      this._mainSplitContainer.ResumeLayout(false);
      this._headerTableLayoutPanel.ResumeLayout(false);
      headerPanel.ResumeLayout(false);
      headerPanel.PerformLayout();
      actionButtonsPanel.ResumeLayout(false);
      this._rulesFormsSplitContainer.Panel1.ResumeLayout(false);
      this._rulesFormsSplitContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._rulesFormsSplitContainer)).EndInit();
      this._rulesFormsSplitContainer.ResumeLayout(false);
      rulesTableLayoutPanel.ResumeLayout(false);
      rulesTableLayoutPanel.PerformLayout();
      formsTableLayoutPanel.ResumeLayout(false);
      formsTableLayoutPanel.PerformLayout();
      this._projectTabContainer.ResumeLayout(false);
      this._resultsTab.ResumeLayout(false);
      this._errorsTab.ResumeLayout(false);
      this._errorsFilterPanel.ResumeLayout(false);
      this._errorsFilterPanel.PerformLayout();
      this._siteMapTab.ResumeLayout(false);
      this._skippedTab.ResumeLayout(false);
      this._pagesTab.ResumeLayout(false);
      this._differencesTab.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion Component Designer
  }
}
