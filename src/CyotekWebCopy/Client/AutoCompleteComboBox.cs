/*
 * Keeps the caret beside the user's typed text when the combo box text is replaced with a longer
 * suggestion.
 */
using System;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms;

namespace Cyotek.WebCopy.Client
{
  internal sealed class AutoCompleteComboBox : CommandComboBox
  {
    #region Properties

    public override string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        // Empty old or new text gives nothing to align the caret against, so the value is assigned
        // directly.
        if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(this.Text))
        {
          base.Text = value;
        }
        else
        {
          int start;
          string prev;

          start = this.SelectionStart;
          prev = this.Text;

          base.Text = value;

          if (value.EndsWith(prev, StringComparison.OrdinalIgnoreCase))
          {
            // Text added in front shifts the caret by the added length; e.g. "abc" becoming
            // "xxabc" with the caret at 3 moves it to 5.
            this.SelectionStart = start + (value.Length - prev.Length);
          }
          else if (value.StartsWith(prev, StringComparison.OrdinalIgnoreCase))
          {
            // Text appended after the old text leaves the caret at its old offset.
            this.SelectionStart = start;
          }
        }
      }
    }

    #endregion
  }
}
