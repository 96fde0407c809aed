// Stand-in for the maker's command-line library: tokenizer, reflection-bound options and the
// console runner.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Cyotek
{
  public enum CommandLineArgumentHint
  {
    None,
    Filename,
    RemainingValue
  }

  [AttributeUsage(AttributeTargets.Property)]
  public sealed class CommandLineArgumentAttribute : Attribute
  {
    public CommandLineArgumentHint Hint { get; set; }

    /// <summary>The position of a positional argument, starting at 1; 0 for a named switch.</summary>
    public int Index { get; set; }

    public string Name { get; set; }

    public string ShortName { get; set; }
  }

  public class CommandLineTokenizer
  {
    public CommandLineTokenizer(IEnumerable<string> arguments)
    {
      this.Tokens = (arguments ?? Enumerable.Empty<string>()).ToList();
    }

    /// <summary>The arguments of this process.</summary>
    public static CommandLineTokenizer Default => new CommandLineTokenizer(Environment.GetCommandLineArgs().Skip(1));

    public IList<string> Tokens { get; }

    /// <summary>Splits a switch token into its name and its inline value (after '='), or returns false for a positional token.</summary>
    public static bool TryParseSwitch(string token, out string name, out string value)
    {
      name = null;
      value = null;

      if (token.Length > 1 && token[0] == '-' && !char.IsDigit(token[1]))
      {
        int index;

        name = token.TrimStart('-');
        index = name.IndexOf('=');

        if (index != -1)
        {
          value = name.Substring(index + 1);
          name = name.Substring(0, index);
        }
      }

      return name != null;
    }
  }

  /// <summary>
  /// Binds the <see cref="CommandLineArgumentAttribute"/> properties of a derived class: "--name value",
  /// "--name=value" and "-short value"; a bool is a flag, a nullable bool stays null when absent, an
  /// array repeats, an enum is read by name and Index = 1 takes the first positional token.
  /// </summary>
  public abstract class CommandLineOptions
  {
    protected CommandLineOptions(CommandLineTokenizer tokenizer)
    {
      List<KeyValuePair<PropertyInfo, CommandLineArgumentAttribute>> arguments;
      List<string> positional;
      IList<string> tokens;

      arguments = this.GetType().GetProperties().Select(p => new KeyValuePair<PropertyInfo, CommandLineArgumentAttribute>(p, (CommandLineArgumentAttribute)Attribute.GetCustomAttribute(p, typeof(CommandLineArgumentAttribute)))).Where(p => p.Value != null).ToList();
      positional = new List<string>();
      tokens = tokenizer.Tokens;

      for (int i = 0; i < tokens.Count; i++)
      {
        if (CommandLineTokenizer.TryParseSwitch(tokens[i], out string name, out string value))
        {
          PropertyInfo property = arguments.FirstOrDefault(p => string.Equals(p.Value.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(p.Value.ShortName, name, StringComparison.OrdinalIgnoreCase)).Key;
          Type type = property == null ? null : Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;

          if (type == typeof(bool))
          {
            property.SetValue(this, value == null || bool.Parse(value));
          }
          else if (property != null)
          {
            if (value == null && i + 1 < tokens.Count)
            {
              value = tokens[++i];
            }

            if (value == null)
            {
              throw new ArgumentException("The switch '" + name + "' needs a value.");
            }

            if (type == typeof(string[]))
            {
              property.SetValue(this, ((string[])property.GetValue(this) ?? new string[0]).Concat(new[] { value }).ToArray());
            }
            else
            {
              property.SetValue(this, type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
            }
          }
          else
          {
            this.UnknownSwitches.Add(name);
          }
        }
        else
        {
          positional.Add(tokens[i]);
        }
      }

      foreach (KeyValuePair<PropertyInfo, CommandLineArgumentAttribute> argument in arguments.Where(a => a.Value.Index > 0 && a.Value.Index <= positional.Count))
      {
        argument.Key.SetValue(this, positional[argument.Value.Index - 1]);
      }
    }

    public IList<string> UnknownSwitches { get; } = new List<string>();
  }
}

namespace Cyotek.CLI
{
  public class ConsoleCommandLineOptions : CommandLineOptions
  {
    public ConsoleCommandLineOptions(CommandLineTokenizer tokenizer)
      : base(tokenizer)
    {
    }

    [CommandLineArgument(Name = "help", ShortName = "?")]
    public bool Help { get; set; }
  }

  /// <summary>Switches and positional tokens read without a schema: a value is given as "--name=value".</summary>
  public class CommandLine
  {
    private readonly Dictionary<string, string> _switches = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public CommandLine(IEnumerable<string> tokens)
    {
      foreach (string token in tokens)
      {
        if (CommandLineTokenizer.TryParseSwitch(token, out string name, out string value))
        {
          _switches[name] = value;
        }
        else
        {
          this.Files.Add(token);
        }
      }
    }

    public IList<string> Files { get; } = new List<string>();

    public string this[string name] => _switches.TryGetValue(name, out string value) ? value : null;

    public bool HasValue(string name) => !string.IsNullOrEmpty(this[name]);

    public bool IsFlagSet(string name) => _switches.ContainsKey(name);
  }

  public sealed class ActionResultInfo
  {
    private ActionResultInfo(Exception exception)
    {
      this.Exception = exception;
    }

    public static ActionResultInfo Success { get; } = new ActionResultInfo(null);

    public Exception Exception { get; }

    public bool Succeeded => this.Exception == null;

    public static ActionResultInfo Failed(Exception exception) => new ActionResultInfo(exception);
  }

  public abstract class ConsoleRunner
  {
    private CommandLine _commandLine;

    protected ConsoleRunner(IEnumerable<string> arguments)
    {
      this.Tokenizer = new CommandLineTokenizer(arguments);
    }

    public CommandLine CommandLine => _commandLine ?? (_commandLine = new CommandLine(this.Tokenizer.Tokens));

    protected CommandLineTokenizer Tokenizer { get; }

    protected virtual bool IsHelpRequested => this.CommandLine.IsFlagSet("help") || this.CommandLine.IsFlagSet("?");

    /// <summary>Prints the help resource when it is asked for, otherwise runs <see cref="Main"/>; <see cref="OnExit"/> runs last.</summary>
    public int Run()
    {
      try
      {
        int result = 0;

        if (this.IsHelpRequested)
        {
          this.WriteHelp();
        }
        else
        {
          result = this.Main();
        }

        return result;
      }
      finally
      {
        this.OnExit();
      }
    }

    public void Write(string value) => Console.Out.Write(value);

    public void WriteLine() => Console.Out.WriteLine();

    public void WriteLine(string value) => Console.Out.WriteLine(value);

    public void WriteError(string value) => WriteColored(Console.Error, Console.IsErrorRedirected, ConsoleColor.Red, value);

    public void WriteSuccess(string value) => WriteColored(Console.Out, Console.IsOutputRedirected, ConsoleColor.Green, value);

    public void WriteWarning(string value) => WriteColored(Console.Out, Console.IsOutputRedirected, ConsoleColor.Yellow, value);

    protected abstract string GetHelpResourceName();

    /// <summary>Returns the absolute path of a file name, relative to the current folder.</summary>
    protected string GetFileName(string fileName) => Path.GetFullPath(fileName);

    /// <summary>Returns the absolute path of a folder; the current folder when none is given.</summary>
    protected string GetPathName(string path) => string.IsNullOrEmpty(path) ? Environment.CurrentDirectory : Path.GetFullPath(path);

    protected abstract int Main();

    protected virtual void OnExit()
    {
      Console.Out.Flush();
    }

    protected ActionResultInfo PerformAction(Func<ActionResultInfo> action, string title)
    {
      ActionResultInfo result;

      this.Write(title + "... ");

      try
      {
        result = action();
      }
      catch (Exception ex)
      {
        result = ActionResultInfo.Failed(ex);
      }

      if (result.Succeeded)
      {
        this.WriteSuccess("Done");
      }
      else
      {
        this.WriteError(result.Exception.GetBaseException().Message);
      }

      return result;
    }

    private static void WriteColored(TextWriter writer, bool redirected, ConsoleColor color, string value)
    {
      if (!redirected)
      {
        Console.ForegroundColor = color;
      }

      writer.WriteLine(value);

      if (!redirected)
      {
        Console.ResetColor();
      }
    }

    private void WriteHelp()
    {
      Assembly assembly = this.GetType().Assembly;

      using (Stream stream = assembly.GetManifestResourceStream(this.GetHelpResourceName()))
      using (StreamReader reader = new StreamReader(stream))
      {
        this.WriteLine(reader.ReadToEnd());
      }
    }
  }

  public abstract class ConsoleRunner<T> : ConsoleRunner where T : CommandLineOptions
  {
    private T _options;

    protected ConsoleRunner(IEnumerable<string> arguments)
      : base(arguments)
    {
    }

    public T Options => _options ?? (_options = (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this.Tokenizer }, null));

    protected override bool IsHelpRequested => this.Options is ConsoleCommandLineOptions options ? options.Help : base.IsHelpRequested;
  }
}
