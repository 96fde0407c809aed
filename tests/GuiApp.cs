using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;
using Xunit;

namespace Cyotek.Tests
{
  /// <summary>The desktop programs' tests share WinForms, so they never run at the same time.</summary>
  [CollectionDefinition("GUI", DisableParallelization = true)]
  public class GuiCollection
  {
  }

  /// <summary>Runs a desktop program's real entry point on its own thread, and talks to its window through Invoke.</summary>
  public sealed class GuiApp : IDisposable
  {
    private readonly Thread _thread;

    public GuiApp(Assembly program, Func<Form> findForm)
    {
      ServiceManager.Current.AddService<ApplicationForm>(null);
      this.FindForm = findForm;
      _thread = new Thread(() =>
      {
        try
        {
          program.EntryPoint.Invoke(null, null);
        }
        catch (Exception ex)
        {
          this.Error = ex;
        }
      }) { IsBackground = true };
      _thread.SetApartmentState(ApartmentState.STA);
      _thread.Start();
      this.WaitFor(() => { Form form = findForm(); return form != null && form.IsHandleCreated && form.Visible; }, false);
      this.Form = findForm();
    }

    public Exception Error { get; private set; }

    public Form Form { get; }

    private Func<Form> FindForm { get; }

    public T Do<T>(Func<T> action) => (T)this.Form.Invoke(action);

    public void Do(Action action) => this.Form.Invoke(action);

    /// <summary>Closes the dialogs that are open, then the window, and waits for the program to end.</summary>
    public void Dispose()
    {
      for (int i = 0; i < 100 && this.Do(() => System.Windows.Forms.Application.OpenForms.Count > 1); i++)
      {
        this.Post(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().Last(f => f != this.Form).Close());
        Thread.Sleep(100);
      }

      for (int i = 0; i < 40 && !_thread.Join(500); i++)
      {
        try
        {
          this.Post(() =>
          {
            if (this.Form is IDirty dirty)
            {
              dirty.IsDirty = false;
            }

            this.Form.Close();
          });
        }
        catch (Exception ex) when (ex is InvalidOperationException || ex is ObjectDisposedException)
        {
          // the window has just closed
        }
      }

      Assert.False(_thread.IsAlive, "the program did not end");
    }

    /// <summary>Returns the first open window of the type, waiting for one to open.</summary>
    public T OpenForm<T>() where T : Form => this.WaitFor(() => System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible));

    /// <summary>Runs the action on the window's thread without waiting, e.g. when it shows a modal dialog.</summary>
    public void Post(Action action) => this.Form.BeginInvoke(action);

    public T WaitFor<T>(Func<T> value) where T : class
    {
      T result = null;

      this.WaitFor(() => (result = value()) != null, true);

      return result;
    }

    public void WaitFor(Func<bool> condition) => this.WaitFor(condition, true);

    private void WaitFor(Func<bool> condition, bool onWindowThread)
    {
      Stopwatch stopwatch = Stopwatch.StartNew();

      while (!(onWindowThread ? this.Do(condition) : condition()))
      {
        Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(30), "timed out " + this.Error);
        // Mono's window thread runs its timers only when left idle for a while: polling it more often starves them.
        Thread.Sleep(250);
      }
    }
  }
}
