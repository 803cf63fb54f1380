/*
 * Defines a persisted IL statement item with operator, prefix, operand and postfix as plain
 * get/set properties; on duplication the operand object is copied, while the three strings are
 * shared by reference.
 */
namespace PELTELOR.ElreVia.NWLObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// MetaObject for an IL statement.
	/// </summary>
	[TypeGuid("{6A53A656-0ED2-439d-9798-F11DA86E9F5E}")]
	[StorageVersion("3.3.0.0")]
	class ILStatement : AbstractNWLItem, IILStatement
	{
		/// <summary>
		/// Operator string.
		/// </summary>
		[DefaultSerialization("Operator")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.3.0.0")]
		private string _stOperator;


		public string Operator
		{
			get { return _stOperator; }
			set { _stOperator = value; }
		}


		/// <summary>
		/// Prefix text such as '(', ')', ':=' or '=&gt;', which the snippet generator reads to open
		/// or close brackets or to mark call parameters.
		/// </summary>
		[DefaultSerialization("Prefix")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.3.0.0")]
		private string _stPreFix;

		public string PreFix
		{
			get { return _stPreFix; }
			set { _stPreFix = value; }
		}


		/// <summary>
		/// Operand
		/// </summary>
		[DefaultSerialization("Operand")]
		[DefaultDuplication(DuplicationMethod.Duplicate)]
		[StorageVersion("3.3.0.0")]
		private IOperand _operand;

		public IOperand Operand
		{
			get { return _operand; }
			set { _operand = value; }
		}


		/// <summary>
		/// Postfix text; ')' closes a call left open by CAL.
		/// </summary>
		[DefaultSerialization("Postfix")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.3.0.0")]
		private string _stPostFix;


		public string PostFix
		{
			get { return _stPostFix; }
			set { _stPostFix = value; }
		}
	}
}
