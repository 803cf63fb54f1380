/*
 * Reaches INWLLanguageModelBuilder3 features from a plain INWLLanguageModelBuilder.
 * IsNWLLanguageModelBuilder3 tests for the interface. The create methods cast directly and forward
 * their arguments unchanged, so a builder lacking the interface throws InvalidCastException;
 * callers check first.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	internal static class AdVanguardNWLLanguageModelBuilder
	{
		public static bool IsNWLLanguageModelBuilder3(INWLLanguageModelBuilder lmbuilder)
		{
			return lmbuilder as INWLLanguageModelBuilder3 != null;
		}

		public static ICallExpression2 CreateNonFormalCallExpression(INWLLanguageModelBuilder lmbuilder, IExpression target, bool negate, string callee, IList<IExpression> inputAssignments, IList<IAssignmentExpression> outputAssignments)
		{
			return ((INWLLanguageModelBuilder3)lmbuilder).CreateNonFormalCallExpression(target, negate, callee, inputAssignments, outputAssignments);
		}

		public static ISequenceStatement CreateStaticImplicitVariableDeclarationSnippet(INWLLanguageModelBuilder lmbuilder, IEnumerable<IImplicitVariable> variables)
		{
			return ((INWLLanguageModelBuilder3)lmbuilder).CreateStaticImplicitVariableDeclarationSnippet(variables);
		}
	}
	// namespace PELTELOR.ElreVia.NWLObject
}
