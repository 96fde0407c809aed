// Stand-in for the maker's HTTP library, over HttpWebRequest.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace Cyotek.Net.Http
{
  public enum HttpStatusCode
  {
    Continue = 100,
    SwitchingProtocols = 101,
    OK = 200,
    Created = 201,
    Accepted = 202,
    NonAuthoritativeInformation = 203,
    NoContent = 204,
    ResetContent = 205,
    PartialContent = 206,
    MultipleChoices = 300,
    MovedPermanently = 301,
    Found = 302,
    SeeOther = 303,
    NotModified = 304,
    UseProxy = 305,
    TemporaryRedirect = 307,
    PermanentRedirect = 308,
    BadRequest = 400,
    Unauthorized = 401,
    PaymentRequired = 402,
    Forbidden = 403,
    NotFound = 404,
    MethodNotAllowed = 405,
    NotAcceptable = 406,
    ProxyAuthenticationRequired = 407,
    RequestTimeout = 408,
    Conflict = 409,
    Gone = 410,
    LengthRequired = 411,
    PreconditionFailed = 412,
    RequestEntityTooLarge = 413,
    RequestUriTooLong = 414,
    UnsupportedMediaType = 415,
    RequestedRangeNotSatisfiable = 416,
    ExpectationFailed = 417,
    TooManyRequests = 429,
    InternalServerError = 500,
    NotImplemented = 501,
    BadGateway = 502,
    ServiceUnavailable = 503,
    GatewayTimeout = 504,
    HttpVersionNotSupported = 505
  }

  public interface IProxySettings
  {
    string Address { get; set; }

    string Password { get; set; }

    string UserName { get; set; }
  }

  [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public class ProxySettings : IProxySettings
  {
    // the category is the page the project's proxy is shown on, whose filter also applies to these
    /// <summary>The proxy server as address:port.</summary>
    [System.ComponentModel.Category("Proxy")]
    public string Address { get; set; }

    [System.ComponentModel.Category("Proxy")]
    public string Password { get; set; }

    [System.ComponentModel.Category("Proxy")]
    public string UserName { get; set; }
  }

  public interface IHttpResponse
  {
    long ContentLength { get; }

    string ContentType { get; }

    WebHeaderCollection Headers { get; }

    /// <summary>The address that answered, after any redirects the request followed.</summary>
    Uri ResponseUri { get; }

    HttpStatusCode StatusCode { get; }

    void Close();

    Stream GetResponseStream();
  }

  public class HttpRequestEventArgs : EventArgs
  {
    public HttpRequestEventArgs(HttpWebRequest request)
    {
      this.Request = request;
    }

    public HttpWebRequest Request { get; }
  }

  public class HttpClient
  {
    public string Accept { get; set; }

    public string AcceptLanguage { get; set; }

    public bool AllowAutoRedirect { get; set; }

    public CookieContainer CookieContainer { get; set; } = new CookieContainer();

    public ICredentials Credentials { get; set; }

    public IProxySettings Proxy { get; set; }

    public int Timeout { get; set; } = 100000;

    public string UserAgent { get; set; }

    public event EventHandler<HttpRequestEventArgs> Requesting;

    public static string GetStatusDesription(HttpStatusCode statusCode)
    {
      return Enum.IsDefined(typeof(HttpStatusCode), statusCode) ? Regex.Replace(statusCode.ToString(), "(?<=[a-z])(?=[A-Z])", " ") : ((int)statusCode).ToString();
    }

    public static bool IsClientErrorResponse(HttpStatusCode statusCode) => (int)statusCode >= 400 && (int)statusCode < 500;

    public static bool IsRedirectResponse(HttpStatusCode statusCode) => (int)statusCode >= 300 && (int)statusCode < 400;

    public static bool IsServerErrorResponse(HttpStatusCode statusCode) => (int)statusCode >= 500 && (int)statusCode < 600;

    public static bool IsSucessResponse(HttpStatusCode statusCode) => (int)statusCode >= 200 && (int)statusCode < 300;

    /// <summary>Copies the resource, following redirects, into the stream; a failure status throws a <see cref="WebException"/>.</summary>
    public void Download(Uri uri, Stream output)
    {
      HttpWebRequest request = this.CreateRequest(uri, "GET");

      request.AllowAutoRedirect = true;

      using (WebResponse response = request.GetResponse())
      using (Stream input = response.GetResponseStream())
      {
        input.CopyTo(output);
      }

      output.Flush();
    }

    public IHttpResponse Get(Uri uri) => this.Send(uri, "GET", null, null);

    public IHttpResponse Head(Uri uri) => this.Send(uri, "HEAD", null, null);

    /// <summary>Sends the request and returns the response whatever its status; only a failure to get a response throws.</summary>
    public IHttpResponse Send(Uri uri, string method, byte[] body, string contentType)
    {
      HttpWebRequest request = this.CreateRequest(uri, method);
      HttpWebResponse response;

      if (body != null)
      {
        request.ContentType = contentType;
        request.ContentLength = body.Length;

        using (Stream stream = request.GetRequestStream())
        {
          stream.Write(body, 0, body.Length);
        }
      }

      try
      {
        response = (HttpWebResponse)request.GetResponse();
      }
      catch (WebException ex) when (ex.Response is HttpWebResponse errorResponse)
      {
        response = errorResponse;
      }

      return new HttpResponse(response);
    }

    private HttpWebRequest CreateRequest(Uri uri, string method)
    {
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

      request.Method = method;
      request.AllowAutoRedirect = this.AllowAutoRedirect;
      request.CookieContainer = this.CookieContainer;
      request.Credentials = this.Credentials;
      request.Timeout = this.Timeout;
      request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

      if (!string.IsNullOrEmpty(this.UserAgent))
      {
        request.UserAgent = this.UserAgent;
      }

      if (!string.IsNullOrEmpty(this.Accept))
      {
        request.Accept = this.Accept;
      }

      if (!string.IsNullOrEmpty(this.AcceptLanguage))
      {
        request.Headers[HttpRequestHeader.AcceptLanguage] = this.AcceptLanguage;
      }

      if (!string.IsNullOrEmpty(this.Proxy?.Address))
      {
        request.Proxy = new WebProxy(this.Proxy.Address);

        if (!string.IsNullOrEmpty(this.Proxy.UserName))
        {
          request.Proxy.Credentials = new NetworkCredential(this.Proxy.UserName, this.Proxy.Password);
        }
      }

      this.Requesting?.Invoke(this, new HttpRequestEventArgs(request));

      return request;
    }

    private sealed class HttpResponse : IHttpResponse
    {
      private readonly HttpWebResponse _response;

      public HttpResponse(HttpWebResponse response)
      {
        _response = response;
        this.StatusCode = (HttpStatusCode)(int)response.StatusCode;
        this.ContentType = response.ContentType;
        this.ContentLength = response.ContentLength;
        this.Headers = response.Headers;
        this.ResponseUri = response.ResponseUri;
      }

      public long ContentLength { get; }

      public string ContentType { get; }

      public WebHeaderCollection Headers { get; }

      public Uri ResponseUri { get; }

      public HttpStatusCode StatusCode { get; }

      public void Close() => _response.Close();

      public Stream GetResponseStream() => _response.GetResponseStream();
    }
  }
}
