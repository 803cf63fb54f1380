/*
 * Base class that gives objects a parent link and derives their root table and their writeability
 * from that link.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	public abstract class TestTableAbstractBaseClass : GenericObject2, IHasParent
	{
		#region Constructors and destructors

		/// <summary>
		///  Creates an new instance of a given Type.
		/// </summary>
		protected TestTableAbstractBaseClass()
		{
		}
		#endregion

		/// <summary>
		/// Check if Object is writable. Internal usage only.
		/// </summary>
		internal virtual void CheckWriteable()
		{
			// Throws InvalidOperationException when the root is read-only.
			if (!IsWriteable)
			{
				throw new System.InvalidOperationException(Strings.ObjectInstanceIsReadonlyUseGetObjectToModifyToCreateACopyWriteableCopy);
			}
		}

		internal virtual bool IsWriteable
		{
			get
			{
				// An object whose parent chain reaches no root counts as writeable. This is why
				// freshly constructed elements can be filled in before being attached.
				TestTableObject root = Root;
				return root == null || root.IsWriteable;
			}
		}

		internal virtual TestTableElement _parent
		{
			get;
			private set;
		}

		internal virtual TestTableObject Root
		{
			get
			{
				// Climbs one parent at a time; with no parent, the result here is null.
				if (_parent != null)
				{
					return _parent.Root;
				}
				return null;
			}
		}

		internal virtual void SetParent(TestTableElement parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Forwards to the virtual SetParent, so overrides such as TestTableElement's also apply to
		/// calls made through IHasParent.
		/// </summary>
		void IHasParent.SetParent(TestTableElement parent)
		{
			SetParent(parent);
		}
	}
}
