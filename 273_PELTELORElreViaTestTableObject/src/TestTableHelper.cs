/*
 * Entry point for building test tables and their parts and for moving them to and from XML.
 * WriteXml and ReadXml each wrap the given table in a fresh printer or parser and run it once; the
 * settings methods pass straight through to those classes. The Create methods build new,
 * unparented objects with object initializers. Because a TestCase or TestStep created this way has
 * no root, its CheckWriteable-guarded setters succeed.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;

	[TypeGuid("{0aee85e7-b061-4926-95ea-d9c08071cf8c}")]
	public class TestTableHelper : ITestTableHelper
	{
		/// <summary>
		/// Shared instance; the class holds no per-call state of its own.
		/// </summary>
		internal static readonly TestTableHelper INSTANCE = new TestTableHelper();

		public void WriteXml(ITestTableObject table, XmlWriter writer)
		{
			TestTableXmlPrinter visitor = new TestTableXmlPrinter(writer, table);
			visitor.Write();
		}

		public void ReadXml(ITestTableObject table, XmlReader reader, bool bMerge = false)
		{
			// bMerge is forwarded unchanged; the parser decides what merging means.
			TestTableXmlParser visitor = new TestTableXmlParser(reader, table, bMerge);
			visitor.Read();
		}

		public System.Xml.XmlReaderSettings GetDefaultReaderSettings()
		{
			return TestTableXmlParser.GetDefaultReaderSettings();
		}

		public System.Xml.XmlWriterSettings GetDefaultWriterSettings(bool bCompact = false)
		{
			return TestTableXmlPrinter.GetDefaultWriterSettings(bCompact);
		}

		public ITestTableObject CreateTestTable(	string name,
													string testee,
													string description,
													string timeout,
													params string[] categories)
		{
			var table = new TestTableObject
			{
				Name = name,
				Testee = testee,
				Comment = description,
				Timeout = timeout,
			};
			// categories is an empty array when none are passed, and null only when a caller
			// passes null explicitly. Entries are appended in order, and duplicates are kept.
			if (categories != null)
			{
				table.CategoriesInternal.AddRange(categories);
			}
			return table;
		}

		public ITestCaseGroup CreateTestCaseGroup(	string name,
													string description,
													params string[] categories)
		{
			var group = new TestCaseGroup()
			{
				Name = name,
				Comment = description,
			};
			if (categories != null)
			{
				// Same null handling and append behaviour as for tables.
				group.CategoriesInternal.AddRange(categories);
			}
			return group;
		}

		public ITestCase CreateTestCase(	string name,
											TestCaseType type,
											string description,
											string timeout,
											params string[] categories)
		{
			var testCase = new TestCase()
			{
				Name = name,
				TestCaseType = type,
				Comment = description,
				Timeout = timeout,
			};
			if (categories != null)
			{
				// Same null handling and append behaviour as for tables.
				testCase.CategoriesInternal.AddRange(categories);
			}
			return testCase;
		}

		public ITestStep CreateTestStep(long durationCycleCount = 1, string description = "", bool callTestee = true)
		{
			// The initializer runs in order. Duration first attaches a new repeat-count duration
			// as a child, then Comment and CallTestee are set. Setting CallTestee to false here
			// cannot throw, because the new step has no inputs yet. For example, CreateTestStep()
			// yields Count 1, Comment "" and CallTestee true.
			var step = new TestStep()
			{
				Duration = new RepeatCountTestStepDuration()
				{
					Count = durationCycleCount
				},
				Comment = description,
				CallTestee = callTestee
			};
			return step;
		}

		public ITestStep CreateTestStep(string durationTimeSpan, string description = "", bool callTestee = true)
		{
			// Works like the count overload, but the duration is a time span holding the given
			// string unparsed.
			var step = new TestStep()
			{
				Duration = new TimeSpanTestStepDuration()
				{
					TimeSpan = durationTimeSpan
				},
				Comment = description,
				CallTestee = callTestee
			};
			return step;
		}

		public ITestStep CreateTestStep(ITestStepDuration duration, string description = "", bool callTestee = true)
		{
			// The duration must derive from TestStepDuration because the Duration setter casts to
			// it; null yields a step without a duration.
			var step = new TestStep()
			{
				Duration = duration,
				Comment = description,
				CallTestee = callTestee
			};
			return step;
		}

		public ICheckValue CreateCheckVariable(	string variable,
												CheckValueOperation operation,
												string value,
												string precision = "",
												FailureMode? failuremode = null)
		{
			// Omitted precision becomes an empty string and omitted failure mode becomes null. The
			// other check factories apply the same defaults.
			var check = new CheckValue()
			{
				Variable = variable,
				Operation = operation,
				Value = value,
				Precision = precision,
				FailureMode = failuremode
			};
			return check;
		}

		public ICheckRange CreateCheckRange(	string variable,
												string lower,
												string upper,
												string precision = "",
												FailureMode? failuremode = null)
		{
			var check = new CheckRange()
			{
				Variable = variable,
				Lower = lower,
				Upper = upper,
				Precision = precision,
				FailureMode = failuremode
			};
			return check;
		}

		public ICheckRamp CreateCheckRamp(string variable,
											RampType type,
											string precision = "",
											FailureMode? failuremode = null)
		{
			var check = new CheckRamp()
			{
				Variable = variable,
				RampType = type,
				Precision = precision,
				FailureMode = failuremode
			};
			return check;
		}

		public ICheckLinear CreateCheckLinear(	string variable,
												string stepsize,
												string steptime,
												string precision = "",
												FailureMode? failuremode = null)
		{
			var check = new CheckLinear()
			{
				Variable = variable,
				StepSize = stepsize,
				StepTime = steptime,
				Precision = precision,
				FailureMode = failuremode
			};
			return check;
		}

		public ICheckEdge CreateCheckEdge(	string variable,
											string targetValue,
											string precision = "",
											FailureMode? failuremode = null)
		{
			var check = new CheckEdge()
			{
				Variable = variable,
				TargetValue = targetValue,
				Precision = precision,
				FailureMode = failuremode
			};
			return check;
		}

		public ICheckExpression CreateCheckExpression(	string expression,
														FailureMode? failuremode = null)
		{
			// Expression checks take only an expression and a failure mode, with no variable or
			// precision.
			var check = new CheckExpression()
			{
				Expression = expression,
				FailureMode = failuremode
			};
			return check;
		}

		public IAssignment CreateAssignment(string variable, string value)
		{
			var assignment = new Assignment()
			{
				Variable = variable,
				Value = value
			};
			return assignment;
		}
	}
}
