/*
 * Runs the app in memory and checks consent handling end to end: each test posts to
 * SetCookieAgreement, then reads the stored rows straight from the base repository's database
 * file. The tests share one App fixture and thus one temporary database folder, so each test uses
 * its own URL to find only its own rows.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Elvavex.Contents;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;
using Consent = Elvavex.CookieConfirm.Models.CookieConfirm;

namespace Elvavex.Tests;

/// <summary>
/// Folder is static and is set before the host is built, so the schema setup in Program and every
/// later query use a fresh temporary folder.
/// </summary>
public class App : WebApplicationFactory<Program>
{
  public App() => RepositoryDbContext.Folder = Directory.CreateTempSubdirectory().FullName;

  /// <summary>
  /// Index 0 turns the setting into a one-item array, which Program reads as the allowed CORS
  /// origins.
  /// </summary>
  protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.UseSetting("CookieConfirm:Origins:0", CookieConfirmTests.Origin);
}

public class CookieConfirmTests(App app) : IClassFixture<App>
{
  public const string Origin = "https://shop.example";

  Task<HttpResponseMessage> Send(HttpMethod method, string query, string origin, string url = null, string data = null)
  {
    var request = new HttpRequestMessage(method, "/cookieconfirm/SetCookieAgreement" + query);
    if (url != null)
      request.Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["url"] = url, ["data"] = data });
    request.Headers.Add("Origin", origin);
    request.Headers.Add("Access-Control-Request-Method", "POST");
    request.Headers.Add("X-Forwarded-For", "203.0.113.7, 10.0.0.1");
    request.Headers.Add("User-Agent", "tester");
    return app.CreateClient().SendAsync(request);
  }

  static List<Consent> Stored(string url)
  {
    using var ctx = RepositoryDbContext.Create("base");
    return ctx.Contents<Consent>().Where(c => c.Url == url).ToList();
  }

  static string AllowOrigin(HttpResponseMessage response) => response.Headers.TryGetValues("Access-Control-Allow-Origin", out var values) ? values.Single() : null;

  [Fact]
  public async Task FormConsentFromAllowedOriginIsStoredWithCorsHeaders()
  {
    var response = await Send(HttpMethod.Post, "", Origin, "https://shop.example/cart", "{\"analytics\":true}");

    response.EnsureSuccessStatusCode();
    Assert.Equal(Origin, AllowOrigin(response));
    Assert.Equal(["*", "true"], new[] { "Headers", "Credentials" }.Select(h => response.Headers.GetValues("Access-Control-Allow-" + h).Single()));
    var consent = Assert.Single(Stored("https://shop.example/cart"));
    // Domain is expected to be the host of the posted url.
    Assert.Equal(("{\"analytics\":true}", "203.0.113.7", "shop.example", "tester"), (consent.Data, consent.IPAddress, consent.Domain, consent.UserAgent));
    Assert.Equal(Origin, AllowOrigin(await Send(HttpMethod.Options, "", Origin)));
  }

  [Fact]
  public async Task QueryConsentFromOtherOriginIsStoredWithoutCorsHeaders()
  {
    var response = await Send(HttpMethod.Post, "?url=https://other.example/&data=all", "https://other.example");

    response.EnsureSuccessStatusCode();
    Assert.Null(AllowOrigin(response));
    Assert.Equal("all", Assert.Single(Stored("https://other.example/")).Data);
    Assert.Null(AllowOrigin(await Send(HttpMethod.Options, "", "https://other.example")));
  }

  [Fact]
  public async Task EmptyDataStoresNothing()
  {
    (await Send(HttpMethod.Post, "", Origin, "https://shop.example/empty", "")).EnsureSuccessStatusCode();

    // Empty data still gets a success response but leaves no row.
    Assert.Empty(Stored("https://shop.example/empty"));
  }

  [Fact]
  public async Task AdminListsAndDeletesConsent()
  {
    var client = app.CreateClient();
    Assert.Equal("/admin/page/souhlasy-cookie", (await client.GetFromJsonAsync<JsonNode>("/admin/sidebar"))[0]["to"].ToString());
    await Send(HttpMethod.Post, "", Origin, "https://shop.example/admin", "necessary");

    // The JSON defaults camelCase the row properties, but the keys of Values keep the field names
    // as given, hence Url and Data.
    var row = (await client.GetFromJsonAsync<JsonNode>("/admin/page/souhlasy-cookie"))["rows"].AsArray().Single(r => r["values"]["Url"].ToString() == "https://shop.example/admin");
    Assert.Equal("necessary", row["values"]["Data"].ToString());
    Assert.Equal($"Opravdu chcete odstranit souhlas '{DateTime.Now:dd.MM.yyyy} IP: 203.0.113.7 Adresa: https://shop.example/admin'?", row["deleteConfirm"].ToString());

    (await client.DeleteAsync($"/admin/page/souhlasy-cookie/{row["id"]}")).EnsureSuccessStatusCode();
    Assert.Empty(Stored("https://shop.example/admin"));
  }
}
