// Stand-in for the content platform's Elvavex.Web.Models.SideBar: the admin's sidebar items.
namespace Elvavex.Web.Models.SideBar;

public class SidebarItem
{
  public string To { get; set; }
  public string Text { get; set; }
  public string Icon { get; set; }
}

public record SideBarItemService(int Order, SidebarItem Item);
