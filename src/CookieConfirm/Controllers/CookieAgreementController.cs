/*
 * Stores a posted cookie consent, made of a page URL and a consent payload, through
 * CookieConfirmService. If form binding leaves either value empty, it reads that value from the
 * query string. After saving, it sends the request's Origin back as the allowed CORS origin, but
 * only when that origin is on the service's allowed list.
 */
using Elvavex.CookieConfirm.Models;
using Elvavex.CookieConfirm.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using System.Threading.Tasks;

namespace Elvavex.CookieConfirm.Controllers;

/// <summary>
/// COOKIE SYSTEM API
/// </summary>
[Route("cookieconfirm/[action]")]
public class CookieAgreementController : Controller
{
  CookieConfirmService CookieAgreementService;

  public CookieAgreementController(CookieConfirmService cookieAgreementService)
  {
    CookieAgreementService = cookieAgreementService;
  }

  [HttpPost]
  public async Task SetCookieAgreement(string url, string data)
  {
    if (string.IsNullOrEmpty(url))
      url = Request.Query["url"];
    if (string.IsNullOrEmpty(data))
      data = Request.Query["data"];

    // If either value is still missing, nothing is saved and no CORS headers are added.
    if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(data))
      return;

    await CookieAgreementService.AddConfirm(url, data);

    string origin = CookieAgreementService.GetHeaderValueAs<string>(HeaderNames.Origin);
    // The match is a case-insensitive comparison of the whole string, so a null or absent Origin
    // never matches.
    if (CookieAgreementService.CheckOrigin(origin))
    {
      // needed for cross domain calls.
      Response.Headers[HeaderNames.AccessControlAllowOrigin] = origin;
      Response.Headers[HeaderNames.AccessControlAllowHeaders] = "*";
      Response.Headers[HeaderNames.AccessControlAllowCredentials] = "true";
    }
  }
}
