/*
 * Keeps a WebCrawler's Crawling and Crawled events bound to two handlers for this object's
 * lifetime. The constructor subscribes them, and Dispose detaches them and drops the crawler.
 */
using System;
using Cyotek.Web.Crawler;

namespace Cyotek.WebCopy.Client
{
    internal sealed class CrawlerEventBinder : IDisposable
    {
        #region Fields

        private WebCrawler crawler;

        #endregion

        #region Constructors

        public CrawlerEventBinder(WebCrawler crawler)
        {
            // A null crawler fails at the first subscription with a NullReferenceException.
            this.crawler = crawler;
            this.crawler.Crawling += this.CrawlerCrawlingHandler;
            this.crawler.Crawled += this.CrawlerCrawledHandler;
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            // Clearing the field makes a second Dispose call do nothing.
            if (crawler != null)
            {
                crawler.Crawling -= this.CrawlerCrawlingHandler;
                crawler.Crawled -= this.CrawlerCrawledHandler;
                crawler = null;
            }
        }

        private void CrawlerCrawledHandler(object sender, EventArgs e)
        {
        }

        private void CrawlerCrawlingHandler(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
