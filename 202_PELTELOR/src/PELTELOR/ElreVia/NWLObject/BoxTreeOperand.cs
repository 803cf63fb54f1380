/*
 * Wraps one Operand as a leaf of a box tree. The node reports itself as an operand, takes its
 * flags straight from the wrapped operand, and always dispatches to VisitOperand.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Класс, представляющий собой операнд
	/// </summary>
	[TypeGuid("{9DE7F100-1B87-424c-A62E-45B0CFC85ED2}")]
	[StorageVersion("3.3.0.0")]
	[DebuggerDisplay("BoxTreeOperand. Expression = {_operand.OperandExpr}, Id = {_id}")]
	public class BoxTreeOperand : AbstractNWLItem, IBoxTreeOperand
	{
		[DefaultSerialization("Operand")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Operand _operand = new Operand();

		public BoxTreeOperand()
		{
		}

		public BoxTreeOperand(Operand operand)
		{
			_operand = operand;
		}

		#region IBoxTreeOperand Members

		public IOperand Operand
		{
			get
			{
				return _operand;
			}
		}

		#endregion
		#region IBoxTree Members

		/// <summary>
		/// Flags come from the operand itself, so a negation set on the operand is what visitors
		/// see for this node.
		/// </summary>
		public IFlags Flags
		{
			get
			{
				return _operand.Flags;
			}
		}

		public bool IsOperand()
		{
			return true;
		}

		public void Visit(IBoxTreeVisitor ibtv)
		{
			ibtv.VisitOperand(this);
		}

		/// <summary>
		/// Both the node id and the wrapped operand's id are reset to -1.
		/// </summary>
		public void ClearID()
		{
			this.Id = -1;
			this.Operand.Id = -1;
		}
		#endregion

		/// <summary>
		/// A leaf has no inputs, so both arguments are ignored.
		/// </summary>
		public void SetInputTree( int iIndex, IBoxTree ibtTree) {} 
		
	}
}
