namespace Cyotek.WebCopy.CommandLineInterface
{
  /// <summary>The exit codes of the website copy console client.</summary>
  internal enum ExitCode
  {
    Success = 0,

    /// <summary>No address or project was given.</summary>
    DownloadNotSpecified = 1,

    UnsupportedProtocol = 2,

    ProjectFileNotFound = 3,

    InvalidProject = 4,

    /// <summary>The output folder is missing or cannot be written to.</summary>
    InvalidOutput = 5,

    InvalidConfiguration = 6,

    /// <summary>The download failed.</summary>
    WebException = 7,

    Canceled = 8
  }
}
