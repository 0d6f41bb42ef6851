/*
 * Defines how consent records appear in the admin editor. Date, domain, IP and URL become grid
 * columns and raw-text editor fields. The consent payload is shown only as a text area in the
 * editor. The popup can open existing records but cannot create new ones, and the delete prompt
 * quotes the record's Info summary.
 */
using Elvavex.Web.Models;
using System.Collections.Generic;
using static Elvavex.Helpers.EditableHelpers;

namespace Elvavex.CookieConfirm.Models;

public class CookieConfirmEditable : EditableBase<CookieConfirm>
{
	public override IEnumerable<EditableFieldInfo> GetFields(EditableContext context)
	{
    yield return WithGrid(WithEditor(Field<CookieConfirm>(this, it => it.Date), EditFieldType.RawText), 1, GridFieldType.Function);
    yield return WithGrid(WithEditor(Field<CookieConfirm>(this, it => it.Domain), EditFieldType.RawText), 1, GridFieldType.Function);
    yield return WithGrid(WithEditor(Field<CookieConfirm>(this, it => it.IPAddress), EditFieldType.RawText), 1, GridFieldType.Function);
    yield return WithGrid(WithEditor(Field<CookieConfirm>(this, it => it.Url), EditFieldType.RawText), 1, GridFieldType.Function);
    // Data is not wrapped with WithGrid, unlike the four fields above it.
    yield return WithEditor(Field<CookieConfirm>(this, it => it.Data), EditFieldType.TextArea);
  }

	public override EditableOptions GetOptions(EditableContext context)
	{
		return new EditableOptions
		{
			GridTitle = "Souhlasy s cookies",

			AllowPopupCreate = false,
			AllowPopupEdit = true,

			EditTitle = context.ForCreate ? "Nový souhlas" : "Zobrazit informace",
      EditDescription = "",

      OnGetDeleteConfirm = (m) => $"Opravdu chcete odstranit souhlas '{m.GetTarget<CookieConfirm>().Info}'?"
		};
	}

}
