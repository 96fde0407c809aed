// Stand-in for the maker's "indirect UI" settings library: settings described as pages and groups,
// shown with an editor each, and saved into the application settings by name.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.Windows.Forms.IndirectUi.Editors;

namespace Cyotek.Windows.Forms.IndirectUi
{
  [Flags]
  public enum UiSettingOptions
  {
    None = 0,
    Reset = 1,
    Save = 2,
    Revert = 4
  }

  /// <summary>One setting: its <see cref="Name"/> is the application setting it is saved into.</summary>
  public abstract class UiSetting
  {
    public abstract Type EditorType { get; }

    public string Name { get; set; }

    public string Text { get; set; }

    public abstract object UntypedValue { get; }
  }

  public abstract class UiSetting<T> : UiSetting
  {
    public override object UntypedValue => this.Value;

    public T Value { get; set; }
  }

  public class BooleanUiSetting : UiSetting<bool>
  {
    public override Type EditorType => typeof(BooleanUiSettingEditor);
  }

  public class IntegerUiSetting : UiSetting<int>
  {
    public override Type EditorType => typeof(IntegerUiSettingEditor);

    public int Maximum { get; set; } = int.MaxValue;

    public int Minimum { get; set; }
  }

  public class FolderNameUiSetting : UiSetting<string>
  {
    public override Type EditorType => typeof(FolderNameUiSettingEditor);
  }

  /// <summary>A setting edited by the given <see cref="UiSettingEditor{T}"/> type.</summary>
  public class CustomUiSetting<T> : UiSetting<T>
  {
    public CustomUiSetting(Type editorType)
    {
      this.EditorType = editorType;
    }

    public override Type EditorType { get; }
  }

  public class UiSettingGroup
  {
    public UiSettingGroup()
    {
    }

    public UiSettingGroup(string name, string text)
    {
      this.Name = name;
      this.Text = text;
    }

    public string Name { get; set; }

    public Collection<UiSetting> Settings { get; } = new Collection<UiSetting>();

    public string Text { get; set; }
  }

  public class UiSettingGroupPage
  {
    public UiSettingGroupPage(string name, string text, string description)
    {
      this.Name = name;
      this.Text = text;
      this.Description = description;
    }

    public string Description { get; }

    public Collection<UiSettingGroup> Groups { get; } = new Collection<UiSettingGroup>();

    public string Name { get; }

    public string Text { get; }
  }

  public class UiSettingGroupPageCollection : Collection<UiSettingGroupPage>
  {
  }

  /// <summary>Shows a page's groups with an editor for each setting; saving writes each value into the application settings.</summary>
  public class UiSettingGroupOptionPage : OptionPage
  {
    private readonly UiSettingGroupPage _page;

    public UiSettingGroupOptionPage(UiSettingGroupPage page)
    {
      FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };

      _page = page;
      this.Name = page.Name;
      this.Text = page.Text;
      panel.Controls.Add(new Label { Text = page.Description, AutoSize = true, MaximumSize = new Size(400, 0) });

      foreach (UiSettingGroup group in page.Groups)
      {
        System.Windows.Forms.GroupBox box = new System.Windows.Forms.GroupBox { Text = group.Text, Width = 420 };
        FlowLayoutPanel editors = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };

        foreach (UiSetting setting in group.Settings)
        {
          UiSettingEditor editor = (UiSettingEditor)Activator.CreateInstance(setting.EditorType);

          editor.Width = 400;
          editor.AttachSetting(setting);
          editors.Controls.Add(editor);
        }

        box.Height = editors.Controls.Cast<Control>().Sum(editor => editor.Height + editor.Margin.Vertical) + 24;
        box.Controls.Add(editors);
        panel.Controls.Add(box);
      }

