/*
 * Subscribes to a crawler's Crawling and Crawled events when constructed and unsubscribes on
 * dispose.
 */
using System;
using Cyotek.Web.Crawler;

namespace Cyotek.WebCopy.Client
{
  sealed internal class CrawlerEventSubscriber : IDisposable
  {
    private WebCrawler _crawler;

    public CrawlerEventSubscriber(WebCrawler crawler)
    {
      _crawler = crawler;
      _crawler.Crawling += new EventHandler(OnCrawling);
      _crawler.Crawled += new EventHandler(OnCrawled);
    }

    private void OnCrawled(object sender, EventArgs e)
    {
    }

    private void OnCrawling(object sender, EventArgs e)
    {
    }

    public void Dispose()
    {
      // The null check and the reset below make a second Dispose call do nothing.
      if (_crawler != null)
      {
        // A new delegate removes the earlier one because delegates compare equal by target and
        // method.
        _crawler.Crawling -= new EventHandler(OnCrawling);
        _crawler.Crawled -= new EventHandler(OnCrawled);
        _crawler = null;
      }
    }
  }
}
