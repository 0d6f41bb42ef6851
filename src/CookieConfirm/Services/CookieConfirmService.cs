/*
 * Saves consent records and reads request details for them. AddConfirm fills the IP and user agent
 * from the current HTTP request when no IP is passed. It then writes the record into the named
 * repository, or into DefaultConfirmRepository when none is given. GetHeaderValueAs supports both
 * the IP lookup and the controller's Origin check. CheckOrigin compares against the static
 * AllowedOrigins, which registration sets.
 */
using Elvavex.Contents;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;
using Elvavex.CookieConfirm.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Elvavex.CookieConfirm.Services;

public class CookieConfirmService(IHttpContextAccessor httpContextAccessor)
{
  public static string DefaultConfirmRepository = "base";
  /// <summary>
  /// Null until AddCookieConfirm assigns it. While it is null, CheckOrigin returns false for every
  /// origin.
  /// </summary>
  public static string[] AllowedOrigins = null;
  /// <summary>
  /// Returns silently when url or data is empty.
  /// </summary>
  public virtual async Task AddConfirm(string url, string data, string ip = null, string repositoryName = null)
  {
    if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(data))
      return;

    await Task.Yield();

    if (string.IsNullOrEmpty(ip) && httpContextAccessor != null)
      ip = GetRequestIP();

    if (string.IsNullOrEmpty(repositoryName))
      repositoryName = DefaultConfirmRepository;

    using var ctx = RepositoryDbContext.Create(repositoryName);

    var confirm = ContentBase.Create<CookieConfirm.Models.CookieConfirm>();
    confirm.Date = DateTime.Now;
    confirm.Data = data;
    confirm.IPAddress = ip;
    confirm.Url = url;
    // A relative or malformed url makes the Uri constructor throw, so such input fails before Save
    // is reached.
    confirm.Domain = new Uri(url).Host;
    confirm.UserAgent = httpContextAccessor?.HttpContext?.Request?.Headers?[HeaderNames.UserAgent];

    ctx.Save(confirm);
  }

  public virtual bool CheckOrigin(string origin) => AllowedOrigins?.Any(x => x.Equals(origin, StringComparison.OrdinalIgnoreCase)) ?? false;

  protected virtual string GetRequestIP(bool tryUseXForwardHeader = true)
  {
    string ip = null;

    // X-Forwarded-For (csv list):  Using the First entry in the list seems to work
    // for 99% of cases however it has been suggested that a better (although tedious)
    // approach might be to read each IP from right to left and use the first public IP.
    // http://stackoverflow.com/a/43554000/538763
    //
    if (tryUseXForwardHeader)
      ip = GetHeaderValueAs<string>("X-Forwarded-For")?.Split(',').Where(it => !string.IsNullOrWhiteSpace(it)).FirstOrDefault();

    // Used when forwarding gives nothing, for example when no proxy header is present.
    if (string.IsNullOrWhiteSpace(ip) && httpContextAccessor.HttpContext?.Connection?.RemoteIpAddress is not null)
      ip = httpContextAccessor.HttpContext.Connection.RemoteIpAddress.ToString();

    if (string.IsNullOrWhiteSpace(ip))
      ip = GetHeaderValueAs<string>("REMOTE_ADDR");

    return ip;
  }

  public virtual T GetHeaderValueAs<T>(string headerName)
  {
    StringValues values = default;
    // A missing context or header gives default(T), which is null for string.
    if (!(httpContextAccessor.HttpContext?.Request?.Headers?.TryGetValue(headerName, out values) ?? false))
      return default;

    // StringValues joins multiple header values with commas.
    string rawValues = values.ToString();

    if (!string.IsNullOrWhiteSpace(rawValues))
      return (T)Convert.ChangeType(rawValues, typeof(T));

    return default;
  }
}