      this.Controls.Add(panel);
    }

    public override void Save()
    {
      AppSettings settings = ServiceManager.Current.Settings;

      foreach (UiSettingEditor editor in this.Controls[0].Controls.OfType<System.Windows.Forms.GroupBox>().SelectMany(box => box.Controls[0].Controls.OfType<UiSettingEditor>()))
      {
        editor.Save();
        settings[editor.AttachedSetting.Name] = editor.AttachedSetting.UntypedValue;
      }
    }
  }
}

namespace Cyotek.Windows.Forms.IndirectUi.Editors
{
  public abstract class UiSettingEditor : UserControl
  {
    public event EventHandler SettingChanged;

    public UiSetting AttachedSetting { get; private set; }

    public UiSettingOptions Options { get; set; }

    public virtual void AttachSetting(UiSetting setting) => this.AttachedSetting = setting;

    /// <summary>Writes the edited value back into the setting.</summary>
    public virtual void Save()
    {
    }

    protected virtual void OnSettingChanged(EventArgs e) => this.SettingChanged?.Invoke(this, e);
  }

  public abstract class UiSettingEditor<T> : UiSettingEditor where T : UiSetting
  {
    public T Setting { get; private set; }

    public virtual void Attach(T setting) => this.Setting = setting;

    public override void AttachSetting(UiSetting setting)
    {
      base.AttachSetting(setting);
      this.Attach((T)setting);
    }
  }

  public class BooleanUiSettingEditor : UiSettingEditor<BooleanUiSetting>
  {
    private readonly CheckBox _checkBox = new CheckBox { Dock = DockStyle.Fill };

    public BooleanUiSettingEditor()
    {
      this.Height = 24;
      this.Controls.Add(_checkBox);
      _checkBox.CheckedChanged += (sender, e) => this.OnSettingChanged(e);
    }

    public override void Attach(BooleanUiSetting setting)
    {
      base.Attach(setting);
      _checkBox.Text = setting.Text;
      _checkBox.Checked = setting.Value;
    }

    public override void Save() => this.Setting.Value = _checkBox.Checked;
  }

  public class IntegerUiSettingEditor : UiSettingEditor<IntegerUiSetting>
  {
    private readonly Label _label = new Label { Dock = DockStyle.Fill };

    private readonly NumericUpDown _number = new NumericUpDown { Dock = DockStyle.Right, Width = 100 };

    public IntegerUiSettingEditor()
    {
      this.Height = 26;
      this.Controls.AddRange(new Control[] { _label, _number });
      _number.ValueChanged += (sender, e) => this.OnSettingChanged(e);
    }

    public override void Attach(IntegerUiSetting setting)
    {
      base.Attach(setting);
      _label.Text = setting.Text;
      _number.Minimum = setting.Minimum;
      _number.Maximum = setting.Maximum;
      _number.Value = Math.Max(setting.Minimum, Math.Min(setting.Maximum, setting.Value));
    }

    public override void Save() => this.Setting.Value = (int)_number.Value;
  }

  public class FolderNameUiSettingEditor : UiSettingEditor<FolderNameUiSetting>
  {
    private readonly Label _label = new Label { Dock = DockStyle.Top, Height = 18 };

    private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill };

    public FolderNameUiSettingEditor()
    {
      Button browse = new Button { Text = "...", Dock = DockStyle.Right, Width = 30 };

      this.Height = 44;
      this.Controls.AddRange(new Control[] { _textBox, browse, _label });
      _textBox.TextChanged += (sender, e) => this.OnSettingChanged(e);
      browse.Click += (sender, e) =>
      {
        using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = _textBox.Text })
        {
          if (dialog.ShowDialog(this) == DialogResult.OK)
          {
            _textBox.Text = dialog.SelectedPath;
          }
        }
      };
    }

    public override void Attach(FolderNameUiSetting setting)
    {
      base.Attach(setting);
      _label.Text = setting.Text;
      _textBox.Text = setting.Value;
    }

    public override void Save() => this.Setting.Value = _textBox.Text;
  }
}
