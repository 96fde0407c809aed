/*
 * Holds the project settings that are stored as XML. Rule and FormInfo are serializable items, and
 * WebCrawlerProject holds the crawl options. Each of its setters goes through Set, which raises
 * PropertyChanged only when the value really changes. WebCopyProject adds save options and reads
 * and writes the XML file. It tracks unsaved changes by overriding OnPropertyChanged. The link map
 * is stored through LinkMapItems, because LinkMap itself is excluded from XML.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Cyotek.Collections;
using Cyotek.Net.Http;
using Cyotek.Web.Crawler.Ui;

namespace Cyotek.Web.Crawler
{
  /// <summary>A rule matched against each address, as a regular expression.</summary>
  public class Rule
  {
    /// <summary>
    /// With DefaultValue(true) the serializer leaves the attribute out when it is true, and a
    /// missing attribute reads back as the initializer's true.
    /// </summary>
    [XmlAttribute("enabled")]
    [DefaultValue(true)]
    public bool Enabled { get; set; } = true;

    [XmlAttribute("expression")]
    public string Expression { get; set; }

    /// <summary>
    /// GetSkipReason turns a match into an inclusion when the Include flag is set and into an
    /// exclusion otherwise.
    /// </summary>
    [XmlAttribute("options")]
    public RuleOptions Options { get; set; }

    public bool IsMatch(Uri uri)
    {
      // The pattern is unanchored, so it matches anywhere in the absolute address, ignoring case.
      // For example, "\.pdf$" matches any address ending in ".pdf". An empty expression never
      // matches, and an invalid pattern throws ArgumentException.
      return !string.IsNullOrEmpty(this.Expression) && Regex.IsMatch(uri.ToRawString(), this.Expression, RegexOptions.IgnoreCase);
    }

    public override string ToString() => this.Expression;
  }

  public class RuleCollection : Collection<Rule>
  {
  }

  /// <summary>A form posted before the crawl, for example to log in; each parameter is "name=value".</summary>
  public class FormInfo
  {
    [XmlAttribute("enabled")]
    [DefaultValue(true)]
    public bool Enabled { get; set; } = true;

    [XmlAttribute("method")]
    [DefaultValue("POST")]
    public string Method { get; set; } = "POST";

    [XmlAttribute("name")]
    public string Name { get; set; }

    [XmlArray("parameters")]
    [XmlArrayItem("parameter")]
    public FilterCollection Parameters { get; set; } = new FilterCollection();

    [XmlAttribute("uri")]
    public string Uri { get; set; }

    public override string ToString() => this.Name ?? this.Uri;
  }

  public class FormInfoCollection : Collection<FormInfo>
  {
  }

  /// <summary>What a crawl starts from and how it goes; raises <see cref="PropertyChanged"/> with the property's name.</summary>
  public class WebCrawlerProject : INotifyPropertyChanged
  {
    private FilterCollection _additionalHosts = new FilterCollection();
    private UriListSource _additionalUriSource;
    private string _additionalUriSourceFile;
    private FilterCollection _cookies = new FilterCollection();
    private string _cookieJarOutputFileName;
    private CrawlMode _crawlMode;
    private FilterCollection _customHeaders = new FilterCollection();
    private bool _discardSessionCookies;
    private bool _doNotAskForPasswords;
    private FeatureSupport _featureSupport = FeatureSupport.All;
    /// <summary>
    /// PerHost queues redirect targets but leaves them to the host checks.
    /// </summary>
    private FollowModes _followRedirects = FollowModes.PerHost;
    private FormInfoCollection _forms = new FormInfoCollection();
    /// <summary>
    /// GetSkipReason skips only depths greater than this value, so 10 allows ten hops.
    /// </summary>
    private int _maximumRedirectChainLinks = 10;
    private ProxySettings _proxy = new ProxySettings();
    private RuleCollection _rules = new RuleCollection();
    private bool _saveHeaders;
    private int _scanIndex;
    private string _uri;
    private bool _useDefaultUserAgent = true;
    private bool _useExternalLogin;
    private bool _useHeaderChecking;
    private string _userAgent;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>Hosts crawled as part of the site.</summary>
    [Category(WebCrawlerOptionPages.AdditionalHostsPage)]
    public FilterCollection AdditionalHosts { get => _additionalHosts; set => this.Set(ref _additionalHosts, value); }

    [Category(WebCrawlerOptionPages.AdditionalUrisPage)]
    public UriListSource AdditionalUriSource { get => _additionalUriSource; set => this.Set(ref _additionalUriSource, value); }

    /// <summary>A file of further addresses to crawl, one a line.</summary>
    [Category(WebCrawlerOptionPages.AdditionalUrisPage)]
    public string AdditionalUriSourceFile { get => _additionalUriSourceFile; set => this.Set(ref _additionalUriSourceFile, value); }

    /// <summary>Cookies sent with every request, as "name=value", or the names of cookie files.</summary>
    [Category(WebCrawlerOptionPages.HeadersPage)]
    public FilterCollection Cookies { get => _cookies; set => this.Set(ref _cookies, value); }

    /// <summary>The file the cookies are written to after the crawl.</summary>
    [Category(WebCrawlerOptionPages.HeadersPage)]
    public string CookieJarOutputFileName { get => _cookieJarOutputFileName; set => this.Set(ref _cookieJarOutputFileName, value); }

    [Category(WebCrawlerOptionPages.CrawlingPage)]
    public CrawlMode CrawlMode { get => _crawlMode; set => this.Set(ref _crawlMode, value); }

    /// <summary>Headers sent with every request, as "Name: value".</summary>
    [Category(WebCrawlerOptionPages.HeadersPage)]
    public FilterCollection CustomHeaders { get => _customHeaders; set => this.Set(ref _customHeaders, value); }

    [Category(WebCrawlerOptionPages.HeadersPage)]
    public bool DiscardSessionCookies { get => _discardSessionCookies; set => this.Set(ref _discardSessionCookies, value); }

    [Category(WebCrawlerOptionPages.CrawlingPage)]
    public bool DoNotAskForPasswords { get => _doNotAskForPasswords; set => this.Set(ref _doNotAskForPasswords, value); }

    [Browsable(false)]
    public FeatureSupport FeatureSupport { get => _featureSupport; set => this.Set(ref _featureSupport, value); }

    [Category(WebCrawlerOptionPages.CrawlingPage)]
    public FollowModes FollowRedirects { get => _followRedirects; set => this.Set(ref _followRedirects, value); }

    [Category(WebCrawlerOptionPages.FormsPage)]
    public FormInfoCollection Forms { get => _forms; set => this.Set(ref _forms, value); }

    [XmlIgnore]
    [Browsable(false)]
    public LinkMap LinkMap { get; } = new LinkMap();

    [XmlArray("linkMap")]
    [XmlArrayItem("link")]
    [Browsable(false)]
    public LinkInfo[] LinkMapItems
    {
      // The getter hands the serializer an array of the current entries. The setter clears the map
      // before adding the entries it is given, so loading replaces rather than merges.
      get => this.LinkMap.ToArray();
      set
      {
        this.LinkMap.Clear();

        foreach (LinkInfo item in value)
        {
          this.LinkMap.Add(item);
        }
      }
    }

    /// <summary>How many redirects in a row are followed.</summary>
    [Category(WebCrawlerOptionPages.CrawlingPage)]
    public int MaximumRedirectChainLinks { get => _maximumRedirectChainLinks; set => this.Set(ref _maximumRedirectChainLinks, value); }

    [Category(WebCrawlerOptionPages.ProxyPage)]
    public ProxySettings Proxy { get => _proxy; set => this.Set(ref _proxy, value); }

    [Category(WebCrawlerOptionPages.RulesPage)]
    public RuleCollection Rules { get => _rules; set => this.Set(ref _rules, value); }

    [Category(WebCrawlerOptionPages.HeadersPage)]
    public bool SaveHeaders { get => _saveHeaders; set => this.Set(ref _saveHeaders, value); }

    /// <summary>The number of the latest crawl.</summary>
    [Browsable(false)]
    public int ScanIndex { get => _scanIndex; set => this.Set(ref _scanIndex, value); }

    /// <summary>The address the crawl starts from.</summary>
    [Category(WebCrawlerOptionPages.CrawlingPage)]
    public string Uri { get => _uri; set => this.Set(ref _uri, value); }

    [Category(WebCrawlerOptionPages.UserAgentPage)]
    public bool UseDefaultUserAgent { get => _useDefaultUserAgent; set => this.Set(ref _useDefaultUserAgent, value); }

    [Category(WebCrawlerOptionPages.CrawlingPage)]
    public bool UseExternalLogin { get => _useExternalLogin; set => this.Set(ref _useExternalLogin, value); }

    /// <summary>Asks for each address's headers (HEAD) before downloading it.</summary>
    [Category(WebCrawlerOptionPages.CrawlingPage)]
    public bool UseHeaderChecking { get => _useHeaderChecking; set => this.Set(ref _useHeaderChecking, value); }

    [Category(WebCrawlerOptionPages.UserAgentPage)]
    public string UserAgent { get => _userAgent; set => this.Set(ref _userAgent, value); }

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      this.PropertyChanged?.Invoke(this, e);
    }

    protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
      // Assigning an equal value raises nothing. Editing an item inside a collection goes through
      // no setter, so it raises nothing either.
      if (!EqualityComparer<T>.Default.Equals(field, value))
      {
        field = value;
        // CallerMemberName fills in the calling property's name, so each setter needs no argument.
        this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
      }
    }
  }

  /// <summary>A crawl project that also saves the site to disk, read from and written to an XML file.</summary>
  [XmlRoot(RootElementName)]
  public class WebCopyProject : WebCrawlerProject
  {
    /// <summary>
    /// Write stamps this value into Version before serializing.
    /// </summary>
    public const int CurrentVersion = 1;

    private const string RootElementName = "webCopyProject";

    /// <summary>
    /// The serializer is created on first use and then reused by Clone, Read and Write.
    /// </summary>
    private static XmlSerializer _serializer;

    private bool _createFolderForDomain = true;
    private bool _disableUriRemapping;
    private bool _emptySaveFolderBeforeCrawl;
    private bool _flattenWebsiteDirectories;
    private string _saveFolder;

    [Category(WebCrawlerOptionPages.CopyPage)]
    public bool CreateFolderForDomain { get => _createFolderForDomain; set => this.Set(ref _createFolderForDomain, value); }

    /// <summary>Leaves the links of the saved files as they were.</summary>
    [Category(WebCrawlerOptionPages.CopyPage)]
    public bool DisableUriRemapping { get => _disableUriRemapping; set => this.Set(ref _disableUriRemapping, value); }

    [Category(WebCrawlerOptionPages.CopyPage)]
    public bool EmptySaveFolderBeforeCrawl { get => _emptySaveFolderBeforeCrawl; set => this.Set(ref _emptySaveFolderBeforeCrawl, value); }

    /// <summary>Saves every file into one folder.</summary>
    [Category(WebCrawlerOptionPages.CopyPage)]
    public bool FlattenWebsiteDirectories { get => _flattenWebsiteDirectories; set => this.Set(ref _flattenWebsiteDirectories, value); }

    [XmlIgnore]
    [Browsable(false)]
    public bool IsDirty { get; set; }

    [Category(WebCrawlerOptionPages.CopyPage)]
    public string SaveFolder { get => _saveFolder; set => this.Set(ref _saveFolder, value); }

    [XmlAttribute("version")]
    [Browsable(false)]
    public int Version { get; set; }

    private static XmlSerializer Serializer => _serializer ?? (_serializer = new XmlSerializer(typeof(WebCopyProject)));

    /// <summary>Returns a copy of the project, read back from its XML.</summary>
    public WebCopyProject Clone()
    {
      // Clone makes a deep copy through XML, so members excluded from XML are not carried over.
      // Deserializing runs the setters, so properties that differ from their defaults mark the
      // clone dirty, and unlike Read nothing clears that here.
      using (MemoryStream stream = new MemoryStream())
      {
        Serializer.Serialize(stream, this);
        stream.Position = 0;

        return (WebCopyProject)Serializer.Deserialize(stream);
      }
    }

    public static bool IsProject(string fileName)
    {
      try
      {
        using (XmlReader reader = XmlReader.Create(fileName))
        {
          // Only the root element's name is checked. Malformed XML gives false, but only
          // XmlException is caught, so file errors propagate.
          return reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == RootElementName;
        }
      }
      catch (XmlException)
      {
        return false;
      }
    }

    public static WebCopyProject Read(string fileName)
    {
      WebCopyProject result;

      using (Stream stream = File.OpenRead(fileName))
      {
        result = (WebCopyProject)Serializer.Deserialize(stream);
      }

      // Cleared because the setters that ran during deserializing marked the project dirty.
      result.IsDirty = false;

      return result;
    }

    /// <summary>The folder the site is saved in: the save folder, or the host's folder inside it.</summary>
    public string GetBaseFolder()
    {
      System.Uri uri = UriHelpers.CreateUri(this.Uri);

      // For example, SaveFolder "C:\sites" and a start host "h" give "C:\sites\h". With no valid
      // address or a blank save folder, SaveFolder is returned as it is, even if null.
      return this.CreateFolderForDomain && uri != null && !string.IsNullOrEmpty(this.SaveFolder) ? Path.Combine(this.SaveFolder, uri.Host) : this.SaveFolder;
    }

    public void Write(string fileName)
    {
      this.Version = CurrentVersion;

      // File.Create overwrites an existing file.
      using (Stream stream = File.Create(fileName))
      {
        Serializer.Serialize(stream, this);
      }

      this.IsDirty = false;
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      // IsDirty is set before base raises the event, so handlers already see it as true.
      this.IsDirty = true;

      base.OnPropertyChanged(e);
    }
  }
}
