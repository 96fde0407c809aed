using System;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.Web.Crawler;
using Cyotek.WebCopy.Client;

namespace Cyotek.WebCopy.ApplicationServices
{
  /// <summary>Shows the window that reports a finished scan or copy.</summary>
  internal sealed class CopyWorker : IDisposable
  {
    /// <summary>Whether any address failed.</summary>
    public bool op;

    /// <summary>The phase that finished.</summary>
    public CopyPhase os;

    /// <summary>Whether the task was canceled.</summary>
    public bool om;

    public WebCopyProject oq;

    public WebsiteCopier oo;

    /// <summary>The actions offered for the copied website.</summary>
    public PostCopyActionCollection ol;

    public void Dispose()
    {
      oo = null;
      oq = null;
    }

    public DialogResult Run()
    {
      using (AboutDialog dialog = new AboutDialog { Phase = os, Succeeded = !om && !oo.CrawlFailed, HasErrors = op, Project = oq, WebsiteCopier = oo, PostCopyActions = ol })
      {
        return dialog.ShowDialog(ServiceManager.Current.Application as IWin32Window);
      }
    }
  }
}
