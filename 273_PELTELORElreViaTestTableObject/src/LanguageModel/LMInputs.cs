/*
 * Groups the per-variable LMInput objects of one step list. Each is created on the first
 * assignment that names its variable, and every later assignment is forwarded to it;
 * ProvideLanguageModel lets each one emit its columns in the dictionary's enumeration order.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	internal class LMInputs
	{
		#region Fields

		private LMTables _tables;

		private int _count;
		private Dictionary<string, LMInput> _var2Input;

		#endregion
		#region Constructors

		public LMInputs(LMTables tables, int count)
		{
			_tables = tables;
			_count = count;

			_var2Input = new Dictionary<string, LMInput>();
		}
		#endregion

		#region Methods
		
		public void SetValue(int nStep, IAssignment assignment)
		{
			LMInput input;
			
			if (!_var2Input.TryGetValue(assignment.Variable, out input))
			{
				string stType;
				long lVarTypePos;

				// The type and its source position are looked up only when the variable first
				// appears; later assignments reuse this input.
				_tables.TableObject.VariableTypeMapping.GetTypeAndPosition(assignment.Variable, out stType, out lVarTypePos);

				input = new LMInput(_tables, assignment.Variable, stType, lVarTypePos, _count);
				_var2Input.Add(assignment.Variable, input);
			}
			input.SetValue(nStep, assignment);
		}


		internal void ProvideLanguageModel(ILanguageModelBuilder3 builder, ISequenceStatement seqStruct, List<string[]> inits, List<IStatement> initErrors)
		{
			foreach (LMInput input in _var2Input.Values)
			{
				input.ProvideLanguageModel(builder, seqStruct, inits, initErrors);
			}
		}

		#endregion
	}
}
