/*
 * A progress window built in code from an animation, an action line, a status line, a bar and a
 * Cancel button. The bar's wrapper properties keep Value within 0 to Maximum and stop Maximum from
 * falling below the current Value. SetupDelayedShow puts off showing the window, so a task that
 * ends before the delay never makes it appear.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cyotek.Windows.Forms;

namespace Cyotek.WebCopy.ApplicationServices
{
  /// <summary>
  /// Shows the progress of a long task. Cancel raises <see cref="Canceling"/>; unless a handler sets
  /// <see cref="CancelEventArgs.Cancel"/> to keep the task going, <see cref="Canceled"/> follows.
  /// </summary>
  public class ProgressDialog : Dialog
  {
    private readonly Label _actionLabel = new Label { Location = new Point(60, 12), Size = new Size(380, 18), Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold) };

    private readonly PictureBox _animation = new PictureBox { Location = new Point(12, 12), Size = new Size(36, 36), SizeMode = PictureBoxSizeMode.Zoom };

    private readonly ProgressBar _progressBar = new ProgressBar { Location = new Point(60, 58), Size = new Size(380, 18) };

    private readonly Label _statusLabel = new Label { Location = new Point(60, 34), Size = new Size(380, 18), AutoEllipsis = true };

    /// <summary>
    /// Kept separately so the getter returns the name exactly as set, while the picture box loads
    /// its image from it.
    /// </summary>
    private string _animationFileName;

    public ProgressDialog()
    {
      Button cancel = new Button { Text = "Cancel", Location = new Point(365, 88) };

      this.ClientSize = new Size(452, 122);
      // Hides the title bar's system buttons, including close.
      this.ControlBox = false;
      this.Controls.AddRange(new Control[] { _animation, _actionLabel, _statusLabel, _progressBar, cancel });
      // Cancel does not close the dialog; it only raises the events, and closing is left to their
      // handlers.
      cancel.Click += (sender, e) => this.OnCancel();
    }

    public event EventHandler Canceled;

    public event CancelEventHandler Canceling;

    public string ActionText { get => _actionLabel.Text; set => _actionLabel.Text = value; }

    public string AnimationFileName
    {
      get => _animationFileName;
      set
      {
        _animationFileName = value;
        _animation.ImageLocation = value;
      }
    }

    /// <summary>
    /// Clamped up to the current value: with Value 40, setting MaxValue to 25 gives a maximum of
    /// 40.
    /// </summary>
    public int MaxValue { get => _progressBar.Maximum; set => _progressBar.Maximum = Math.Max(value, _progressBar.Value); }

    /// <summary>
    /// Not wired to the bar; SetupDelayedShow reads it to hold off showing.
    /// </summary>
    public ProgressBarState ProgressBarState { get; set; }

    public string StatusText { get => _statusLabel.Text; set => _statusLabel.Text = value; }

    /// <summary>
    /// Clamped to 0..Maximum: with a maximum of 100, setting 150 gives 100 and setting -5 gives 0.
    /// </summary>
    public int Value { get => _progressBar.Value; set => _progressBar.Value = Math.Max(0, Math.Min(value, _progressBar.Maximum)); }

    /// <summary>Shows the dialog over the owner after the delay, unless it is closed before; while the bar is paused (a prompt is open) it waits.</summary>
    public void SetupDelayedShow(IWin32Window owner, int delay)
    {
      // A Windows Forms timer, so Tick runs on the thread that called this method.
      Timer timer = new Timer { Interval = delay };

      timer.Tick += (sender, e) =>
      {
        // While the bar is paused the timer keeps ticking, so showing is retried every interval
        // until the state changes.
        if (this.ProgressBarState != ProgressBarState.Paused)
        {
          // Disposed on the first tick that is not paused, so each call shows the dialog at most
          // once.
          timer.Dispose();

          // Skipped when the dialog has already been disposed or is already on screen.
          if (!this.IsDisposed && !this.Visible)
          {
            this.Show(owner);
          }
        }
      };
      timer.Start();
    }

    private void OnCancel()
    {
      // A fresh object for each click, so a veto from one click does not carry into the next.
      CancelEventArgs args = new CancelEventArgs();

      this.Canceling?.Invoke(this, args);

      if (!args.Cancel)
      {
        this.Canceled?.Invoke(this, EventArgs.Empty);
      }
    }
  }
}
