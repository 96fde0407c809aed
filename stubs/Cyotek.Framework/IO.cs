// Stand-in for the maker's IO and collection helpers.
using System;
using System.Collections.Generic;

namespace Cyotek.IO
{
  public static class File
  {
    /// <summary>Like <see cref="System.IO.File.Exists"/>, but false for a malformed path instead of throwing.</summary>
    public static bool Exists(string path)
    {
      try
      {
        return !string.IsNullOrEmpty(path) && System.IO.File.Exists(System.IO.Path.GetFullPath(path));
      }
      catch (ArgumentException)
      {
        return false;
      }
      catch (NotSupportedException)
      {
        return false;
      }
    }
  }

  public static class Path
  {
    /// <summary>Returns <paramref name="path"/> as an absolute path, resolving a relative one against <paramref name="basePath"/>.</summary>
    public static string GetAbsolutePath(string basePath, string path)
    {
      return System.IO.Path.GetFullPath(System.IO.Path.IsPathRooted(path) ? path : System.IO.Path.Combine(basePath, path));
    }
  }
}

namespace Cyotek.Collections
{
  /// <summary>A list of strings, edited in a property grid as one line each.</summary>
  [System.ComponentModel.Editor(typeof(FilterCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
  public class FilterCollection : List<string>
  {
    public FilterCollection()
    {
    }

    public FilterCollection(IEnumerable<string> items)
      : base(items ?? new string[0])
    {
    }
  }
}

namespace Cyotek.Collections
{
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Linq;
  using System.Windows.Forms;

  /// <summary>Edits a <see cref="FilterCollection"/> as text, one item a line.</summary>
  public class FilterCollectionEditor : UITypeEditor
  {
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      using (Form form = new Form { Text = context?.PropertyDescriptor?.DisplayName, Size = new System.Drawing.Size(400, 300), StartPosition = FormStartPosition.CenterParent })
      {
        TextBox textBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, AcceptsReturn = true, Text = string.Join(Environment.NewLine, (IEnumerable<string>)value ?? new string[0]) };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };

        form.Controls.AddRange(new Control[] { textBox, ok });

        return form.ShowDialog() == DialogResult.OK ? new FilterCollection(textBox.Lines.Select(l => l.Trim()).Where(l => l.Length != 0)) : value;
      }
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;
  }
}
