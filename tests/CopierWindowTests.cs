/*
 * Drives the desktop copier end to end: each test starts its main window through GuiApp, runs
 * commands through the command manager as a menu would, answers the dialogs they open, and checks
 * the project, files, lists and settings that result. A local TestServer serves a small site: a
 * home page linking to a.html, to gone.html (which has no page), to an address on port 1 of
 * localhost, and to an image i.png. Tests change those pages or the server's handler before they
 * start the program. Commands that open a modal dialog are posted and the dialog is then found
 * with OpenForm; other commands are executed and waited on.
 */
extern alias gui;

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.Ui;
using Cyotek.Web.Crawler.Ui.Commands;
using Cyotek.Windows.Forms.IndirectUi.Editors;
using Cyotek.WebCopy.ApplicationServices;
using Cyotek.WebCopy.ApplicationServices.Commands;
using Xunit;
using AboutDialog = gui::Cyotek.WebCopy.Client.AboutDialog;
using MainForm = gui::Cyotek.WebCopy.Client.MainForm;

namespace Cyotek.Tests
{
  /// <summary>The jobs of the desktop copier, through its real window, menus and commands.</summary>
  [Collection("GUI")]
  public sealed class CopierWindowTests : IDisposable
  {
    /// <summary>
    /// Each test instance gets a new folder under the temporary path, named by a fresh GUID, so
    /// tests never see one another's files; Dispose deletes it with everything in it.
    /// </summary>
    private readonly string _folder = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gui-" + Guid.NewGuid().ToString("N"))).FullName;

    private readonly TestServer _server = new TestServer();

    /// <summary>
    /// The shared site: home links to a.html (which links back), gone.html, localhost:1/x and
    /// i.png, which gives five results and three downloads in the copy test; tests needing other
    /// content replace entries before Start.
    /// </summary>
    public CopierWindowTests()
    {
      _server.Pages["/"] = TestServer.Html("<html><head><title>Home</title></head><body><a href=\"a.html\">A</a> <a href=\"gone.html\">Gone</a> <a href=\"http://localhost:1/x\">X</a> <img src=\"i.png\"></body></html>");
      _server.Pages["/a.html"] = TestServer.Html("<html><head><title>A</title></head><body><a href=\"/\">Home</a></body></html>");
      _server.Pages["/i.png"] = TestServer.Text("image/png", "PNG");
    }

    /// <summary>
    /// The main form itself is cast to the application interface that exposes the project and the
    /// copier.
    /// </summary>
    private IWebCopyApplication Application => (IWebCopyApplication)this.App.Form;

    private GuiApp App { get; set; }

    /// <summary>
    /// App stays null when a test never calls Start, as in the command-line test that runs the
    /// program as its own process, so it is only disposed when set.
    /// </summary>
    public void Dispose()
    {
      this.App?.Dispose();
      _server.Dispose();
      System.IO.Directory.Delete(_folder, true);
    }

    [Fact]
    public void StartShowsTheMenusToolbarsAndTabs()
    {
      this.Start();

      // Menu texts carry '&' mnemonic markers, so "&File" is stripped to "File" before the seven
      // top menus are compared in order.
      Assert.Equal(new[] { "File", "Edit", "Tasks", "Reports", "View", "Tools", "Help" }, this.App.Do(() => this.App.Form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text.Replace("&", string.Empty)).ToArray()));
      Assert.Equal(4, this.App.Do(() => ((ApplicationForm)this.App.Form).GetControls<CommandToolStrip>().Count()));
      // The six tabs are the pages of the TabbedViewHost that the Tabs helper returns.
      Assert.Equal(6, this.App.Do(() => this.Tabs.TabPages.Count));
      Assert.NotNull(ServiceManager.Current.CommandManager[typeof(AboutCommand)]);
      // A freshly started program holds an empty project with no address.
      Assert.Null(this.Application.Project.Uri);
    }

    [Fact]
    public void CommandLineOpensTheProjectAndRunsTheCopy()
    {
      WebCopyProject project = new WebCopyProject { Uri = _server.BaseUri.ToString(), SaveFolder = _folder };

      project.Write(Path.Combine(_folder, "site.cwp"));

      // The program runs as a separate process in the test folder with the project file name and
      // the download, quiet and quit switches; passing means exit code 0 and a.html saved under a
      // folder named after the host 127.0.0.1.
      ProgramRun run = ProgramRun.Start("CyotekWebCopy.exe", _folder, "site.cwp", "--download", "--quiet", "--quit");

      Assert.Equal(0, run.ExitCode);
      Assert.True(File.Exists(Path.Combine(_folder, "127.0.0.1", "a.html")));
    }

