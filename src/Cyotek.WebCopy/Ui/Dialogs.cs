/*
 * Builds small modal dialogs in code. InputDialog lays labels and their controls out in a
 * two-column table above a strip of buttons, and reads field values back by position. The
 * authentication and certificate prompts are InputDialog subclasses; the authentication one writes
 * the typed user name and password back into its event arguments only when closed with OK. A
 * separate form shows a link's properties in a read-only property grid, which WebCrawlerUiHelpers
 * opens without blocking.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.Windows.Forms;

namespace Cyotek.Web.Crawler.Ui
{
  /// <summary>A small dialog of text, fields and buttons, built in code.</summary>
  public class InputDialog : Dialog
  {
    /// <summary>
    /// Right-to-left flow puts the first button added at the far right, so adding Cancel and then
    /// OK shows OK to the left of Cancel.
    /// </summary>
    private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6, 3, 6, 3) };

    /// <summary>
    /// Holds only the controls added through AddControl, in the order they were added; the indexer
    /// counts these and nothing else.
    /// </summary>
    private readonly List<Control> _fields = new List<Control>();

    private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(9), AutoScroll = true };

    public InputDialog(string title)
    {
      this.Text = title;
      this.ClientSize = new Size(480, 120);
      this.FormBorderStyle = FormBorderStyle.Sizable;
      _table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      _table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
      // The fill table is added before the bottom strip, so the strip is docked first and the
      // table fills only the space left over.
      this.Controls.AddRange(new Control[] { _table, _buttons });
    }

    /// <summary>
    /// Counts fields only, not AddText labels, so in the authentication dialog index 0 is the user
    /// name and index 1 the password.
    /// </summary>
    public string this[int index] => _fields[index].Text;

    public Button AddButton(string text, DialogResult result)
    {
      Button button = new Button { Text = text, DialogResult = result, AutoSize = true };

      _buttons.Controls.Add(button);

      // OK becomes the Enter button and Cancel the Escape button; other results, such as Abort or
      // Ignore, are neither.
      if (result == DialogResult.OK)
      {
        this.AcceptButton = button;
      }
      else if (result == DialogResult.Cancel)
      {
        this.CancelButton = button;
      }

      return button;
    }

    public T AddControl<T>(string label, T control) where T : Control
    {
      control.Dock = DockStyle.Fill;
      _table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Top | AnchorStyles.Left, Margin = new Padding(3, 6, 3, 3) });
      _table.Controls.Add(control);
      _fields.Add(control);
      // Grows the window to fit the fields but never shrinks it; for example, two 23-pixel fields
      // need 2 × 31 + 60 = 122, just above the starting 120. Text added with AddText is not
      // counted.
      this.ClientSize = new Size(this.ClientSize.Width, Math.Max(this.ClientSize.Height, _fields.Sum(f => f.Height + 8) + 60));

      return control;
    }

    public TextBox AddField(string label, string value) => this.AddControl(label, new TextBox { Text = value });

    public void AddText(string text)
    {
      // Wraps at 440 pixels and spans both columns.
      Label label = new Label { Text = text, AutoSize = true, MaximumSize = new Size(440, 0) };

      _table.Controls.Add(label);
      _table.SetColumnSpan(label, 2);
    }

    /// <summary>Asks for one value; <c>null</c> when canceled.</summary>
    public static string Ask(string title, string label, string value)
    {
      using (InputDialog dialog = new InputDialog(title))
      {
        dialog.AddField(label, value);
        dialog.AddButton("Cancel", DialogResult.Cancel);
        dialog.AddButton("OK", DialogResult.OK);

        return dialog.ShowDialog(ServiceManager.Current.Application as IWin32Window) == DialogResult.OK ? dialog[0] : null;
      }
    }
  }

  /// <summary>Asks for the user name and password a server wants; Abort stops asking for the project.</summary>
  public class BasicAuthenticationDialog : InputDialog
  {
    private readonly AuthenticationEventArgs _args;

    public BasicAuthenticationDialog(AuthenticationEventArgs e)
      : base("Authentication Required")
    {
      _args = e;
      this.AddText(e.Uri + " needs a user name and password.");
      this.AddField("&User name:", e.UserName);
      this.AddField("&Password:", e.Password).UseSystemPasswordChar = true;
      this.AddButton("Cancel", DialogResult.Cancel);
      this.AddButton("Don't &ask again", DialogResult.Abort);
      this.AddButton("OK", DialogResult.OK);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (this.DialogResult == DialogResult.OK)
      {
        // Copied back only on OK, so Cancel and "Don't ask again" leave the arguments as they
        // were.
        _args.UserName = this[0];
        _args.Password = this[1];
      }

      base.OnFormClosed(e);
    }
  }

  /// <summary>Asks whether to go on with a site whose certificate is not valid: Ignore goes on.</summary>
  public class InvalidCertificateDialog : InputDialog
  {
    public InvalidCertificateDialog(Uri uri, X509Certificate certificate, SslPolicyErrors sslPolicyErrors)
      : base("Invalid Certificate")
    {
      // A null certificate leaves the issued-to and issued-by lines empty.
      this.AddText("The certificate of " + uri + " is not valid (" + sslPolicyErrors + ").\nIssued to: " + certificate?.Subject + "\nIssued by: " + certificate?.Issuer + "\n\nGo on anyway?");
      this.AddButton("Cancel", DialogResult.Cancel);
      this.AddButton("&Ignore", DialogResult.Ignore);
      // Made taller by hand because AddText does not grow the window.
      this.ClientSize = new Size(480, 170);
    }
  }

  /// <summary>Shows the properties of a link, read-only.</summary>
  public class LinkInfoPropertiesDialog : Form
  {
    public LinkInfoPropertiesDialog(LinkInfo item)
    {
      // Marks the item read-only for the property grid, so every property is shown but none can be
      // edited.
      TypeDescriptor.AddAttributes(item, new ReadOnlyAttribute(true));
      this.Text = item.Address;
      this.Size = new Size(520, 480);
      this.StartPosition = FormStartPosition.CenterParent;
      this.ShowInTaskbar = false;
      this.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = item, ToolbarVisible = false });
    }
  }

  public static class WebCrawlerUiHelpers
  {
    public static LinkInfoPropertiesDialog ShowLinkInfoProperties(LinkInfo item)
    {
      LinkInfoPropertiesDialog dialog = new LinkInfoPropertiesDialog(item);

      // Shown without blocking and owned by the main window; the dialog is returned so the caller
      // can keep or close it.
      dialog.Show(ServiceManager.Current.Application as IWin32Window);

      return dialog;
    }
  }
}
