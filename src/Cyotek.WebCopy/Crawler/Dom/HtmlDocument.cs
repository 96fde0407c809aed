using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cyotek.Web.Crawler.Dom
{
  /// <summary>An HTML document queried with XPath (over HtmlAgilityPack).</summary>
  public class HtmlDocument
  {
    private readonly HtmlAgilityPack.HtmlDocument _document = new HtmlAgilityPack.HtmlDocument();

    public void Load(Stream stream)
    {
      _document.Load(stream, true);
    }

    /// <summary>Returns the nodes the expression selects; never <c>null</c>.</summary>
    public IEnumerable<HtmlNode> SelectNodes(string xpath)
    {
      return (_document.DocumentNode.SelectNodes(xpath) ?? Enumerable.Empty<HtmlAgilityPack.HtmlNode>()).Select(node => new HtmlNode(node)).ToList();
    }
  }

  public class HtmlNode
  {
    private readonly HtmlAgilityPack.HtmlNode _node;

    internal HtmlNode(HtmlAgilityPack.HtmlNode node)
    {
      _node = node;
    }

    public string InnerText => HtmlAgilityPack.HtmlEntity.DeEntitize(_node.InnerText);

    /// <summary>Returns the attribute's decoded value, or an empty string when the node has no such attribute.</summary>
    public string GetAttributeValue(string name)
    {
      return HtmlAgilityPack.HtmlEntity.DeEntitize(_node.GetAttributeValue(name, string.Empty));
    }
  }
}
