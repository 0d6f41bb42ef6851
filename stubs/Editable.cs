// Stand-in for the content platform's Elvavex.Web.Models: what an editable tells the admin of its content.
using Elvavex.Contents;

namespace Elvavex.Web.Models;

public abstract class EditableBase<T> where T : ContentBase
{
  public abstract IEnumerable<EditableFieldInfo> GetFields(EditableContext context);

  public abstract EditableOptions GetOptions(EditableContext context);
}

public class EditableContext
{
  public bool ForCreate { get; set; }
}

public class EditableFieldInfo
{
  public string Name { get; set; }
  public Func<object, object> GetValue { get; set; }
  public EditFieldType Editor { get; set; }
  public bool Grid { get; set; }
}

public class EditableOptions
{
  public string GridTitle { get; set; }
  public bool AllowPopupCreate { get; set; }
  public bool AllowPopupEdit { get; set; }
  public string EditTitle { get; set; }
  public string EditDescription { get; set; }
  public Func<EditableTargetModel, string> OnGetDeleteConfirm { get; set; }
}

public class EditableTargetModel(ContentBase target)
{
  public T GetTarget<T>() where T : ContentBase => (T)target;
}

public enum EditFieldType { RawText, TextArea }

public enum GridFieldType { Function }

public static class MDI
{
  public const string Cookie = "mdi-cookie";
}
