/*
 * Content record for one stored cookie consent, saved to the "base" repository by default, holding
 * the page URL and its host, client IP, user agent, timestamp and the raw consent payload.
 */
using Elvavex.Contents;
using System;

namespace Elvavex.CookieConfirm.Models;

public class CookieConfirm : ContentBase
{
  /// <summary>
  /// One-line summary used in the admin delete prompt. A null Date leaves the date part empty.
  /// </summary>
  public string Info => $"{Date:dd.MM.yyyy} IP: {IPAddress} Adresa: {Url}";

  public override int Priority => 2;

  public CookieConfirm() : base("CookieConfirm")
  {
    Repository = "base";
  }

  public virtual string Url { get; set; }
  public virtual string Domain { get; set; }

  public virtual string IPAddress { get; set; }

  public virtual DateTime? Date { get; set; }
  public virtual string Data { get; set; }

  public virtual string UserAgent { get; set; }
}
