/*
 * Serves canned HTTP responses for the tests from a loopback TcpListener, with one background
 * thread accepting connections and one more per connection. Each connection carries one request.
 * Serve parses the request's line, headers and body, logs it in Requests, asks Handler first and
 * Pages second, then writes the answer with Connection: close. ProgramRun, beside it, starts a
 * built exe under mono and collects its exit code and both output streams.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Cyotek.Tests
{
  /// <summary>A small HTTP server on 127.0.0.1 for the tests: pages by path, with a log of the requests it got.</summary>
  public sealed class TestServer : IDisposable
  {
    /// <summary>
    /// Port 0 lets the system pick a free port; BaseUri reads back the one bound.
    /// </summary>
    private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

    public TestServer()
    {
      _listener.Start();
      // Background threads do not keep the test process alive after the tests end.
      new Thread(this.Listen) { IsBackground = true }.Start();
    }

    public Uri BaseUri => new Uri("http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/");

    /// <summary>Answers a request, or returns null for a 404.</summary>
    public Func<Request, Response> Handler { get; set; }

    public Dictionary<string, Response> Pages { get; } = new Dictionary<string, Response>();

    public List<Request> Requests { get; } = new List<Request>();

    public static Response Html(string body) => new Response { ContentType = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes(body) };

    public static Response Text(string contentType, string body) => new Response { ContentType = contentType, Body = Encoding.UTF8.GetBytes(body) };

    public static Response Redirect(string location) => new Response { Status = 301, Headers = { ["Location"] = location } };

    public void Dispose() => _listener.Stop();

    private void Listen()
    {
      try
      {
        while (true)
        {
          TcpClient client = _listener.AcceptTcpClient();

          // Each client is served on its own thread, so an open connection does not hold up the
          // next accept.
          new Thread(() => this.Serve(client)) { IsBackground = true }.Start();
        }
      }
      catch (SocketException)
      {
        // stopped
      }
      catch (ObjectDisposedException)
      {
        // stopped
      }
    }

    private void Serve(TcpClient client)
    {
      using (client)
      using (NetworkStream stream = client.GetStream())
      {
        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
        string[] line = reader.ReadLine()?.Split(' ');
        Request request = new Request { Method = line?[0], Target = line?[1] };
        Response response;
        StringBuilder head = new StringBuilder();
        byte[] buffer;

        for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
        {
          int index = header.IndexOf(':');

          // The name is the text before the first colon, so "X-Test: a:b" is stored as X-Test with
          // value a:b; a repeated header keeps its last value, and names match case-insensitively.
          request.Headers[header.Substring(0, index)] = header.Substring(index + 1).Trim();
        }

        if (request.Headers.TryGetValue("Content-Length", out string length))
        {
          // The body is read as ASCII characters, which for an ASCII body match its Content-Length
          // in bytes.
          char[] body = new char[int.Parse(length)];

          reader.ReadBlock(body, 0, body.Length);
          request.Body = new string(body);
        }

        // Connections run on separate threads, so adding to the shared list is locked.
        lock (this.Requests)
        {
          this.Requests.Add(request);
        }

        // A null from Handler, or no Handler at all, falls back to Pages by path and query; an
        // unknown path gets 404 with the 7-byte body "missing".
        response = this.Handler?.Invoke(request) ?? (this.Pages.TryGetValue(request.Path, out Response page) ? page : new Response { Status = 404, ContentType = "text/html", Body = Encoding.UTF8.GetBytes("missing") });
        // The reason phrase is always X; Content-Length is the full body length even for HEAD, and
        // Connection: close tells the client not to reuse the connection.
        head.Append("HTTP/1.1 ").Append(response.Status).Append(" X\r\nConnection: close\r\nContent-Length: ").Append(response.Body.Length).Append("\r\n");

        if (response.ContentType != null)
        {
          head.Append("Content-Type: ").Append(response.ContentType).Append("\r\n");
        }

        foreach (KeyValuePair<string, string> header in response.Headers)
        {
          head.Append(header.Key).Append(": ").Append(header.Value).Append("\r\n");
        }

        buffer = Encoding.ASCII.GetBytes(head.Append("\r\n").ToString());
        stream.Write(buffer, 0, buffer.Length);

        // A HEAD answer is the head alone, as HTTP requires.
        if (request.Method != "HEAD")
        {
          stream.Write(response.Body, 0, response.Body.Length);
        }
      }
    }

    public sealed class Request
    {
      public string Body { get; set; }

      public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

      public string Method { get; set; }

      /// <summary>
      /// A proxy receives absolute targets, so a target starting with http is reduced to its path
      /// and query, while an origin target such as /page is kept as is.
      /// </summary>
      public string Path => this.Target.StartsWith("http") ? new Uri(this.Target).PathAndQuery : this.Target;

      public string Target { get; set; }
    }

    public sealed class Response
    {
      /// <summary>
      /// The defaults give a 200 with an empty body and, with ContentType null, no Content-Type
      /// header.
      /// </summary>
      public byte[] Body { get; set; } = new byte[0];

      public string ContentType { get; set; }

      public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

      public int Status { get; set; } = 200;
    }
  }

  /// <summary>Runs one of the built programs under Mono and keeps what it printed.</summary>
  public sealed class ProgramRun
  {
    public int ExitCode { get; private set; }

    public string Output { get; private set; }

    public string Error { get; private set; }

    public static ProgramRun Start(string exe, string workingDirectory, params string[] arguments)
    {
      // Each argument is wrapped in double quotes with inner quotes backslash-escaped, so "X-Test:
      // a:b" arrives as one argument; without a working directory the temporary folder is used.
      ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + string.Join(" ", arguments.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
      {
        UseShellExecute = false,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        WorkingDirectory = workingDirectory ?? Path.GetTempPath()
      };

      using (Process process = Process.Start(info))
      {
        ProgramRun result = new ProgramRun();
        // Standard error is read in the background while standard output is read to its end, so
        // neither pipe can fill and stall the child.
        System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();

        result.Output = process.StandardOutput.ReadToEnd();
        result.Error = error.Result;
        process.WaitForExit();
        result.ExitCode = process.ExitCode;

        return result;
      }
    }
  }
}
