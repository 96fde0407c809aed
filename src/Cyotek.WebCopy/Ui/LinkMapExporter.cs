using System.IO;
using System.Linq;
using System.Text;

namespace Cyotek.Web.Crawler.Ui
{
  /// <summary>Writes a link map as CSV: one row a link, with its address, status, content type, size, skip reason and error.</summary>
  public class LinkMapExporter
  {
    private readonly LinkMap _linkMap;

    public LinkMapExporter(LinkMap linkMap)
    {
      _linkMap = linkMap;
    }

    public void ExportToCsv(string fileName)
    {
      using (StreamWriter writer = new StreamWriter(fileName, false, new UTF8Encoding(false)))
      {
        writer.WriteLine("Address,Status,Content Type,Size,Skip Reason,Error");

        foreach (LinkInfo link in _linkMap)
        {
          writer.WriteLine(string.Join(",", new object[] { link.Address, (int)link.HttpStatus, link.ContentType, link.ContentLength, link.SkipReason, link.ErrorText }.Select(value => Escape(value?.ToString()))));
        }
      }
    }

    private static string Escape(string value)
    {
      return value != null && value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) != -1 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
    }
  }
}
