using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Cyotek.Web.Crawler
{
  /// <summary>Where a link stands in a document's text, and its value.</summary>
  public struct LinkSpan
  {
    public LinkSpan(int start, int length, string value, bool isResource)
    {
      this.Start = start;
      this.Length = length;
      this.Value = value;
      this.IsResource = isResource;
    }

    /// <summary>True for an image, script, stylesheet or other resource; false for a link to another page.</summary>
    public bool IsResource { get; }

    public int Length { get; }

    public int Start { get; }

    public string Value { get; }
  }

  /// <summary>Finds the links of one document; a new instance is made for each document.</summary>
  public abstract class DocumentCrawler
  {
    public string Title { get; protected set; }

    public abstract IList<LinkSpan> GetLinks(string content);

    /// <summary>Escapes a link written back into the document.</summary>
    public virtual string EncodeLink(string value) => value;
  }

  /// <summary>The document crawlers by content type.</summary>
  public class DocumentCrawlerCollection
  {
    private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

    public IEnumerable<string> ContentTypes => _types.Keys;

    public static string GetMediaType(string contentType)
    {
      return contentType?.Split(';')[0].Trim();
    }

    /// <summary>Returns the encoding that the content type's charset names, or UTF-8.</summary>
    public static Encoding GetEncoding(string contentType)
    {
      Match match = Regex.Match(contentType ?? string.Empty, @"charset\s*=\s*""?([\w\-]+)", RegexOptions.IgnoreCase);

      try
      {
        return match.Success ? Encoding.GetEncoding(match.Groups[1].Value) : Encoding.UTF8;
      }
      catch (ArgumentException)
      {
        return Encoding.UTF8;
      }
    }

    /// <summary>Returns a crawler for the content type, or <c>null</c> when none is registered.</summary>
    public DocumentCrawler Create(string contentType)
    {
      string mediaType = GetMediaType(contentType);

      return mediaType != null && _types.TryGetValue(mediaType, out Type type) ? (DocumentCrawler)Activator.CreateInstance(type) : null;
    }

    /// <summary>Registers a <see cref="DocumentCrawler"/> type for a content type; false when one is already registered.</summary>
    public bool Register(string contentType, Type type)
    {
      bool result = !_types.ContainsKey(contentType);

      if (result)
      {
        _types.Add(contentType, type);
      }

      return result;
    }
  }
}

namespace Cyotek.Web.Crawler.DocumentCrawlers
{
  /// <summary>Finds the links of an HTML document: href, src, background and poster attributes, and the CSS of style elements and attributes.</summary>
  public class AdvancedHtmlLinkCrawler : DocumentCrawler
  {
    private static readonly HashSet<string> _linkAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "href", "src", "background", "poster" };

    private static readonly HashSet<string> _pageElements = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "a", "area", "frame", "iframe" };

    public override string EncodeLink(string value) => value.Replace("&", "&amp;").Replace("\"", "&quot;");

    public override IList<LinkSpan> GetLinks(string content)
    {
      List<LinkSpan> result = new List<LinkSpan>();
      HtmlDocument document = new HtmlDocument();

      document.LoadHtml(content);

      foreach (HtmlNode node in document.DocumentNode.Descendants())
      {
        if (node.Name == "title" && this.Title == null)
        {
          this.Title = HtmlEntity.DeEntitize(node.InnerText).Trim();
        }
        else if (node.Name == "style")
        {
          CssLinkCrawler.FindLinks(node.InnerHtml, node.InnerStartIndex, result);
        }

        foreach (HtmlAttribute attribute in node.Attributes)
        {
          if (attribute.ValueLength > 0 && _linkAttributes.Contains(attribute.Name))
          {
            result.Add(new LinkSpan(attribute.ValueStartIndex, attribute.ValueLength, HtmlEntity.DeEntitize(attribute.Value), !_pageElements.Contains(node.Name)));
          }
          else if (attribute.ValueLength > 0 && attribute.Name == "style")
          {
            CssLinkCrawler.FindLinks(attribute.Value, attribute.ValueStartIndex, result);
          }
        }
      }

      return result;
    }
  }

  /// <summary>Finds the url() and @import links of a stylesheet.</summary>
  public class CssLinkCrawler : DocumentCrawler
  {
    private static readonly Regex _linkRegex = new Regex(@"url\(\s*(['""]?)(?<link>[^'""\)]*?)\1\s*\)|@import\s+(['""])(?<link>[^'""]*)\2", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    public static void FindLinks(string content, int offset, IList<LinkSpan> result)
    {
      foreach (Match match in _linkRegex.Matches(content))
      {
        Group group = match.Groups["link"];

        if (group.Length != 0)
        {
          result.Add(new LinkSpan(offset + group.Index, group.Length, group.Value, true));
        }
      }
    }

    public override IList<LinkSpan> GetLinks(string content)
    {
      List<LinkSpan> result = new List<LinkSpan>();

      FindLinks(content, 0, result);

      return result;
    }
  }
}
