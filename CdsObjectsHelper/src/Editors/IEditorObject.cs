// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Editors
{
	/// <summary>
	/// An editor of one object, read first and opened for change on demand.
	/// </summary>
	public interface IEditorObject<TObject> : IEditor where TObject : class
	{
		bool IsToModify { get; }

		TObject GetObject(bool modifiable = false);

		void Reload();
	}
}
