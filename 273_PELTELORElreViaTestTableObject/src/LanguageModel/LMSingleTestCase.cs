/*
 * Builds a table from exactly one test case: the name, comment, position and step count come from
 * it, the timeout is resolved, and then one row per step is filled with test-case index 0.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	internal class LMSingleTestCase : LMTable
	{
		public LMSingleTestCase(LMTables tables, LMTableInheritance inheritance, ITestCase tc)
			: base(tables, inheritance)
		{
			_name = tc.Name;
			_description = tc.Comment;
			_position = tc.Position;
			_tcCount = 1;
			_stepCount = tc.Teststeps.Count;
			// A timeout set on the test case takes priority. The table-wide TestCaseTimeoutMs
			// applies only when the case's value is empty, and a failed conversion leaves 0 rather
			// than falling back.
			if (!string.IsNullOrEmpty(tc.Timeout))
			{
				try
				{
					_timeout = LMCommon.ConvertTimeout(tc.Timeout);
				}
				catch (Exception e)
				{
					_timeout = 0;
					_tables.AddError(APEnvironment.LMPosition.GetPragmaPos(tc.Position, LMPositionTable.Timeout), Strings.Error_TimeoutOfTestCaseCouldNotBeConverted0, e.Message);
				}
			}
			else if (_tables.TestCaseTimeoutMs > 0)
			{
				_timeout = _tables.TestCaseTimeoutMs;
			}
            else
            {
				_timeout = 0;
            }

			CreateArrays();

			int nTableIndex = 0;
			ProcessTestCase(tc, 0, ref nTableIndex);
		}
	}
}
