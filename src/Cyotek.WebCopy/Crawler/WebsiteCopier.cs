/*
 * Saves a crawl to disk, then rewrites the saved pages so their links point at the local copies.
 * CopyWebsite turns on copy mode. In copy mode NeedsContent asks for page bodies, and
 * OnContentDownloaded writes each body to the path GetLocalFileName picks. After the crawl,
 * RemapLinks reopens every saved file of the current scan and replaces each link with the value
 * from GetRemappedLink. The _files map is cleared at the start of each copy and ties each chosen
 * path to the address that owns it, so two addresses that would land on the same path get numbered
 * names instead of overwriting each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Cyotek.Net.Http;

namespace Cyotek.Web.Crawler
{
  /// <summary>Crawls a site and saves it in the project's folder, pointing the saved pages' links at the saved files.</summary>
  public class WebsiteCopier : WebCrawler
  {
    /// <summary>
    /// Extensions that already count as right for an HTML page, so a file ending in one of them
    /// keeps its name instead of gaining ".html".
    /// </summary>
    private static readonly string[] _htmlExtensions = { ".html", ".htm", ".xhtml", ".shtml" };

    /// <summary>
    /// Maps each local path to the address that owns it during the current copy; keys ignore case,
    /// so paths that differ only in case count as the same file.
    /// </summary>
    private readonly Dictionary<string, string> _files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public WebsiteCopier()
    {
    }

    public WebsiteCopier(WebCopyProject project)
    {
      this.Settings = project;
    }

    public event EventHandler CopiedWebsite;

    public event EventHandler CopyingWebsite;

    /// <summary>Raised before a saved file's extension is changed to match its content type.</summary>
    public event EventHandler<UriCancelEventArgs> Remapping;

    public event EventHandler<UriEventArgs> Remapped;

    public int DownloadCount { get; private set; }

    public bool IsCopying { get; private set; }

    /// <summary>
    /// Settings must hold a WebCopyProject; the cast throws for any other settings type.
    /// </summary>
    private WebCopyProject Project => (WebCopyProject)this.Settings;

    /// <summary>Downloads the site into the save folder, then rewrites the saved pages' links unless remapping is disabled.</summary>
    public void CopyWebsite()
    {
      this.IsCopying = true;
      this.DownloadCount = 0;
      _files.Clear();

      try
      {
        this.OnCopyingWebsite(EventArgs.Empty);

        // Only the folder's contents are deleted; the folder itself stays.
        if (this.Project.EmptySaveFolderBeforeCrawl && Directory.Exists(this.Project.GetBaseFolder()))
        {
          DirectoryInfo folder = new DirectoryInfo(this.Project.GetBaseFolder());

          folder.GetFiles().ToList().ForEach(file => file.Delete());
          folder.GetDirectories().ToList().ForEach(child => child.Delete(true));
        }

        this.Crawl();

        // Links are rewritten only after a crawl that was neither canceled nor failed, because
        // GetRemappedLink needs the saved file name of every target.
        if (!this.Canceled && !this.CrawlFailed && !this.Project.DisableUriRemapping)
        {
          this.RemapLinks();
        }
      }
      finally
      {
        // Runs even when the crawl throws, so copy mode is always turned off and CopiedWebsite is
        // always raised.
        this.IsCopying = false;
        this.OnCopiedWebsite(EventArgs.Empty);
      }
    }

    /// <summary>Returns the local file for an address: its path under the base folder, "index.html" for a folder.</summary>
    public string GetLocalFileName(LinkInfo info)
    {
      Uri uri = info.Uri;
      string path = Uri.UnescapeDataString(uri.AbsolutePath);
      string mediaType = DocumentCrawlerCollection.GetMediaType(info.ContentType);
      // Only HTML and CSS get a forced extension; any other media type keeps whatever extension
      // the address has.
      string extension = mediaType == "text/html" ? ".html" : mediaType == "text/css" ? ".css" : null;
      // Files from the project's own host go in the base folder; files from any other host go in a
      // subfolder of the save folder named after that host.
      string folder = uri.Host == UriHelpers.CreateUri(this.Project.Uri)?.Host ? this.Project.GetBaseFolder() : Path.Combine(this.Project.SaveFolder, uri.Host);
      string result;

      // A folder address such as "/docs/" becomes "/docs/index.html", or "/docs/index.css" when it
      // was served as a stylesheet.
      if (path.EndsWith('/'))
      {
        path += "index" + (extension ?? ".html");
      }

      if (!string.IsNullOrEmpty(uri.Query))
      {
        // The query is folded into the file name as an eight-digit hex hash placed before the
        // extension, so "/list.php?page=2" becomes "/list-<hash>.php" and each distinct query gets
        // its own file.
        path = path.Substring(0, path.Length - Path.GetExtension(path).Length) + "-" + uri.Query.GetHashCode().ToString("x8") + Path.GetExtension(path);
      }

      // For HTML, any of the known HTML extensions is accepted; for CSS, only ".css" is. A
      // mismatch such as "/page.php" served as text/html becomes "/page.php.html", unless a
      // Remapping handler cancels.
      if (extension != null && !(extension == ".html" ? _htmlExtensions : new[] { extension }).Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase))
      {
        UriCancelEventArgs args = new UriCancelEventArgs(uri);

        this.OnRemapping(args);

        if (!args.Cancel)
        {
          path += extension;
          this.OnRemapped(new UriEventArgs(uri, info.HttpStatus));
        }
      }

      if (this.Project.FlattenWebsiteDirectories)
      {
        // With flattening on, only the file name survives, so every file of a host lands in one
        // folder and files with the same name depend on the numbering below.
        path = Path.GetFileName(path);
      }

      // '/' is spared because it still separates folders at this point; it becomes the platform
      // separator only in the next step.
      foreach (char c in Path.GetInvalidFileNameChars().Concat(":*?\"<>|").Where(c => c != '/'))
      {
        path = path.Replace(c, '_');
      }

      result = Path.Combine(folder, path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));

      // While another address already owns the path, tries "name-1.ext", then "name-2.ext" and so
      // on in the same folder. A path owned by this same address is reused, so downloading an
      // address again overwrites its own file.
      for (int i = 1; _files.TryGetValue(result, out string owner) && owner != GetFileOwner(info); i++)
      {
        result = Path.Combine(Path.GetDirectoryName(result), Path.GetFileNameWithoutExtension(path) + "-" + i + Path.GetExtension(path));
      }

      _files[result] = GetFileOwner(info);

      return result;
    }

    /// <summary>A folder address and its index.html share one file.</summary>
    private static string GetFileOwner(LinkInfo info) => info.Address.EndsWith('/') ? info.Address + "index.html" : info.Address;

    /// <summary>
    /// Page bodies are wanted only while copying; a plain scan fetches none.
    /// </summary>
    protected override bool NeedsContent(LinkInfo info) => this.IsCopying;

    protected override void OnAnalyzing(EventArgs e)
    {
      // a scan downloads no files, so it reports none
      this.DownloadCount = 0;
      base.OnAnalyzing(e);
    }

    protected override void OnContentDownloaded(LinkInfo info, byte[] content)
    {
      if (this.IsCopying)
      {
        string fileName = this.GetLocalFileName(info);

        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
        File.WriteAllBytes(fileName, content);
        // RemapLinks and GetRemappedLink read this recorded name later to find the local copy.
        info.FileName = fileName;
        this.DownloadCount++;
      }
    }

    protected virtual void OnCopiedWebsite(EventArgs e) => this.CopiedWebsite?.Invoke(this, e);

    protected virtual void OnCopyingWebsite(EventArgs e) => this.CopyingWebsite?.Invoke(this, e);

    protected virtual void OnRemapped(UriEventArgs e) => this.Remapped?.Invoke(this, e);

    protected virtual void OnRemapping(UriCancelEventArgs e) => this.Remapping?.Invoke(this, e);

    /// <summary>
    /// Returns the text to put in place of one link, or null to leave the link unchanged.
    /// </summary>
    private string GetRemappedLink(LinkInfo source, string value, DocumentCrawler crawler)
    {
      Uri target = ResolveLink(source.Uri, value);
      LinkInfo targetInfo = target == null ? null : this.Settings.LinkMap[target];
      string result = null;

      // A redirect that saved no file is followed one step to its first link, so pages that linked
      // the old address point at the file of the page it moved to.
      if (targetInfo != null && targetInfo.FileName == null && HttpClient.IsRedirectResponse(targetInfo.HttpStatus) && targetInfo.Links.Count != 0)
      {
        targetInfo = this.Settings.LinkMap[targetInfo.Links[0]];
      }

      // Only a target saved in the same scan as the source gets a relative path, with the fragment
      // kept; for example, ".../docs/a.html" linking to ".../img/b.png" gives "../img/b.png".
      // Other http or https targets stay absolute, so links to unsaved pages still reach the live
      // site.
      if (targetInfo?.FileName != null && targetInfo.ScanIndex == source.ScanIndex)
      {
        result = Uri.UnescapeDataString(new Uri(source.FileName).MakeRelativeUri(new Uri(targetInfo.FileName)).ToString());
        // Each '/'-separated segment is escaped on its own, so the separators stay literal while
        // characters inside names are percent-encoded.
        result = string.Join("/", result.Split('/').Select(Uri.EscapeDataString)) + target.Fragment;
      }
      else if (UriHelpers.IsHttpOrHttps(target))
      {
        result = target.AbsoluteUri;
      }

      return result == null ? null : crawler.EncodeLink(result);
    }

    private void RemapLinks()
    {
      // Takes the current scan's saved files that still exist, one link per file name. A folder
      // address and its index.html share one file, and that file must be rewritten only once.
      foreach (LinkInfo info in this.Settings.LinkMap.Where(l => l.ScanIndex == this.Settings.ScanIndex && l.FileName != null && File.Exists(l.FileName)).GroupBy(l => l.FileName).Select(g => g.First()))
      {
        DocumentCrawler crawler = this.DocumentCrawlers.Create(info.ContentType);

        // A file whose content type has no document crawler is left exactly as saved.
        if (crawler != null)
        {
          Encoding encoding = DocumentCrawlerCollection.GetEncoding(info.ContentType);
          string content = File.ReadAllText(info.FileName, encoding);
          StringBuilder builder = new StringBuilder(content);

          // Spans are replaced from the end of the text backwards, so a replacement of a different
          // length never shifts the offsets of spans still to be handled.
          foreach (LinkSpan span in crawler.GetLinks(content).OrderByDescending(s => s.Start))
          {
            string link = this.GetRemappedLink(info, span.Value, crawler);

            if (link != null)
            {
              builder.Remove(span.Start, span.Length).Insert(span.Start, link);
            }
          }

          // The file is written back in the same encoding it was read with.
          File.WriteAllBytes(info.FileName, encoding.GetBytes(builder.ToString()));
        }
      }
    }
  }
}