    [Fact]
    public void ProjectsAreEditedSavedReopenedAndProtected()
    {
      string fileName = Path.Combine(_folder, "p.cwp");
      ComboBox address;
      TextBox folder;

      this.Start();
      address = this.App.Do(() => this.Find<gui::Cyotek.WebCopy.Client.AutoCompleteComboBox>());
      folder = this.App.Do(() => this.Find<CommandTextBox>());
      this.App.Do(() =>
      {
        // The folder box takes focus after the address is typed; the assertions below expect the
        // project to hold the address and the form to be dirty by then.
        address.Select();
        address.Text = _server.BaseUri.ToString();
        folder.Select();
      });

      Assert.Equal(_server.BaseUri.ToString(), this.Application.Project.Uri);
      Assert.True(((IDirty)this.App.Form).IsDirty);
      // The save folder is set on the project directly, and the wait checks that the folder box
      // follows the project.
      this.App.Do(() => this.Application.Project.SaveFolder = _folder);
      this.App.WaitFor(() => folder.Text == _folder);

      // Saving under a name clears the dirty flag; the import command run with no parameter is
      // then expected to leave a project without an address, and reopening the file must restore
      // the save folder and put the file first among the recent files.
      this.Execute(typeof(SaveFileAsCommand), fileName);
      Assert.False(((IDirty)this.App.Form).IsDirty);
      this.Execute(typeof(gui::Cyotek.WebCopy.Client.ImportProjectWizardCommand), null);
      Assert.Null(this.Application.Project.Uri);
      this.Execute(typeof(OpenFileCommand), fileName);
      Assert.Equal(_folder, this.Application.Project.SaveFolder);
      Assert.Equal(fileName, ((ApplicationForm)this.App.Form).RecentFiles.First());

      // a failed open leaves a blank project that is untitled, so it is not saved over the file before it
      File.WriteAllText(Path.Combine(_folder, "bad.cwp"), "not a project");
      // Posted rather than executed, because the failed open shows a message box that blocks until
      // it is answered; that box is found by its type name and dismissed through the last open
      // form's accept button.
      this.Post(typeof(OpenFileCommand), Path.Combine(_folder, "bad.cwp"));
      this.App.WaitFor(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name.Contains("MessageBox")));
      this.App.Do(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().Last().AcceptButton.PerformClick());
      this.App.WaitFor(() => ((ApplicationForm)this.App.Form).FileName == null);
      Assert.Null(this.Application.Project.Uri);

