// Stand-in for the content platform's Elvavex.Helpers.EditableHelpers: builds the fields of an editable and registers it.
using System.Linq.Expressions;
using Elvavex.Contents;
using Elvavex.Web.Models;

namespace Elvavex.Helpers;

public static class EditableHelpers
{
  public static EditableFieldInfo Field<T>(EditableBase<T> editable, Expression<Func<T, object>> expression) where T : ContentBase
  {
    var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
    var getValue = expression.Compile();
    return new EditableFieldInfo { Name = ((MemberExpression)body).Member.Name, GetValue = it => getValue((T)it) };
  }

  public static EditableFieldInfo WithEditor(EditableFieldInfo field, EditFieldType editor)
  {
    field.Editor = editor;
    return field;
  }

  public static EditableFieldInfo WithGrid(EditableFieldInfo field, int width, GridFieldType type)
  {
    field.Grid = true;
    return field;
  }

  public static IServiceCollection AddContentWithEditable<TContent, TEditable>(this IServiceCollection services)
    where TContent : ContentBase where TEditable : EditableBase<TContent>
    => services.AddTransient<EditableBase<TContent>, TEditable>();
}
