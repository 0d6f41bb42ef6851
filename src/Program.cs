/*
 * Starts the web app: passes the CookieConfirm origins from configuration (empty when absent),
 * runs every schema setup on repository "base" before serving, then maps controllers and admin
 * routes.
 */
using Elvavex.Helpers;
using Elvavex.Services;
using Elvavex.Web.Models.Admin;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddHttpContextAccessor();
builder.Services.AddControllers();
builder.Services.AddCookieConfirm(builder.Configuration.GetSection("CookieConfirm:Origins").Get<string[]>() ?? []);

var app = builder.Build();
foreach (var schema in app.Services.GetServices<ISchemaConfigureService>())
  schema.Configure("base");
app.UseCors("CookieConfirm");
app.MapControllers();
app.MapAdmin();
app.Run();
