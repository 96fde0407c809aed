/*
 * Event data that carries a single LinkInfo to handlers; only the constructor sets the link, since
 * its setter is private.
 */
namespace Cyotek.WebCopy.LinkChecker
{
  using System;
  using Cyotek.Web.Crawler;
  internal sealed class LinkEventArgs : EventArgs
  {
    private LinkInfo _link;
    public LinkEventArgs(LinkInfo link)
    {
      this.Link = link;
    }
    public LinkInfo Link
    {
      get
      {
        return _link;
      }
      private set
      {
        _link = value;
      }
    }
  }
}
