using System;
using System.ComponentModel;

namespace Cyotek.Web.Crawler
{
  /// <summary>Which addresses the crawler treats as part of the site.</summary>
  public enum CrawlMode
  {
    /// <summary>The start host, at or below the start address's folder.</summary>
    SiteOnly = 0,

    /// <summary>The whole start host, any folder.</summary>
    SiteWideSourceOnly,

    /// <summary>The start host and its subdomains.</summary>
    SubDomains,

    /// <summary>Every host that is linked to.</summary>
    Everything
  }

  /// <summary>Which redirects the crawler follows.</summary>
  public enum FollowModes
  {
    /// <summary>Every redirect, whichever host it points to.</summary>
    All,

    /// <summary>Only redirects to a host of the site.</summary>
    PerHost,

    None
  }

  public enum UriListSource
  {
    None,
    File,
    UriList
  }

  public enum SkipReason
  {
    [Description("Not skipped")]
    None,

    [Description("Skipped: external link")]
    ExternalLink,

    [Description("Skipped: above the start address's folder")]
    TargetParentExcluded,

    [Description("Skipped: excluded by a rule")]
    Excluded,

    [Description("Skipped: not an HTTP address")]
    UnsupportedScheme,

    [Description("Skipped: too many redirects")]
    TooManyRedirects,

    [Description("Skipped: canceled")]
    Canceled
  }

  /// <summary>How a host relates to the site's host.</summary>
  public enum HostRelationship
  {
    Self,
    ChildHost,
    ParentHost,
    Sibling,

    /// <summary>An unrelated host.</summary>
    Other,
    UnrelatedSite,
    SameHost,
    SubDomain,
    ChildSite
  }

  [Flags]
  public enum FeatureSupport
  {
    None = 0,
    Rules = 1,
    Forms = 2,
    All = Rules | Forms
  }

  [Flags]
  public enum RuleOptions
  {
    /// <summary>Matching addresses are skipped.</summary>
    Exclude = 0,

    /// <summary>Matching addresses are crawled even when they would be skipped otherwise.</summary>
    Include = 1
  }
}
