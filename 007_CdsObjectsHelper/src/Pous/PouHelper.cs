/*
 * Updates the embedded interface and implementation text of an object, either through a given
 * editor or through an editor opened from a stub. In the stub case, the change is committed only
 * when at least one text changed.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Helper;
using CommunityToolkit.Diagnostics;


namespace CdsObjectsHelper.Pous
{
	[TypeGuid("{c4dfdd69-568d-42de-bf0c-aaf7d5fac2a2}")]
	public class PouHelper : IPouHelper
	{
		public bool UpdateST(IMetaObjectStub pouStub, string interfaceContent, string implementationContent)
		{
			Guard.IsNotNull(pouStub, nameof(pouStub));
			return AP.ObjectHelper.Editor.TryModifyAndSave<IObject>(
				stub: pouStub,
				execute: editor => UpdateST(editor, interfaceContent: interfaceContent, implementationContent: implementationContent));
		}

		public bool UpdateST(IEditor pouEditor, string interfaceContent, string implementationContent)
		{
			Guard.IsNotNull(pouEditor, nameof(pouEditor));
			bool changedInterface = EmbeddedInterfaceHelper.UpdateText(pouEditor, interfaceContent);
			bool chagedImplementation = EmbeddedImplemetationHelper.UpdateText(pouEditor, implementationContent);
			// The non-short-circuit | makes sure the implementation update runs even when the
			// interface already changed. The result is true if either call reports a change.
			return (changedInterface | chagedImplementation);
		}
	}
}
