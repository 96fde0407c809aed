/*
 * Event data for the crawler's events: a URI with an optional status, a cancellable URI, a skipped
 * URI with its reason, errors with or without a URI, credential requests and certificate errors.
 * Handlers answer through the settable members: Cancel, ExceptionHandled, Handled, and the user
 * name and password.
 */
using System;
using System.ComponentModel;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Cyotek.Net.Http;

namespace Cyotek.Web.Crawler
{
  public class UriEventArgs : EventArgs
  {
    /// <summary>
    /// For events that have no response status; StatusCode is then 0.
    /// </summary>
    public UriEventArgs(Uri uri)
      : this(uri, 0)
    {
    }

    public UriEventArgs(Uri uri, HttpStatusCode statusCode)
    {
      this.Uri = uri;
      this.StatusCode = statusCode;
    }

    public HttpStatusCode StatusCode { get; }

    public Uri Uri { get; }
  }

  public class UriCancelEventArgs : CancelEventArgs
  {
    public UriCancelEventArgs(Uri uri)
    {
      this.Uri = uri;
    }

    public Uri Uri { get; }
  }

  public class UriSkippedEventArgs : UriEventArgs
  {
    public UriSkippedEventArgs(Uri uri, SkipReason reason)
      : base(uri)
    {
      this.SkipReason = reason;
    }

    public SkipReason SkipReason { get; }
  }

  public class ExceptionEventArgs : EventArgs
  {
    public ExceptionEventArgs(Exception exception)
    {
      this.Exception = exception;
    }

    public Exception Exception { get; }

    /// <summary>
    /// Starts false; a handler sets it to report that it has dealt with the exception.
    /// </summary>
    public bool ExceptionHandled { get; set; }
  }

  public class UriExceptionEventArgs : ExceptionEventArgs
  {
    public UriExceptionEventArgs(Uri uri, Exception exception)
      : base(exception)
    {
      this.Uri = uri;
    }

    public Uri Uri { get; }
  }

  /// <summary>Raised when a server asks for credentials; leave <see cref="Cancel"/> false and fill the names to retry.</summary>
  public class AuthenticationEventArgs : CancelEventArgs
  {
    public AuthenticationEventArgs(Uri uri)
    {
      this.Uri = uri;
    }

    public string Password { get; set; }

    public Uri Uri { get; }

    public string UserName { get; set; }
  }

  public class CertificateErrorEventArgs : EventArgs
  {
    /// <summary>
    /// The certificate and the policy errors are passed through exactly as received, for the
    /// handler to judge before it sets Handled.
    /// </summary>
    public CertificateErrorEventArgs(Uri uri, X509Certificate certificate, SslPolicyErrors sslPolicyErrors)
    {
      this.Uri = uri;
      this.Certificate = certificate;
      this.SslPolicyErrors = sslPolicyErrors;
    }

    public X509Certificate Certificate { get; }

    /// <summary>Set to true to accept the certificate.</summary>
    public bool Handled { get; set; }

    public SslPolicyErrors SslPolicyErrors { get; }

    public Uri Uri { get; }
  }
}
