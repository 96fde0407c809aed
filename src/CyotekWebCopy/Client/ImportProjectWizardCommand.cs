/*
 * Reuses the base new-file command under a different name and text taken from resources, with no
 * shortcut key, while its image resources still come from the base command's assembly.
 */
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.WebCopy.Client.Properties;
using System.Windows.Forms;

namespace Cyotek.WebCopy.Client
{
  [AutoLoad]
  [Localizable(false)]
  internal sealed class ImportProjectWizardCommand : Cyotek.ApplicationServices.Commands.NewFileCommand
  {
    #region Constructors

    public ImportProjectWizardCommand()
    {
      base.Name = Resources.COMMAND_NEWFILE_NAME;

      this.Text = Resources.COMMAND_NEWFILE_TEXT;
      this.ShortcutKeys = Keys.None;
    }

    #endregion Constructors

    #region Properties

    protected override System.Reflection.Assembly ImageResourceAssembly
    {
      // Image resources are looked up in the assembly that defines NewFileCommand rather than in
      // this client assembly.
      get { return typeof(Cyotek.ApplicationServices.Commands.NewFileCommand).Assembly; }
    }

    #endregion
  }
}
