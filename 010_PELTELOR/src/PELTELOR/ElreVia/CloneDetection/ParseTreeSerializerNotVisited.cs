/*
 * Supplies an abstract base whose visit overloads cover parse tree node kinds that are left out of
 * serialization. The first six overloads return at once, so those nodes have no effect. The
 * remaining overloads throw NotSupportedException. Because these methods are overloads rather than
 * virtual members, the one that runs is chosen at compile time from the argument's static
 * interface type.
 */
using System;

using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.CloneDetection
{
	///<summary>The ParseTreeSerializerNotVisited class represents a basic representation for a parse tree that all undefined nodes are excluded.</summary>	
	[ExcludeFromCodeCoverage]
	abstract class ParseTreeSerializerNotVisited
	{
		#region _IXRefExpression

		/// <summary>
		/// The empty body skips the cross reference node without looking at its contents.
		/// </summary>
		public void visit(_IXRefExpression xref){}

		#endregion

		#region _INullStatement

		public void visit(_INullStatement errorst){}

		#endregion

		#region _IMultipleIndexInitialization

		public void visit(_IMultipleIndexInitialization mix){}

		#endregion

		#region _IArrayInitialization

		public void visit(_IArrayInitialization arrayinit){}

		#endregion

		#region _IStructureInitialization

		public void visit(_IStructureInitialization structinit){}

		#endregion

		#region _ITypeReference

		/// <summary>
		/// This is the last of the no-op overloads, so type references are ignored like the nodes
		/// above.
		/// </summary>
		public void visit(_ITypeReference typeref){}

		#endregion

		#region _ICompiledPOU

		/// <summary>
		/// From here to the end, every overload throws. Passing any of these node kinds raises
		/// NotSupportedException to the caller rather than being silently ignored.
		/// </summary>
		public void visit(_ICompiledPOU cpou)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region _ICopyScopeExpression

		public void visit(_ICopyScopeExpression copyexp)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region _IQualifiedNameExpression

		public void visit(_IQualifiedNameExpression qne)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region _IVariableDeclarationStatement

		public void visit(_IVariableDeclarationStatement vds)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region _IVariableDeclarationListStatement

		public void visit(_IVariableDeclarationListStatement vdls)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region _IPOUDeclarationStatement

		public void visit(_IPOUDeclarationStatement pds)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region _ITypeDeclarationStatement

		public void visit(_ITypeDeclarationStatement tds)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region _IEnumDeclarationStatement

		public void visit(_IEnumDeclarationStatement eds)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region _IEnumDeclarationListStatement

		public void visit(_IEnumDeclarationListStatement eds)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region _IBreakPointStatement

		public void visit(_IBreakPointStatement bpstate)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
