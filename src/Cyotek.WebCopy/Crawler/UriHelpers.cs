using System;

namespace Cyotek.Web.Crawler
{
  public static class UriHelpers
  {
    /// <summary>Returns an absolute address, or <c>null</c> when the text is not one.</summary>
    public static Uri CreateUri(string value)
    {
      return Uri.TryCreate(value, UriKind.Absolute, out Uri result) ? result : null;
    }

    public static bool IsHttpOrHttps(string value)
    {
      return value != null && IsHttpOrHttps(CreateUri(value));
    }

    public static bool IsHttpOrHttps(Uri uri)
    {
      return uri != null && uri.IsAbsoluteUri && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }

    /// <summary>Returns how the host of <paramref name="uri"/> relates to the host of <paramref name="baseUri"/>.</summary>
    public static HostRelationship RelationshipTo(Uri uri, Uri baseUri)
    {
      string host = uri.Host.ToLowerInvariant();
      string baseHost = baseUri.Host.ToLowerInvariant();
      HostRelationship result;

      if (host == baseHost)
      {
        result = HostRelationship.Self;
      }
      else if (host.EndsWith("." + baseHost, StringComparison.Ordinal))
      {
        result = HostRelationship.ChildHost;
      }
      else if (baseHost.EndsWith("." + host, StringComparison.Ordinal))
      {
        result = HostRelationship.ParentHost;
      }
      else if (uri.HostNameType == UriHostNameType.Dns && GetParentDomain(host) != null && GetParentDomain(host) == GetParentDomain(baseHost))
      {
        result = HostRelationship.Sibling;
      }
      else
      {
        result = HostRelationship.Other;
      }

      return result;
    }

    /// <summary>Returns an http address for the text, adding "http://" when it names no scheme; <c>null</c> when it names a scheme but is no http address.</summary>
    public static Uri SafeCreateHttpUri(string value)
    {
      Uri result = CreateUri(value);

      if (!IsHttpOrHttps(result))
      {
        result = value?.Contains(Uri.SchemeDelimiter) == true ? null : CreateUri(Uri.UriSchemeHttp + Uri.SchemeDelimiter + value);
      }

      return result;
    }

    public static string ToRawString(this Uri uri)
    {
      return uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
    }

    private static string GetParentDomain(string host)
    {
      int index = host.IndexOf('.');

      return index != -1 && host.IndexOf('.', index + 1) != -1 ? host.Substring(index + 1) : null;
    }
  }
}