      // Changing the address makes the project dirty, so closing the window opens a second form
      // asking what to do; pressing its cancel button must leave only the main window open and
      // still visible.
      this.App.Do(() => this.Application.Project.Uri = "http://127.0.0.1/other");
      this.App.Post(() => this.App.Form.Close());
      this.App.WaitFor(() => System.Windows.Forms.Application.OpenForms.Count > 1);
      this.App.Do(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().Last().CancelButton?.PerformClick());
      this.App.WaitFor(() => System.Windows.Forms.Application.OpenForms.Count == 1);
      Assert.True(this.App.Do(() => this.App.Form.Visible));
    }

    [Fact]
    public void AScannedProjectIsSavedAndReopenedWithEveryStatus()
    {
      string fileName = Path.Combine(_folder, "scanned.cwp");
      // Each link becomes "address status", with the status as a number; a link that never got a
      // response, such as the one on port 1, shows 0.
      Func<string[]> statuses = () => this.Application.Project.LinkMap.Select(link => link.Address + " " + (int)link.HttpStatus).ToArray();
      string[] scanned;

      // The image now answers 418, so a status other than 200 or 404 has to survive saving and
      // reopening.
      _server.Pages["/i.png"] = new TestServer.Response { Status = 418 };
      this.StartScanned();
      scanned = statuses();
      this.Execute(typeof(SaveFileAsCommand), fileName);
      // A blank project is opened between saving and reopening so that the statuses compared at
      // the end come from the file, not from the project still in memory.
      this.App.Do(() => this.Application.OpenFile(new WebCopyProject()));
      this.Execute(typeof(OpenFileCommand), fileName);

      Assert.Contains("http://localhost:1/x 0", scanned);
      Assert.Contains(_server.BaseUri + "i.png 418", scanned);
      Assert.Equal(scanned, statuses());
    }

    [Fact]
    public void CopyShowsItsProgressResultsAndCompletion()
    {
      AboutDialog dialog;

      this.Start();
      this.App.Do(() => this.Application.OpenFile(new WebCopyProject { Uri = _server.BaseUri.ToString(), SaveFolder = _folder }));
      this.Execute(typeof(CopyWebsiteCommand), null);
      // The window shown after the task is an AboutDialog from the gui assembly; it carries the
      // completion caption and icon that CompletionWindowCaptionAndIconFollowTheResult checks.
      dialog = this.App.OpenForm<AboutDialog>();

      Assert.True(File.Exists(Path.Combine(_folder, "127.0.0.1", "index.html")));
      // Five results: the home page plus its four links (a.html, gone.html, the port-1 address and
      // i.png).
      Assert.Equal(5, this.App.Do(() => this.Find<ResultsListView>().Items.Count));
      // Exactly one command link on the completion window is tagged with a PostCopyAction.
      Assert.Single(this.App.Do(() => dialog.Controls.OfType<Cyotek.Windows.Forms.CommandLinkEx>().Where(c => c.Tag is PostCopyAction).ToArray()));
      // The status bar button's text must equal the copier's total downloaded bytes as formatted
      // by FileSize.
      Assert.Equal(new FileSize(this.Application.WebsiteCopier.TotalDownloadedBytes).ToString(), this.App.Do(() => ((ApplicationForm)this.App.Form).StatusBar.Buttons[LocalizedText.ky(15448)].Text));
      // Three downloads: home, a.html and i.png; gone.html has no page and port 1 gives no
      // response.
      Assert.Equal(3, this.Application.WebsiteCopier.DownloadCount);
    }

    [Fact]
    public void CancelingTheProgressStopsTheCopy()
    {
      // Every request waits 400 ms and each /pN page links to /p(N+1) without end (for "/p1" the
      // substring "1" parses to 1, giving a link to /p2), so the copy is still running when the
      // cancel button is pressed.
      _server.Handler = request =>
      {
        Thread.Sleep(400);

        return request.Path.StartsWith("/p") ? TestServer.Html("<a href=\"/p" + (int.Parse(request.Path.Substring(2)) + 1) + "\">next</a>") : null;
      };
      _server.Pages["/"] = TestServer.Html("<a href=\"/p1\">1</a>");
      this.Start();
      this.App.Do(() => this.Application.OpenFile(new WebCopyProject { Uri = _server.BaseUri.ToString(), SaveFolder = _folder }));
      this.Execute(typeof(CopyWebsiteCommand), null);
      ProgressDialog progress = this.App.OpenForm<ProgressDialog>();

      // The progress window holds a single button, its cancel button; it is pressed through Post
      // so the test can go on to answer the message box that follows.
      this.App.Post(() => progress.Controls.OfType<Button>().Single().PerformClick());
      this.App.WaitFor(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name.Contains("MessageBox")));
      this.App.Do(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().Last().AcceptButton.PerformClick());
      // Waiting until the form is no longer busy makes sure the copy has stopped before its state
      // is checked.
      this.App.WaitFor(() => !((ApplicationForm)this.App.Form).IsBusy);

      Assert.True(this.Application.WebsiteCopier.Canceled);
      // A canceled copy must not open the completion window.
      Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<AboutDialog>());
    }

    [Fact]
    public void ScansFillTheTabsAndShowTheDifferences()
    {
      this.StartScanned();

      // After one scan the errors tab lists only gone.html, the skipped tab lists only the port-1
      // address, and the pages tab lists home then a.html.
      Assert.Equal(new[] { _server.BaseUri + "gone.html" }, this.LoadTab<PageErrorsListView>());
      Assert.Equal(new[] { "http://localhost:1/x" }, this.LoadTab<SkippedPagesListView>());
      Assert.Equal(new[] { _server.BaseUri.ToString(), _server.BaseUri + "a.html" }, this.LoadTab<PagesListView>());
      Assert.Contains(this.App.Do(() => this.Find<SiteBrowserTreeView>().Nodes[0].Text), _server.BaseUri.Authority);

      // Home now links only to b.html, so a second scan differs from the first.
      _server.Pages["/"] = TestServer.Html("<a href=\"b.html\">B</a>");
      _server.Pages["/b.html"] = TestServer.Html("B");
      this.Scan();

      // The differences list the four addresses the new scan no longer found, in their first-scan
      // order, followed by the new b.html last.
      Assert.Equal(new[] { _server.BaseUri + "a.html", _server.BaseUri + "gone.html", "http://localhost:1/x", _server.BaseUri + "i.png", _server.BaseUri + "b.html" }, this.LoadTab<CrawlDifferencesListView>());
      // Item 4 is b.html, the only new address, drawn in the settings' new-item colour.
      Assert.Equal(((WebCopyAppSettings)ServiceManager.Current.Settings).NewItemColor, this.App.Do(() => this.Find<CrawlDifferencesListView>().Items[4].ForeColor));

      this.App.Do(() =>
      {
        ResultsListView results = this.Find<ResultsListView>();

        this.Tabs.SelectedIndex = 0;
        results.Items[0].Selected = true;
        // Setting Selected does not raise ItemActivate, so the protected OnItemActivate of the
        // base ListView is invoked by reflection to open the first result's properties, whose
        // caption is the home address.
        typeof(System.Windows.Forms.ListView).GetMethod("OnItemActivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(results, new object[] { EventArgs.Empty });
      });
      Assert.Equal(_server.BaseUri.ToString(), this.App.OpenForm<LinkInfoPropertiesDialog>().Text);
    }

    [Fact]
    public void AServerAskingForCredentialsGetsThemOnRetry()
    {
      BasicAuthenticationDialog dialog;

      // Only a request carrying exactly this Authorization header gets the page; any other gets
      // 401 with a Basic challenge for realm "r", which makes the analysis ask for credentials.
      _server.Handler = request => request.Headers.TryGetValue("Authorization", out string value) && value == "Basic dTpw" ? TestServer.Html("secret") : new TestServer.Response { Status = 401, Headers = { ["WWW-Authenticate"] = "Basic realm=\"r\"" } };
      this.Start();
      this.App.Do(() => this.Application.OpenFile(new WebCopyProject { Uri = _server.BaseUri.ToString() }));
      this.Execute(typeof(AnalyzeWebsiteCommand), null);
      dialog = this.App.OpenForm<BasicAuthenticationDialog>();
      this.App.Do(() =>
      {
        // The dialog's first two text boxes, in control order, take the user name and password.
        TextBox[] fields = dialog.Controls[0].Controls.OfType<TextBox>().ToArray();

        fields[0].Text = "u";
        fields[1].Text = "p";
        dialog.AcceptButton.PerformClick();
      });
      // The completion window is closed, and the home page must then be recorded with status OK,
      // proving the retry sent the entered credentials.
      this.App.Do(this.App.OpenForm<AboutDialog>().Close);

      Assert.Equal(Net.Http.HttpStatusCode.OK, this.Application.Project.LinkMap[_server.BaseUri].HttpStatus);
    }

    [Theory]
    [InlineData(CopyPhase.Copy, true, false, false, "The task completed", Cyotek.Windows.Forms.SystemIcon.Information)]
    [InlineData(CopyPhase.Analyze, true, true, false, "The task completed", Cyotek.Windows.Forms.SystemIcon.Warning)]
    [InlineData(CopyPhase.Copy, false, false, false, "The task did not complete", Cyotek.Windows.Forms.SystemIcon.Error)]
    [InlineData(CopyPhase.Copy, true, false, true, "The task did not complete", Cyotek.Windows.Forms.SystemIcon.Information)]
    public void CompletionWindowCaptionAndIconFollowTheResult(CopyPhase phase, bool succeeded, bool hasErrors, bool crawlFailed, string caption, Cyotek.Windows.Forms.SystemIcon icon)
    {
      // The copier is never run; its properties are only given to the completion window to choose
      // the caption and icon.
      WebsiteCopier copier = new WebsiteCopier(new WebCopyProject());

      // CrawlFailed is set through reflection on the property declared by WebCrawler, applied to
      // the copier instance.
      typeof(WebCrawler).GetProperty(nameof(WebCrawler.CrawlFailed)).SetValue(copier, crawlFailed);
      this.Start();
      this.App.Do(() =>
      {
        using (AboutDialog dialog = new AboutDialog { Phase = phase, Succeeded = succeeded, HasErrors = hasErrors, WebsiteCopier = copier, Project = (WebCopyProject)copier.Settings })
        {
          dialog.Show();

          Assert.Equal(caption, dialog.Controls.OfType<Cyotek.Windows.Forms.HeaderLabel>().Single().Text);
          Assert.Equal(icon, dialog.Controls.OfType<Cyotek.Windows.Forms.SystemIconBox>().Single().Icon);
          // The note label is visible only when HasErrors is set, in every row of the theory.
          Assert.Equal(hasErrors, dialog.Controls.OfType<Cyotek.Windows.Forms.SimpleLabel>().Single().Visible);
        }
      });
    }

    [Fact]
    public void ProjectPropertiesEditTheProjectOnlyWhenAccepted()
    {
      this.Start();
      this.App.Do(() => this.Application.OpenFile(new WebCopyProject { Uri = _server.BaseUri.ToString() }));
      // Cancelling the properties must drop the rule added to the dialog's copy, so the project
      // keeps no rules.
      this.EditProperties(typeof(RulesEditorCommand), WebCrawlerOptionPages.RulesPage, dialog => dialog.CancelButton);

      Assert.Empty(this.Application.Project.Rules);

      // Accepting keeps the rule "gone", so the rescan records gone.html as skipped with reason
      // Excluded, and the project becomes dirty.
      this.EditProperties(typeof(RulesEditorCommand), WebCrawlerOptionPages.RulesPage, dialog => dialog.AcceptButton);
      this.Scan();

      Assert.True(((IDirty)this.App.Form).IsDirty);
      Assert.Equal("gone", this.App.Do(() => this.Find<RulesListView>().Items[0].Text));
      Assert.Equal(SkipReason.Excluded, this.Application.Project.LinkMap[new Uri(_server.BaseUri, "gone.html")].SkipReason);
    }

    [Fact]
    public void ToolsOptionsSaveTheSettingsThatTheWindowApplies()
    {
      WebCopyAppSettings settings;
      int size;

      this.Start();
      settings = (WebCopyAppSettings)ServiceManager.Current.Settings;
      // The current buffer size is kept so the finally block can restore it, because the accepted
      // options are saved to the stored settings, which outlive this test.
      size = settings.HttpBufferSize;

      try
      {
        this.Post(typeof(ToolsOptionsCommand), null);
        OptionsDialog dialog = this.App.OpenForm<OptionsDialog>();

        this.App.Do(() =>
        {
          System.Windows.Forms.ListBox pages = dialog.Controls.OfType<System.Windows.Forms.ListBox>().Single();
          Func<OptionPage, UiSettingEditor[]> editors = page => page.Controls[0].Controls.OfType<System.Windows.Forms.GroupBox>().SelectMany(box => box.Controls[0].Controls.OfType<UiSettingEditor>()).ToArray();

          Assert.Equal(LocalizedText.ky(15536), dialog.Text);
          // The page to show is the one among the list box's pages whose editors include the one
          // attached to the setting named by LocalizedText.ky(13838); its NumericUpDown is then
          // raised by one.
          pages.SelectedItem = pages.Items.Cast<OptionPage>().Single(page => editors(page).Any(editor => editor.AttachedSetting.Name == LocalizedText.ky(13838)));
          editors(dialog.SelectedPage).Single(editor => editor.AttachedSetting.Name == LocalizedText.ky(13838)).Controls.OfType<NumericUpDown>().Single().Value = size + 1;
          dialog.AcceptButton.PerformClick();
        });
        this.App.WaitFor(() => !dialog.Visible);

        // A new WebCopyAppSettings reads the stored settings, so this checks that the value was
        // saved and not only held in memory.
        Assert.Equal(size + 1, new WebCopyAppSettings().HttpBufferSize);
        // The copier's buffer is the setting times 1024: a stored 64 gives 65536.
        Assert.Equal((size + 1) * 1024, this.Application.WebsiteCopier.HttpBufferSize);
      }
      finally
      {
        // The original value is written back under the same name used to find the editor.
        settings[LocalizedText.ky(13838)] = size;
      }
    }

    [Fact]
    public void AddinsDialogListsTheLoadedAddinsWithTheirCommands()
    {
      string addins = System.IO.Directory.CreateDirectory(Path.Combine(_folder, "addins")).FullName;
      OptionsDialog dialog;

      // The library holding the commands is copied into an add-ins folder so that the plug-in
      // manager loads it from there.
      File.Copy(typeof(CopyWebsiteCommand).Assembly.Location, Path.Combine(addins, "Cyotek.WebCopy.dll"));
      PluginManager.AddAssemblyPath(addins);
      this.Start();
      this.Post(typeof(AddinManagerCommand), null);
      dialog = this.App.OpenForm<OptionsDialog>();

      Assert.Equal(LocalizedText.ky(15963), this.App.Do(() => dialog.Text));
      // In the add-ins list, the row for the copied library has a third column that must include
      // the copy command's text with its '&' removed.
      Assert.Contains(ServiceManager.Current.CommandManager[typeof(CopyWebsiteCommand)].Text.Replace("&", string.Empty), this.App.Do(() => dialog.SelectedPage.Controls.OfType<System.Windows.Forms.ListView>().Single().Items.Cast<ListViewItem>().Single(item => item.Text == "Cyotek.WebCopy").SubItems[2].Text));

      // a new path drops the loaded add-ins, so the programs of later tests start without them
      PluginManager.AddAssemblyPath(Path.Combine(_folder, "none"));
    }

    [Fact]
    public void FileAndEditCommandsExportTheLinkMapAndMoveText()
    {
      string fileName = Path.Combine(_folder, "map.csv");
      CommandTextBox folder;

      this.StartScanned();
      this.Execute(typeof(ExportLinkMapToCsvCommand), fileName);

      // The exported CSV has a line for gone.html starting with its address and status 404.
      Assert.Contains(_server.BaseUri + "gone.html,404,", File.ReadAllText(fileName));

      folder = this.Find<CommandTextBox>();
      this.App.Do(() => this.Find<SiteBrowserTreeView>().Focus());

      // While the tree has focus, cut is disabled.
      Assert.False(this.App.Do(() => ServiceManager.Current.CommandManager[typeof(EditCutCommand)].Enabled));

      this.App.Do(() =>
      {
        folder.Focus();
        folder.Text = "moved";
        folder.SelectAll();
      });
      // Cut on the selected text of the folder box empties it, and paste puts the same text back.
      this.Execute(typeof(EditCutCommand), null);

      Assert.Equal(string.Empty, this.App.Do(() => folder.Text));

      this.Execute(typeof(EditPasteCommand), null);

      Assert.Equal("moved", this.App.Do(() => folder.Text));
    }

    [Fact]
    public void ToolsCommandsTestCaptureAndPruneTheProject()
    {
      _server.Pages["/a.html"] = TestServer.Html("<form name=\"login\" action=\"/in\" method=\"post\"><input name=\"user\" value=\"me\"></form>");
      this.Start();

      // Before the project has an address, testing a URL reports that it is not crawled for that
      // reason.
      Assert.Contains("Crawled by the project: No (the project has no address)", this.ShowText(typeof(TestUrlCommand), new Uri(_server.BaseUri, "a.html")));

      this.App.Do(() => this.Application.OpenFile(new WebCopyProject { Uri = _server.BaseUri.ToString() }));
      this.Scan();

      Assert.Contains("Status: 404 Not Found", this.ShowText(typeof(TestUrlCommand), new Uri(_server.BaseUri, "gone.html")));
      // The rule is added only after the scan, so the rule test reports the match while the link
      // map still has the earlier status.
      this.App.Do(() => this.Application.Project.Rules.Add(new Rule { Expression = "gone" }));
      Assert.Contains("gone (Exclude)", this.ShowText(typeof(TestRulesCommand), new Uri(_server.BaseUri, "gone.html")));

      // Capturing a form takes two dialogs: the first asks for the page address; the second,
      // titled "Capture Form", holds a combo box of the forms found and is accepted as shown.
      this.Post(typeof(CaptureFormCommand), null);
      this.App.Do(() =>
      {
        InputDialog ask = this.App.OpenForm<InputDialog>();

        ask.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<TextBox>().Single().Text = _server.BaseUri + "a.html";
        ask.AcceptButton.PerformClick();
      });
      this.App.WaitFor(() => System.Windows.Forms.Application.OpenForms.OfType<InputDialog>().Any(d => d.Text == "Capture Form" && d.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<ComboBox>().Any()));
      this.App.Do(() => System.Windows.Forms.Application.OpenForms.OfType<InputDialog>().Last().AcceptButton.PerformClick());
      this.App.WaitFor(() => this.Application.Project.Forms.Count == 1);

      // The captured form has method POST, its action resolved against the page address to /in,
      // and one parameter built from the input's name and value.
      Assert.Equal(new[] { "POST " + _server.BaseUri + "in", "user=me" }, new[] { this.Application.Project.Forms[0].Method + " " + this.Application.Project.Forms[0].Uri }.Concat(this.Application.Project.Forms[0].Parameters));

      // Home now links only to a.html, so after rescanning, removing missing links leaves just
      // home and a.html; the addresses are sorted before comparing.
      _server.Pages["/"] = TestServer.Html("<a href=\"a.html\">A</a>");
      this.Scan();
      this.Execute(typeof(RemoveMissingLinksCommand), null);

      Assert.Equal(new[] { _server.BaseUri.ToString(), _server.BaseUri + "a.html" }, this.Application.Project.LinkMap.Select(link => link.Address).OrderBy(a => a));

      this.Execute(typeof(ClearLinkMapCommand), null);

      Assert.Empty(this.Application.Project.LinkMap);
    }

    [Fact]
    public void ReportsAndViewsOpenAsTabsAndToggleTheWindow()
    {
      WebsiteSizeView size;

      this.StartScanned();
      this.Execute(typeof(ViewWebsiteSizeCommand), null);
      size = this.App.Do(() => this.Find<WebsiteSizeView>());

      // The size report counts text/html 2 (home and a.html) and image/png 1, for a total of 3.
      Assert.Equal(new[] { "text/html", "2", "image/png", "1", "Total", "3" }, this.App.Do(() => size.Items.Cast<ListViewItem>().SelectMany(item => new[] { item.Text, item.SubItems[1].Text }).ToArray()));
      // Running the report selects the tab that holds it.
      Assert.Same(size.Parent, this.App.Do(() => this.Tabs.SelectedTab));

      // The report list command takes the link map view command as its parameter and opens that
      // view.
      this.Execute(typeof(ReportListCommand), ServiceManager.Current.CommandManager[typeof(ViewLinkMapCommand)]);
      this.App.Do(() => this.Find<LinkMapView>().SelectAddress(new Uri(_server.BaseUri, "a.html")));

      // a.html is linked only from the home page, so that is its only referrer.
      Assert.Equal(new[] { _server.BaseUri.ToString() }, this.App.Do(() => this.Find<LinkMapView>().Referrers.ToArray()));

      // The first item of the view list's drop-down brings back the first tab.
      this.App.Do(() => ((IDropDownCommand)ServiceManager.Current.CommandManager[typeof(ViewListCommand)]).CreateDropDownItems().First().PerformClick());

      Assert.Equal(0, this.App.Do(() => this.Tabs.SelectedIndex));

      // Each toggle runs twice, so the status bar and the auto scroll end as they began.
      foreach ((Type toggle, Func<bool> state) in new (Type, Func<bool>)[] { (typeof(StatusBarToggleCommand), () => ((ApplicationForm)this.App.Form).StatusStrip.Visible), (typeof(AutoScrollToggleCommand), () => this.Find<ResultsListView>().AutoScroll) })
      {
        bool before = this.App.Do(state);

        this.Execute(toggle, null);
        Assert.NotEqual(before, this.App.Do(state));
        this.Execute(toggle, null);
      }
    }

    [Fact]
    public void SiteMapContextMenuActsOnTheSelectedNode()
    {
      SiteBrowserTreeView tree;
      // Context menu commands are registered under "ContextMenuStrip." followed by the command's
      // class name.
      Func<string, ICommand> command = name => ServiceManager.Current.CommandManager[nameof(ContextMenuStrip) + "." + name];

      this.StartScanned();
      tree = this.App.Do(() => this.Find<SiteBrowserTreeView>());
      // With no node selected, the add-rule command is disabled.
      this.App.Do(() => tree.SelectedNode = null);

      Assert.Equal(command(nameof(UriNodeOpenUrlCommand)).Text, this.App.Do(() => tree.ContextMenuStrip.Items[0].Text));
      Assert.False(this.App.Do(() => command(nameof(UriNodeAddRuleCommand)).Enabled));

      this.App.Do(() => tree.SelectedNode = tree.Nodes[0]);

      Assert.True(this.App.Do(() => command(nameof(UriNodeAddRuleCommand)).Enabled));
      // With the root node selected, add rule is enabled but open local file is not.
      Assert.False(this.App.Do(() => command(nameof(UriNodeOpenLocalFileCommand)).Enabled));

      this.App.Do(() => command(nameof(UriNodeAddRuleCommand)).Execute(CommandSource.Menu, null));

      // The rule made for a node is the node's full address, regex-escaped and anchored at both
      // ends, so it matches that address exactly.
      Assert.Equal("^" + System.Text.RegularExpressions.Regex.Escape(_server.BaseUri.ToString()) + "$", this.Application.Project.Rules.Single().Expression);
      Assert.True(this.Application.Project.Rules.Single().IsMatch(_server.BaseUri));
    }

    [Fact]
    public void ExternalToolsRunWithTheirVariablesReplaced()
    {
      string output = Path.Combine(_folder, "tool.txt");
      // The shell writes the replaced arguments into tool.txt in the tool's starting folder; the
      // expected text is the project's address, a space, and p.cwp, the saved project's file name.
      ExternalTool tool = new ExternalTool { Title = "Echo", Command = "/bin/sh", Arguments = "-c \"echo " + LocalizedText.ky(15133) + " $(FileName) > tool.txt\"", InitialDirectory = _folder };

      this.Start();
      this.App.Do(() => this.Application.Project.Uri = _server.BaseUri.ToString());
      this.Execute(typeof(SaveFileAsCommand), Path.Combine(_folder, "p.cwp"));
      // Run returns the started process, which is waited on before the file is read.
      this.App.Do(() => ((ApplicationForm)this.App.Form).ExternalTools.Run(tool)).WaitForExit();

      Assert.Equal(_server.BaseUri + " p.cwp", File.ReadAllText(output).Trim());
    }

    private TabControl Tabs => this.Find<TabbedViewHost>();

    /// <summary>
    /// Single throws when the form holds none or several controls of the type, so each lookup also
    /// checks there is exactly one.
    /// </summary>
    private T Find<T>() where T : Control => ((ApplicationForm)this.App.Form).GetControls<T>().Single();

    /// <summary>Runs the command without waiting, for one that opens a modal dialog.</summary>
    private void Post(Type command, object parameter) => this.App.Post(() => ServiceManager.Current.CommandManager[command].Execute(CommandSource.Menu, parameter));

    /// <summary>
    /// Unlike Post, this goes through Do, so it returns after the command has run;
    /// CommandSource.Menu makes it run as if chosen from a menu.
    /// </summary>
    private void Execute(Type command, object parameter) => this.App.Do(() => ServiceManager.Current.CommandManager[command].Execute(CommandSource.Menu, parameter));

    /// <summary>Selects the tab that holds the list and returns the addresses the list loaded.</summary>
    private string[] LoadTab<T>() where T : LinkInfoListView
    {
      return this.App.Do(() =>
      {
        T list = this.Find<T>();

        // Each list sits directly on its tab page; that page is selected before the list's items
        // are read.
        this.Tabs.SelectedTab = (TabPage)list.Parent;

        return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
      });
    }

    /// <summary>Opens the project properties at their page through the command, adds a rule to the edited copy and closes with the chosen button.</summary>
    private void EditProperties(Type command, string page, Func<Form, IButtonControl> button)
    {
      OptionsDialog dialog;

      this.Post(command, null);
      dialog = this.App.OpenForm<OptionsDialog>();
      this.App.Do(() =>
      {
        // The dialog must carry the project-properties caption and open at the requested page.
        Assert.Equal(LocalizedText.ky(15945), dialog.Text);
        Assert.Equal(page, dialog.SelectedPage.Name);
        ((WebCopyProject)dialog.SelectedPage.Controls.OfType<PropertyGrid>().Single().SelectedObject).Rules.Add(new Rule { Expression = "gone" });
        button(dialog).PerformClick();
      });
      // The test goes on only once the dialog is hidden, after either button.
      this.App.WaitFor(() => !dialog.Visible);
    }

    /// <summary>Runs a command that shows its report in a text window, and returns the text.</summary>
    private string ShowText(Type command, Uri uri)
    {
      InputDialog dialog;

      this.Post(command, uri);
      dialog = this.App.OpenForm<InputDialog>();

      return this.App.Do(() =>
      {
        // The text is read before the dialog is closed.
        string text = dialog.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<TextBox>().Single().Text;

        dialog.Close();

        return text;
      });
    }

    private void Scan()
    {
      AboutDialog dialog;

      // Analysis runs through Execute, and the completion window it opens is then closed, so every
      // scan leaves only the main window open.
      this.Execute(typeof(AnalyzeWebsiteCommand), null);
      dialog = this.App.OpenForm<AboutDialog>();
      this.App.Do(() => dialog.Close());
    }

    private void StartScanned()
    {
      this.Start();
      this.App.Do(() => this.Application.OpenFile(new WebCopyProject { Uri = _server.BaseUri.ToString() }));
      this.Scan();
    }

    /// <summary>
    /// GuiApp gets the assembly holding the main form and a way to find the running ApplicationForm
    /// through the service manager.
    /// </summary>
    private void Start() => this.App = new GuiApp(typeof(MainForm).Assembly, () => ServiceManager.Current.GetService<ApplicationForm>());
  }
}
