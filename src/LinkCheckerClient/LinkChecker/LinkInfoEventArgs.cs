/*
 * Carries one processed link's LinkInfo to LinkProcessed handlers, and the reference cannot be
 * changed after construction.
 */
using System;
using Cyotek.Web.Crawler;

namespace Cyotek.WebCopy.LinkChecker
{
  internal sealed class LinkInfoEventArgs : EventArgs
  {
    #region Instance fields

    private LinkInfo _linkInfo;

    #endregion

    #region Constructors

    public LinkInfoEventArgs(LinkInfo linkInfo)
    {
      this.LinkInfo = linkInfo;
    }

    #endregion

    #region Public Properties

    public LinkInfo LinkInfo
    {
      get => _linkInfo;
      private set => _linkInfo = value;
    }

    #endregion
  }
}
