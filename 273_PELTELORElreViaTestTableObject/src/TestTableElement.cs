/*
 * Base for elements held in a test table. It adds a position and visitor dispatch through Accept,
 * and it keeps the root table's element registry in step with parent changes.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	public abstract class TestTableElement : TestTableAbstractBaseClass, ITestTableElement, ITestTableElementAcceptor, System.ICloneable
	{
		#region Constructors and destructors

		/// <summary>
		///  Creates an new instance of a given Type.
		/// </summary>
		protected TestTableElement()
		{
		}
		#endregion

		private long _position;

		[DefaultSerialization("Position")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageDefaultValue(0L)]
		public long Position
		{
			get { return _position; }
			internal set { _position = value; }
		}

		public abstract void Accept(ITestTableElementVisitor visitor);

		internal override void SetParent(TestTableElement parent)
		{
			// When attaching, the parent is set first so that Root resolves through it; the
			// element then registers with that root if one exists.
			if (parent != null)
			{
				base.SetParent(parent);
				TestTableObject root = Root;
				if (root != null)
				{
					root.AddElement(this);
				}
			}
			else
			{
				// When detaching, the element unregisters while the old parent is still set.
				// Clearing the parent first would make Root null and leave the element registered.
				TestTableObject root = Root;
				if (root != null)
				{
					root.RemoveElement(this);
				}
				base.SetParent(parent);
			}
		}

		public ITestTableElement Parent
		{
			get { return _parent; }
		}
	}
}
