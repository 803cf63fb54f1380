using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	/// <summary>
	/// Implementation of ITestTableLMPosition for TestTable-Plugin.
	/// </summary>
	[TypeGuid("{D0D8273F-64B3-48E7-AB85-E0617F25DCD1}")]
	public class TestTableLMPosition : ITestTableLMPosition
	{
		private const Int64 Mask = 0xffffffff;
		private const Int64 Pragma = 0x100000000000;
		private const Int64 VarDecl = 0x200000000000;

		public Int64 GetPragmaPos(Int64 nPos, LMPositionTable tableAttrib)
		{
			return (nPos & Mask) | ((Int64)tableAttrib) | Pragma;
		}
		public Int64 GetPragmaPos(Int64 nPos, LMPositionColumns column)
		{
			return (nPos & Mask) | ((Int64)column) | Pragma;
		}
		public Int64 GetVarDeclPos(Int64 nPos, LMPositionColumns column)
		{
			return (nPos & Mask) | ((Int64)column) | VarDecl;
		}

		public Int64 GetInitPos(Int64 nPos, LMPositionColumns column)
		{
			return (nPos & Mask) | ((Int64)column);
		}
		public Int64 GetInitCheckExprPos(Int64 nPos, Int64 nColumnIndex)
		{
			// Addition binds tighter than OR. With nPos 5 and column index 2, the result is 5 |
			// (0x80000000000 + 0x200000000), which is 0x80200000005.
			return (nPos & Mask) | 0x80000000000 + (nColumnIndex << 32);
		}

		public Int64 GetElementPos(Int64 nPos)
		{
			return (nPos & Mask);
		}

		public bool IsPragmaPos(Int64 nPos)
		{
			return ((nPos & Pragma) == Pragma);
		}
		public bool IsVarDeclPos(Int64 nPos)
		{
			return ((nPos & VarDecl) == VarDecl);
		}

		public bool IsTableAttribute(Int64 nPos, LMPositionTable tableAttrib)
		{
			return ((nPos & ((Int64)tableAttrib)) == ((Int64)tableAttrib));
		}
		public bool IsColumn(Int64 nPos, LMPositionColumns column)
		{
			return ((nPos & ((Int64)column)) == ((Int64)column));
		}

	}
}
