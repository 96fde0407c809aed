/*
 * Edits a string setting that holds a quality-value list. Attach parses the setting into a
 * QualityValueCollection and passes it to a child list editor, and Save writes that collection
 * back as a string. The constructor fills the editor's combo box with every culture the runtime
 * reports. Edits in the list editor are raised as setting-changed notifications. Attach must run
 * before Save, because Save reads the collection that Attach sets.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Cyotek.Web.Crawler;
using Cyotek.Web.Crawler.Ui;
using Cyotek.Windows.Forms.IndirectUi;
using Cyotek.Windows.Forms.IndirectUi.Editors;

namespace Cyotek.WebCopy.Client.Design
{
  internal class QualityValueSettingEditor : UiSettingEditor<CustomUiSetting<string>>
  {
    #region Fields

    private QualityValueListEditor _listEditor;

    /// <summary>
    /// Holds the collection passed to the list editor. Save serializes this field, so it stays null
    /// until Attach has run.
    /// </summary>
    private QualityValueCollection _values;

    #endregion

    #region Constructors

    public QualityValueSettingEditor()
    {
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;

      _listEditor = new QualityValueListEditor
      {
        Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
        Text = LocalizedText.ky(14097)
      };
      _listEditor.CollectionChanged += this.ListEditor_CollectionChanged;
      this.Controls.Add(_listEditor);
      // Bounds are set after the control is added and match the client area; the four-way anchor
      // then keeps it sized with this control.
      _listEditor.Bounds = this.ClientRectangle;
      this.LoadCultures();
      this.Options = UiSettingOptions.Reset | UiSettingOptions.Save | UiSettingOptions.Revert;
    }

    #endregion

    #region API

    #region Public Methods

    public override void Attach(CustomUiSetting<string> setting)
    {
      base.Attach(setting);

      // When the stored text fails to parse, editing starts from an empty collection instead of
      // null, so Save still has a collection to serialize.
      if (!QualityValueCollection.TryParse(setting.Value, out _values))
      {
        _values = new QualityValueCollection();
      }

      _listEditor.Values = _values;
    }

    public override void Save()
    {
      base.Save();

      // The setting only receives the edited list here, after the base save step has run.
      this.Setting.Value = _values.ToString();
    }

    #endregion

    #region Protected Methods

    protected override void Dispose(Boolean disposing)
    {
      if (disposing)
      {
        if (_listEditor != null)
        {
          // The handler is unhooked before disposal so a late CollectionChanged cannot reach this
          // editor after teardown.
          _listEditor.CollectionChanged -= this.ListEditor_CollectionChanged;
          this.Controls.Remove(_listEditor);
          _listEditor.Dispose();
          _listEditor = null;
        }
      }

      base.Dispose(disposing);
    }

    #endregion

    #endregion

    #region Private Methods

    private void LoadCultures()
    {
      CultureInfo[] cultures;
      QualityValueListEditor.QualityValueListItem[] items;

      // AllCultures returns specific, neutral and other cultures together, and each one becomes
      // one combo item in the same order.
      cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
      items = new QualityValueListEditor.QualityValueListItem[cultures.Length];

      for (int i = 0; i < cultures.Length; i++)
      {
        CultureInfo culture;

        culture = cultures[i];

        // The display text joins the display name and the culture name with localized text, while
        // the stored value is the culture name alone.
        items[i] = new QualityValueListEditor.QualityValueListItem(culture.DisplayName + LocalizedText.ky(12314) + culture.Name + LocalizedText.ky(12523), culture.Name);
      }

      _listEditor.LoadComboBox(items);
    }

    #endregion

    #region Event Handlers

    private void ListEditor_CollectionChanged(Object sender, EventArgs e)
    {
      this.OnSettingChanged(EventArgs.Empty);
    }

    #endregion
  }
}
