// Stand-in for the content platform's Elvavex.Web.Models.Admin: admin pages and their JSON endpoints.
using Elvavex.Contents;
using Elvavex.Web.Services;

namespace Elvavex.Web.Models.Admin;

public interface IAdminPageService
{
  string Name { get; }
  object GetPage();
  void Delete(long id);
}

public class ContentGridAdminPageService<T>(IServiceProvider provider, string name) : IAdminPageService where T : ContentBase, new()
{
  public string Name => name;

  public object GetPage()
  {
    var editable = provider.GetRequiredService<EditableBase<T>>();
    var context = new EditableContext();
    var options = editable.GetOptions(context);
    var fields = editable.GetFields(context).ToList();
    using var ctx = RepositoryDbContext.Create(new T().Repository);
    return new
    {
      options.GridTitle,
      options.EditTitle,
      options.EditDescription,
      Fields = fields.Select(f => new { f.Name, Editor = f.Editor.ToString(), f.Grid }),
      Rows = ctx.Contents<T>().Select(c => new
      {
        c.Id,
        Values = fields.ToDictionary(f => f.Name, f => f.GetValue(c)),
        DeleteConfirm = options.OnGetDeleteConfirm?.Invoke(new EditableTargetModel(c))
      })
    };
  }

  public void Delete(long id)
  {
    using var ctx = RepositoryDbContext.Create(new T().Repository);
    ctx.Delete<T>(id);
  }
}

public static class AdminEndpoints
{
  public static void MapAdmin(this IEndpointRouteBuilder app)
  {
    app.MapGet("/admin/sidebar", () => SidebarService.ItemServices.OrderBy(s => s.Order).Select(s => s.Item));
    app.MapGet("/admin/page/{name}", (string name, IEnumerable<IAdminPageService> pages) =>
      pages.FirstOrDefault(p => p.Name == name) is { } page ? Results.Ok(page.GetPage()) : Results.NotFound());
    app.MapDelete("/admin/page/{name}/{id}", (string name, long id, IEnumerable<IAdminPageService> pages) => pages.First(p => p.Name == name).Delete(id));
  }
}
