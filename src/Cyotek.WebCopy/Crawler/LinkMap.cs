/*
 * Records what a crawl learnt about each address and keeps those records in one shared map.
 * LinkInfo fields carry XmlSerializer attributes, with Address and HttpStatusText giving the Uri
 * and status a text form for saving. LinkMap files each entry by its address without the fragment,
 * and keeps a dictionary for lookup and a list for insertion order. Every member locks the list,
 * so both collections change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Cyotek.Net.Http;
using HttpStatusCode = Cyotek.Net.Http.HttpStatusCode;

namespace Cyotek.Web.Crawler
{
  /// <summary>What the crawler learnt about one address.</summary>
  public class LinkInfo
  {
    public LinkInfo()
    {
    }

    public LinkInfo(Uri uri)
    {
      this.Uri = uri;
    }

    [XmlAttribute("uri")]
    public string Address
    {
      // Relative addresses keep their original text through ToRawString, and a null Uri reads as
      // null.
      get => this.Uri?.ToRawString();
      // The Uri constructor throws for text that is not an absolute address, so loading such a
      // value fails.
      set => this.Uri = new Uri(value);
    }

    [XmlAttribute("contentLength")]
    public long ContentLength { get; set; }

    [XmlAttribute("contentType")]
    public string ContentType { get; set; }

    [XmlElement("error")]
    public string ErrorText { get; set; }

    [XmlIgnore]
    public Exception Exception { get; set; }

    /// <summary>The local file the address was saved to.</summary>
    [XmlAttribute("fileName")]
    public string FileName { get; set; }

    /// <summary>The scan that first found the address.</summary>
    [XmlAttribute("firstScan")]
    public int FirstScanIndex { get; set; }

    [XmlElement("headers")]
    public string Headers { get; set; }

    [XmlIgnore]
    public HttpStatusCode HttpStatus { get; set; }

    /// <summary>The status as saved: its name, or its number where the enum has none (0 for a skipped link).</summary>
    [Browsable(false)]
    [XmlAttribute("status")]
    public string HttpStatusText { get => this.HttpStatus.ToString(); set => this.HttpStatus = (HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), value); }

    [XmlAttribute("external")]
    public bool IsExternal { get; set; }

    /// <summary>The addresses this one links to, a redirect's target included.</summary>
    [XmlArray("links")]
    [XmlArrayItem("link")]
    public List<string> Links { get; set; } = new List<string>();

    [XmlAttribute("responseUri")]
    public string ResponseUri { get; set; }

    /// <summary>The scan that last found the address.</summary>
    [XmlAttribute("scan")]
    public int ScanIndex { get; set; }

    [XmlAttribute("skipReason")]
    public SkipReason SkipReason { get; set; }

    [XmlElement("title")]
    public string Title { get; set; }

    [XmlIgnore]
    public Uri Uri { get; set; }

    public void CopyFrom(IHttpResponse response)
    {
      StringBuilder headers = new StringBuilder();
      WebHeaderCollection source = response.Headers;

      this.ContentType = response.ContentType;
      this.ContentLength = response.ContentLength;
      this.ResponseUri = response.ResponseUri?.ToRawString();

      // A null header collection counts as zero headers, which leaves Headers as an empty string.
      for (int i = 0; i < (source?.Count ?? 0); i++)
      {
        // Each header is written as "Name: value" followed by CRLF, one per line.
        headers.Append(source.GetKey(i)).Append(": ").Append(source.Get(i)).Append("\r\n");
      }

      this.Headers = headers.ToString();
    }

    public override string ToString() => this.Address;
  }

  /// <summary>Every address a project's crawls found, by address (without fragment). Safe to read while a crawl adds to it.</summary>
  public class LinkMap : IEnumerable<LinkInfo>
  {
    /// <summary>
    /// Ordinal comparison means addresses that differ only in letter case get separate entries.
    /// </summary>
    private readonly Dictionary<string, LinkInfo> _items = new Dictionary<string, LinkInfo>(StringComparer.Ordinal);

    /// <summary>
    /// This list is also the lock object that guards both collections.
    /// </summary>
    private readonly List<LinkInfo> _list = new List<LinkInfo>();

    public int Count
    {
      get
      {
        lock (_list)
        {
          return _list.Count;
        }
      }
    }

    /// <summary>
    /// A null address returns null instead of throwing.
    /// </summary>
    public LinkInfo this[Uri uri] => uri == null ? null : this[GetKey(uri)];

    public LinkInfo this[string address]
    {
      get
      {
        lock (_list)
        {
          return _items.TryGetValue(address, out LinkInfo result) ? result : null;
        }
      }
    }

    public static string GetKey(Uri uri)
    {
      string result = uri.ToRawString();
      int index = result.IndexOf('#');

      return index == -1 ? result : result.Substring(0, index);
    }

    /// <summary>Returns the entry for the address, adding it first when there is none.</summary>
    public LinkInfo Add(Uri uri)
    {
      string key = GetKey(uri);

      lock (_list)
      {
        if (!_items.TryGetValue(key, out LinkInfo result))
        {
          // The new entry's Uri is built from the key, so it never holds a fragment.
          result = new LinkInfo(new Uri(key));
          _items.Add(key, result);
          _list.Add(result);
        }

        return result;
      }
    }

    public void Add(LinkInfo item)
    {
      lock (_list)
      {
        // When the key already exists, the dictionary entry is replaced, but the list still
        // appends, so it holds both the old and the new entry.
        _items[GetKey(item.Uri)] = item;
        _list.Add(item);
      }
    }

    public void Clear()
    {
      lock (_list)
      {
        _items.Clear();
        _list.Clear();
      }
    }

    public IEnumerator<LinkInfo> GetEnumerator()
    {
      lock (_list)
      {
        // The copy is made while the lock is held, so callers iterate a fixed snapshot without
        // holding the lock, and later additions do not change it.
        return _list.ToList().GetEnumerator();
      }
    }

    public bool Remove(LinkInfo item)
    {
      lock (_list)
      {
        // Because of short-circuiting, the list removal runs only when the key was present in the
        // dictionary.
        return _items.Remove(GetKey(item.Uri)) && _list.Remove(item);
      }
    }

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
  }
}
