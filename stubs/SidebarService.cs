// Stand-in for the content platform's Elvavex.Web.Services: the sidebar items that modules register.
using Elvavex.Web.Models.SideBar;

namespace Elvavex.Web.Services;

public static class SidebarService
{
  public static List<SideBarItemService> ItemServices { get; } = [];
}
