/*
 * Hooks handlers onto a crawler's Crawling and Crawled events for as long as this object lives.
 * The constructor attaches both handlers, and Dispose detaches them and drops the crawler
 * reference.
 */
namespace Cyotek.WebCopy.Client
{
  using System;
  using Cyotek.Web.Crawler;

  internal sealed class CrawlerHost : IDisposable
  {
    #region Instance Fields

    private WebCrawler _crawler;

    #endregion

    #region Constructors

    public CrawlerHost(WebCrawler crawler)
    {
      _crawler = crawler;

      _crawler.Crawling += this.Crawler_Crawling;
      _crawler.Crawled += this.Crawler_Crawled;
    }

    #endregion

    #region Methods

    private void Crawler_Crawled(object sender, EventArgs e)
    {
    }

    private void Crawler_Crawling(object sender, EventArgs e)
    {
    }

    #endregion

    #region Interface Implementations

    /// <inheritdoc />
    public void Dispose()
    {
      // Clearing the field after detaching turns any later Dispose call into a no-op, so the
      // handlers are never removed twice.
      if (_crawler != null)
      {
        _crawler.Crawling -= this.Crawler_Crawling;
        _crawler.Crawled -= this.Crawler_Crawled;

        _crawler = null;
      }
    }

    #endregion
  }
}
