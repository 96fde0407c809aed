/*
 * Holds the console client's fixed English messages as compile-time constants, so each text is
 * inlined where it is used and no resource lookup takes place.
 */
namespace Cyotek.WebCopy.CommandLineInterface
{
  /// <summary>The messages of the website copy console client.</summary>
  internal static class Resources
  {
    internal const string MSG_ADMIN_RIGHTS = "The output folder cannot be written to without administrative rights.";

    internal const string MSG_INVALID_LOGIN_OPTION = "Projects that use an external login cannot be run from the command line.";

    internal const string MSG_INVALID_OUTPUT_FOLDER = "The output folder does not exist.";

    internal const string MSG_NO_PROJECT = "No output folder was specified.";

    internal const string MSG_NO_TARGET_DOMAIN = "The project does not specify an address to copy.";

    internal const string MSG_NO_TARGET_DOWNLOAD = "No address or project file was specified.";

    internal const string MSG_PROJECT_NOT_FOUND = "The project file was not found.";

    /// <summary>
    /// Has two composite-format placeholders, {0} and {1}, so the caller must supply two scheme
    /// names, which appear in the order they are passed.
    /// </summary>
    internal const string MSG_TARGET_DOMAIN_UNSUPPORTED_PROTOCOL = "The project's address must use the {0} or {1} scheme.";

    internal const string MSG_TARGET_NOT_WEBCOPY_PROJECT = "The file is not a website copy project.";

    internal const string MSG_TARGET_UNSUPPORTED_PROTOCOL = "The target is neither an address nor a file name.";

    /// <summary>
    /// Also needs two format arguments; formatting it with string.Format and fewer than two
    /// arguments throws a FormatException.
    /// </summary>
    internal const string MSG_TARGET_UNSUPPORTED_PROTOCOL_REMOTE = "Only {0} and {1} addresses can be downloaded.";
  }
}
