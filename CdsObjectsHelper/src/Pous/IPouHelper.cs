// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Pous
{
	/// <summary>
	/// Writes the texts of structured-text POUs.
	/// </summary>
	public interface IPouHelper
	{
		bool UpdateST(IMetaObjectStub pouStub, string interfaceContent, string implementationContent);

		bool UpdateST(IEditor pouEditor, string interfaceContent, string implementationContent);
	}
}
