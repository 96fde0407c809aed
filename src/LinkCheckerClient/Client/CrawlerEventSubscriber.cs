/*
 * Attaches its own handlers to a crawler's Crawling and Crawled events when constructed, and
 * detaches them when disposed.
 */
using System;
using Cyotek.Web.Crawler;

namespace Cyotek.WebCopy.Client
{
  internal sealed class CrawlerEventSubscriber : IDisposable
  {
    public CrawlerEventSubscriber(WebCrawler crawler)
    {
      this._crawler = crawler;
      this.SetupEvents();
    }

    #region Methods

    private void SetupEvents()
    {
      _crawler.Crawling += this.Crawler_Crawling;
      _crawler.Crawled += this.Crawler_Crawled;
    }

    private void Crawler_Crawled(object sender, EventArgs e) {
    }

    private void Crawler_Crawling(object sender, EventArgs e) {
    }

    public void Dispose()
    {
      // Setting _crawler to null makes a second Dispose call do nothing, and lets the crawler drop
      // its references to this object's handlers.
      if(_crawler != null)
      {
        _crawler.Crawling -= this.Crawler_Crawling;
        _crawler.Crawled -= this.Crawler_Crawled;
        _crawler = null;
      }
    }
    #endregion

    #region Instance fields

    private WebCrawler _crawler;

    #endregion
  }
}
