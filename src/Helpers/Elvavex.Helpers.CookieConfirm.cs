/*
 * Registers the cookie-consent feature in one call. It adds schema resources, the content type
 * with its editable, the service, a named CORS policy and schema checking. It also adds an admin
 * sidebar entry and a grid page under the "souhlasy-cookie" slug.
 */
using Elvavex.CookieConfirm.Models;
using Elvavex.CookieConfirm.Services;
using Elvavex.Web.Models;
using Elvavex.Web.Models.Admin;
using Elvavex.Web.Models.SideBar;
using Elvavex.Services;
using Elvavex.Web.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Cors.Infrastructure;

namespace Elvavex.Helpers;

public static class CookieConfirmHelper
{
  public static IServiceCollection AddCookieConfirm(this IServiceCollection services, params string[] origins)
  {
    services.Configure<SchemaResourceOptions>(opts => opts.Add(typeof(CookieConfirmHelper).Assembly, "Elvavex.CookieConfirm.Schemas."));

    services.AddContentWithEditable<CookieConfirm.Models.CookieConfirm, CookieConfirmEditable>();
    services.AddTransient<CookieConfirmService>();

    // This is a static field, so the most recent call sets the origins for the whole process. The
    // same origins feed both the controller's header check and the "CookieConfirm" CORS policy.
    CookieConfirmService.AllowedOrigins = origins;

    services.AddCors(o => o.AddPolicy("CookieConfirm", b => b.AllowAnyHeader().AllowAnyMethod().WithOrigins(origins)));

    services.AddTransient<ISchemaConfigureService>(p => SchemaConfigureService.Create(p, (s, r) =>
    {
      s.CheckSchema<CookieConfirm.Models.CookieConfirm>(r);
    }));

    // SidebarService.ItemServices is a static list, so each call to AddCookieConfirm appends
    // another sidebar item.
    SidebarService.ItemServices.Add(new SideBarItemService(100, new SidebarItem() { To = "/admin/page/souhlasy-cookie", Text = "Souhlasy cookies", Icon = MDI.Cookie }));
    services.AddTransient<IAdminPageService>(p => new ContentGridAdminPageService<CookieConfirm.Models.CookieConfirm>(p, "souhlasy-cookie"));

    return services;
  }
}
