/*
 * Represents a test case group node. It adds a writable timeout string and a dotted full name
 * built from the chain of enclosing groups. Visitors are sent to the group-specific Visit
 * overload.
 */
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
	/// <summary>
	/// This class represents a group of <see cref="ITestCaseGroup">TestCaseGroup</see> in the <see cref="ITestTableObject"/>.
	/// 
	/// GUID: "{3a5e1d35-f4e3-42fa-a02e-8749e8e5fd62}"
	/// </summary>
	[TypeGuid("{3a5e1d35-f4e3-42fa-a02e-8749e8e5fd62}")]
	[StorageVersion("0.0.9.1")]
	public class TestCaseGroup : TestCaseOrGroupContainer, ITestCaseGroup
	{
		#region new members
		[DefaultSerialization("Timeout")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.SetValue)]
		internal string _timeout;
		public string Timeout
		{
			get { return _timeout; }
			set
			{
				// The write guard runs before the assignment, so if it throws, the previous
				// timeout stays unchanged.
				CheckWriteable();
				_timeout = value;
			}
		}

		public string FullName
		{
			get
			{
				if (Parent != null && Parent is ITestCaseGroup)
				{
					// This recurses upward through the parents. A group B inside group A yields
					// "A.B". A parent that is not a group ends the chain with just this name.
					return ((ITestCaseGroup)Parent).FullName + "." + Name;
				}
				return Name;
			}
		}
		#endregion // new members

		public override void Accept(ITestTableElementVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

}
