/*
 * A toolbar combo box whose items are filled from a MostRecentlyUsed list each time that property
 * is assigned.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Cyotek.WebCopy.LinkCheckerClient
{
  public class MruToolStripComboBox : ToolStripComboBox
  {
    #region Instance fields

    private MostRecentlyUsed _mru;

    #endregion

    #region Public Properties

    /// <summary>
    /// Hidden from the designer and not serialized, so it must be set in code.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public MostRecentlyUsed MostRecentlyUsed
    {
      get => _mru;
      set
      {
        _mru = value;
        this.FillMenu();
      }
    }

    #endregion

    #region Protected Members

    /// <summary>
    /// Clears the items, adds the list's strings in the order they are enumerated, and selects the
    /// first one. A null or empty list leaves the box empty and nothing selected.
    /// </summary>
    protected virtual void FillMenu()
    {
      this.Items.Clear();

      if(this.MostRecentlyUsed != null)
      {
        foreach(string item in this.MostRecentlyUsed)
        {
          this.Items.Add(item);
        }

        if(this.Items.Count > 0)
        {
          this.SelectedIndex = 0;
        }
      }
    }

    #endregion
  }
}
