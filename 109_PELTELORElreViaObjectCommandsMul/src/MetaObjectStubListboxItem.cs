/*
 * Wraps an IMetaObjectStub and an icon as an icon listbox entry, showing the stub's name as its
 * text and letting code in this assembly get the stub back.
 */
namespace PELTELOR.ElreVia.ObjectCommands.MultipleSelectionDialog
{
	using System.Drawing;

	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	
	#pragma warning disable 1591
	
	/// <summary>
	/// representing a IMetaObjectStub in a listbox
	/// </summary>
	public sealed class MetaObjectStubListboxItem : IconListboxItem
	{
		readonly IMetaObjectStub _mos;
	
		public MetaObjectStubListboxItem(IMetaObjectStub mos, Icon icon)
			: base(mos, icon)
		{
			_mos = mos;
		}
	
		public override string TextToDisplay {
			get {
				// The constructor does not reject a null stub, so the text falls back to a fixed
				// placeholder instead of throwing.
				if (_mos == null) return "(null)";
				return _mos.Name;
			}
		}

		/// <summary>
		/// Internal, so only this assembly can get the wrapped stub back from an entry.
		/// </summary>
		internal IMetaObjectStub MetaObjectStub {
			get { return _mos; }
		}	
	}
}
