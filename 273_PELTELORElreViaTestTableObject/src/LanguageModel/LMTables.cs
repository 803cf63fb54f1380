/*
 * Builds the language model for one test table object. The constructor reads the table-level
 * timeouts, then walks the tree of test cases and groups, turning each Single test case and each
 * run of consecutive Parallel test cases into an LMTable entry. Errors found along the way are
 * collected with their positions. ProvideLanguageModel later wraps all generated declarations,
 * with the collected errors first, into one global variable list named after the table. The
 * name-creating methods and GetNextPositionOffset hand out unique names and offsets shared by the
 * table parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	internal class LMTables
	{
		#region Inner Classes

		private class LMErrorMessage
		{
			public readonly long Position;
			public readonly string Message;

			public LMErrorMessage(long lPosition, String stMessage)
			{
				this.Position = lPosition;
				this.Message = stMessage;
			}

			public IStatement ToErrorPragma(ILanguageModelBuilder3 builder)
			{
				return LMCommon.CreateErrorPragma(builder, Position, Message);
			}
		}

		private class LMErrorMessages : List<LMErrorMessage>
		{
		}

		#endregion
		#region Fields
		
		private string _tableBaseName;
		private string _dataTypeBaseName;

		private long _position;

		// create errors before everything else to ensure they are in the first line
		private LMErrorMessages _errors;

		private HashSet<string> _variableNamesForGvl;
		private HashSet<string> _dataTypeNames;
		private HashSet<string> _tableNames;
		private List<LMTable> _lmTables;

		/// <summary>
		/// For each source position, the last offset handed out by GetNextPositionOffset.
		/// </summary>
		private Dictionary<long, short> _posOffsets = new Dictionary<long, short>();
		public readonly TestTableObject TableObject;
		public readonly Guid ObjectGuid;
		public readonly FailureMode? FailureMode;
		public readonly int TestTableTimeoutMs;
		public readonly int TestCaseTimeoutMs;

		#endregion
		#region Constructors

		public LMTables(TestTableObject tableObject)
		{
			TableObject = tableObject;
			ObjectGuid = tableObject.MetaObject.ObjectGuid;

			FailureMode = tableObject.FailureMode;

			_tableBaseName = TableObject.MetaObject.Name;
			_dataTypeBaseName = _tableBaseName + "_DUT";

			_position = TableObject.Position;

			// create errors before everything else to ensure they are in the first line
			_errors = new LMErrorMessages();

			if (!string.IsNullOrEmpty(TableObject.Timeout))
			{
				try
				{
					TestTableTimeoutMs = LMCommon.ConvertTimeout(TableObject.Timeout);
				}
				catch (Exception ex)
				{
					TestTableTimeoutMs = 0;
					AddError(APEnvironment.LMPosition.GetPragmaPos(_position, LMPositionTable.Pragma_TestTableTimeout), Strings.Error_TimeoutOfTestTableCouldNotBeConverted0, ex.Message);
				}
			}
			else
				TestTableTimeoutMs = 0;

			if (!string.IsNullOrEmpty(TableObject.TestCaseTimeout))
			{
				try
				{
					TestCaseTimeoutMs = LMCommon.ConvertTimeout(TableObject.TestCaseTimeout);
				}
				catch (Exception ex)
				{
					TestCaseTimeoutMs = 0;
					AddError(APEnvironment.LMPosition.GetPragmaPos(_position, LMPositionTable.Pragma_DefaultTestCaseTimeout), Strings.Error_DefaultTimeoutForTestCaseCouldNotBeConverted0, ex.Message);
				}
			}
			else
				TestCaseTimeoutMs = 0;

			_lmTables = new List<LMTable>();

			_variableNamesForGvl = new HashSet<string>();
			_dataTypeNames = new HashSet<string>();
			_tableNames = new HashSet<string>();
			
			// Runs last because building the tables fills _lmTables and uses the name sets created
			// above.
			Process(TableObject);
		}
		#endregion
		#region Methods

		/// <summary>
		/// Returns a unique normalized name, using the table name when none is given. A second
		/// request for the same base name gets "_1" appended, a third "_2", and so on.
		/// </summary>
		public string CreateVariableNameForGvl(string stName)
		{
			string stBaseName;
			if (string.IsNullOrEmpty(stName))
				stBaseName = LMCommon.GetNormalizedName(_tableBaseName);
			else
				stBaseName = LMCommon.GetNormalizedName(stName);
			
			int count = 1;
			string stName2 = stBaseName;
			while (_variableNamesForGvl.Contains(stName2))
			{
				stName2 = stBaseName + "_" + count;
				count++;
			}
			_variableNamesForGvl.Add(stName2);

			return stName2;
		}

		public string CreateDataTypeName()
		{
			int count = 1;
			string stDataTypeName = _dataTypeBaseName;
			while (_dataTypeNames.Contains(stDataTypeName))
			{
				stDataTypeName = _dataTypeBaseName + "_" + count;
				count++;
			}
			_dataTypeNames.Add(stDataTypeName);
			
			return stDataTypeName;
		}

		/// <summary>
		/// Table names combine the table and test case name as "Table - Case"; clashes get a space
		/// and a counter, so a second "T - A" becomes "T - A 1".
		/// </summary>
		public string CreateTableName(string stTestCaseName)
		{
			string stBaseName;
			if (string.IsNullOrEmpty(stTestCaseName))
				stBaseName = _tableBaseName;
			else
				stBaseName = string.Format("{0} - {1}", _tableBaseName, stTestCaseName);
			
			int count = 1;
			string stName2 = stBaseName;
			while (_tableNames.Contains(stName2))
			{
				stName2 = stBaseName + " " + count;
				count++;
			}

			_tableNames.Add(stName2);

			return stName2;
		}

		internal void ProvideLanguageModel(ILanguageModelBuilder3 builder, ILanguageModel model)
		{
			ISequenceStatement seqStruct = builder.CreateSequenceStatement(null);

			seqStruct.AddStatement(builder.CreateMessageGuidPragmaStatement(ObjectGuid));

			foreach (LMErrorMessage msg in _errors)
			{
				seqStruct.AddStatement(msg.ToErrorPragma(builder));
			}

			foreach (LMTable lmTable in _lmTables)
			{
				lmTable.ProvideLanguageModel(builder, model, seqStruct);
			}

			string globalVariableListName = _tableBaseName + "_GVL";
			// The list's GUID is derived by name (UUID version 5) from the plug-in GUID, the
			// object GUID and the list name, so the same inputs yield the same GUID each time.
			Guid variableListObjectGuid = GuidHelper.CreateNameBasedGuid(LMCommon.PlugInGuid, ObjectGuid, globalVariableListName, GuidHelper.UUIDVersion.UUIDVersion5);
			ILMGlobVarlist gvl = builder.CreateGlobVarlist(globalVariableListName, variableListObjectGuid);

			ISequenceStatement declStatements = builder.CreateSequenceStatement(null);

			IExprementPosition pos = builder.CreateExprementPosition(TableObject.Position);
			// All collected statements become one global, static declaration block positioned at
			// the table object.
			IVariableDeclarationListStatement varDecl = builder.CreateVariableDeclarationListStatement(pos, VarFlag.Global | VarFlag.AttributeStatic, seqStruct);
			declStatements.AddStatement(varDecl);

			gvl.ObjectGuid = TableObject.MetaObject.ObjectGuid;
			gvl.Interface = declStatements;
			model.AddGlobalVariableList(gvl);
		}

		private void Process(ITestTableObject table)
		{
			LMTableInheritance rootInheritance = new LMTableInheritance(this, table);
			ProcessContainer(table, rootInheritance);
		}
		
		private void Process(ITestCaseGroup group, LMTableInheritance inheritance)
		{
			LMTableInheritance actualInheritance = new LMTableInheritance(this, inheritance, group);
			ProcessContainer(group, actualInheritance);
		}
		
		/// <summary>
		/// A run of Parallel test cases is collected until a Single test case or the end of the
		/// container closes it; a nested group is processed recursively without closing the run.
		/// Every case in a run must have equal inherited properties, otherwise an
		/// InvalidOperationException stops processing.
		/// </summary>
		private void ProcessContainer(ITestCaseOrGroupContainer container, LMTableInheritance inheritance)
		{
			List<ITestCase> potentialParallelTestCases = new List<ITestCase>(container.Count);
			LMTableInheritance parallelInheritance = null;
			foreach (ITestCaseOrGroup actual in container)
			{
				ITestCase testCase  = actual as ITestCase;
				ITestCaseGroup group = actual as ITestCaseGroup;
				
				// only consecutive parallel testcases are handled in one step list
				if (testCase != null)
				{
					LMTableInheritance actualInheritance = new LMTableInheritance(this, inheritance, testCase);
					if (testCase.TestCaseType == TestCaseType.Single)
					{
						if (potentialParallelTestCases.Count > 0)
						{
							_lmTables.Add(new LMMultipleTestCases(this, parallelInheritance, potentialParallelTestCases));
							potentialParallelTestCases.Clear();
							parallelInheritance = null;
						}

						_lmTables.Add(new LMSingleTestCase(this, actualInheritance, testCase));
					}
					else if (testCase.TestCaseType == TestCaseType.Parallel)
					{
						if (parallelInheritance == null)
							parallelInheritance = actualInheritance;
						else if (!parallelInheritance.Equals(actualInheritance))
							throw new InvalidOperationException(Strings.TheInheritedPropertiesForConsecutiveTestCasesCanTBeDifferent);

						potentialParallelTestCases.Add(testCase);
					}
				}
				else if (group != null)
				{
					// The group gets the container's inheritance as its parent, not a test case's.
					Process(group, inheritance);
				}
			}
			if (potentialParallelTestCases.Count > 0)
			{
				_lmTables.Add(new LMMultipleTestCases(this, parallelInheritance, potentialParallelTestCases));
			}
		}

		/// <summary>
		/// Returns 0 on the first request for a position and one more on each later request; three
		/// calls with the same position give 0, 1 and 2.
		/// </summary>
		public short GetNextPositionOffset(long lPosition)
		{
			short nOffset;
			if (!_posOffsets.TryGetValue(lPosition, out nOffset))
				nOffset = 0;
			else
				nOffset++;
			
			_posOffsets[lPosition] = nOffset;
			return nOffset;
		}

		public void AddError(long lPosition, string stFormat, params object[] args)
		{
			string stMessage = string.Format(stFormat, args);
			AddError(lPosition, stMessage);
		}

		public void AddError(long lPosition, string stMessage)
		{
			_errors.Add(new LMErrorMessage(lPosition, stMessage));
		}
		#endregion
	}
}
