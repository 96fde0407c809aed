// Stand-in for the maker's WinForms control library.
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
  public enum SystemIcon
  {
    Error,
    Warning,
    Information
  }

  public enum ProgressBarState
  {
    Normal,
    Paused,
    Error
  }

  public static class FormsExtensions
  {
    public static void CloseAll<T>(this FormCollection forms) where T : Form
    {
      foreach (T form in forms.OfType<T>().ToList())
      {
        form.Close();
      }
    }

    public static void Restart(this System.Windows.Forms.Timer timer)
    {
      timer.Stop();
      timer.Start();
    }
  }

  public class Dialog : Form
  {
    public Dialog()
    {
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
    }

    public void SetClientHeight(int height) => this.ClientSize = new Size(this.ClientSize.Width, height);
  }

  /// <summary>A button drawn as a link with a heading, a note and an image.</summary>
  public class CommandLink : Button
  {
    public string NoteText { get; set; }

    protected override void OnPaint(PaintEventArgs e)
    {
      int left = this.Image == null ? 8 : this.Image.Width + 16;

      e.Graphics.Clear(this.ClientRectangle.Contains(this.PointToClient(Cursor.Position)) || this.Focused ? SystemColors.ControlLight : this.Parent?.BackColor ?? SystemColors.Window);

      if (this.Image != null)
      {
        e.Graphics.DrawImage(this.Image, 8, 8);
      }

      using (Font font = new Font(this.Font.FontFamily, this.Font.Size + 3))
      {
        TextRenderer.DrawText(e.Graphics, this.Text, font, new Point(left, 6), SystemColors.HotTrack);
        TextRenderer.DrawText(e.Graphics, this.NoteText, this.Font, new Rectangle(left, 8 + font.Height, this.Width - left - 8, this.Height), this.ForeColor, TextFormatFlags.WordBreak);
      }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
      this.Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      this.Invalidate();
    }
  }

  public class CommandLinkEx : CommandLink
  {
  }

  public class SystemIconBox : Control
  {
    private SystemIcon _icon;

    public SystemIcon Icon
    {
      get => _icon;
      set
      {
        _icon = value;
        this.Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      e.Graphics.DrawIcon(_icon == SystemIcon.Error ? SystemIcons.Error : _icon == SystemIcon.Warning ? SystemIcons.Warning : SystemIcons.Information, this.ClientRectangle);
    }
  }

  public class HeaderLabel : Label
  {
    public HeaderLabel()
    {
      this.AutoSize = true;
      this.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 12F);
      this.ForeColor = SystemColors.HotTrack;
    }
  }

  /// <summary>A panel with a line along its top edge.</summary>
  public class GroupBox : Panel
  {
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, this.Width, 0);
    }
  }

  public class LinkLabel : Label
  {
    public LinkLabel()
    {
      this.Cursor = Cursors.Hand;
      this.ForeColor = SystemColors.HotTrack;
      this.Font = new Font(this.Font, FontStyle.Underline);
    }
  }

  /// <summary>A label whose text may wrap, and whose height can follow its text.</summary>
  public class SimpleLabel : Label
  {
    public bool FitToWidth { get; set; }

    public bool WordWrap { get; set; } = true;

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);

      if (this.FitToWidth)
      {
        this.Height = TextRenderer.MeasureText(this.Text, this.Font, new Size(this.Width - this.Padding.Horizontal, 0), this.WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine).Height + this.Padding.Vertical + 2;
      }
    }
  }

  public class SplitContainer : System.Windows.Forms.SplitContainer
  {
    /// <summary>The panel that is collapsed when the split is toggled.</summary>
    public FixedPanel TogglePanel { get; set; }
  }

  /// <summary>A list view that sorts by the clicked column while <see cref="AutomaticFiltering"/> is on.</summary>
  public class ListView : System.Windows.Forms.ListView
  {
    public bool AutomaticFiltering { get; set; } = true;

    public void ClearFilters()
    {
      this.ListViewItemSorter = null;
    }

    protected override void OnColumnClick(ColumnClickEventArgs e)
    {
      base.OnColumnClick(e);

      if (this.AutomaticFiltering)
      {
        this.ListViewItemSorter = new ColumnComparer(e.Column, this.ListViewItemSorter is ColumnComparer current && current.Column == e.Column && !current.Descending);
      }
    }

    private sealed class ColumnComparer : IComparer
    {
      public ColumnComparer(int column, bool descending)
      {
        this.Column = column;
        this.Descending = descending;
      }

      public int Column { get; }

      public bool Descending { get; }

      public int Compare(object x, object y)
      {
        int result = string.Compare(Text(x, this.Column), Text(y, this.Column), StringComparison.CurrentCultureIgnoreCase);

        return this.Descending ? -result : result;
      }

      private static string Text(object item, int column) => ((ListViewItem)item).SubItems.Count > column ? ((ListViewItem)item).SubItems[column].Text : string.Empty;
    }
  }
}
