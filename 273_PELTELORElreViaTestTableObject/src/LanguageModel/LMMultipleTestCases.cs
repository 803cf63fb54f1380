/*
 * Builds one table out of several test cases by appending all their steps as rows. The name,
 * comment and position come from the first test case. The row count is the sum of every case's
 * steps, and the timeout is the largest one any case converts to. Once the arrays exist, each
 * case's steps are written into consecutive rows, tagged with that case's zero-based index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TestTableObject;
using System.Collections;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	internal class LMMultipleTestCases : LMTable
	{
		public LMMultipleTestCases(LMTables tables, LMTableInheritance inheritance, IList<ITestCase> tcs)
			: base(tables, inheritance)
		{
			// First() throws on an empty list, so at least one test case is required.
			ITestCase tc1 = tcs.First();

			_name = tc1.Name;
			_description = tc1.Comment;
			_position = tc1.Position;

			_stepCount = 0;
			_tcCount = tcs.Count;

			int nTC;
			int nTimeout = 0;
			foreach (ITestCase tc in tcs)
			{
				_stepCount += tc.Teststeps.Count;
				if (!string.IsNullOrEmpty(tc.Timeout))
				{
					try
					{
						nTC = LMCommon.ConvertTimeout(tc.Timeout);
					}
					catch (Exception e)
					{
						nTC = 0;
						_tables.AddError(APEnvironment.LMPosition.GetPragmaPos(tc.Position, LMPositionTable.Timeout), Strings.Error_TimeoutOfTestCaseCouldNotBeConverted0, e.Message);
					}
					// The highest converted timeout wins. For example, cases with 200 and 500 give
					// 500, and a failed conversion counts as 0.
					if (nTC > nTimeout)
						nTimeout = nTC;
				}
			}
			if (nTimeout > 0)
			{
				_timeout = nTimeout;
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

			int nTCIndex = 0;

			int nTableIndex = 0;

			foreach (ITestCase tc in tcs)
			{
				// nTableIndex is passed by ref, so each case starts writing where the previous one
				// stopped.
				ProcessTestCase(tc, nTCIndex, ref nTableIndex);
				nTCIndex++;
			}
		}
	}
}
