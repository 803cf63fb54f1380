/*
 * Serializes a test table to XML through the supplied writer. Write emits the root element, then a
 * test information block, then each top-level case or group in enumeration order, and finally the
 * variable type mappings. Groups recurse into their children, so the XML nesting mirrors the
 * table. All attributes come from static attribute dictionaries whose getters return strings.
 * Durations and checks reach the correct overload through dynamic dispatch on their runtime
 * interface.
 */
using System;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.TestTableObject
{
	/// <summary>
	/// This class writes a <see cref="ITestTableObject"/> to a XML file.
	/// </summary>
	internal class TestTableXmlPrinter : TestTableXmlConstants
	{
		private readonly XmlWriter _writer;		
		private readonly ITestTableObject _source;

		internal TestTableXmlPrinter(XmlWriter writer, ITestTableObject source)
		{
			_writer = writer;						
			_source = source;
		}

		/// <summary>
		/// Compact mode only turns indentation off. Auto conformance lets the writer infer whether
		/// it is producing a whole document or a fragment.
		/// </summary>
		internal static XmlWriterSettings GetDefaultWriterSettings(bool bCompact)
		{
			return new XmlWriterSettings
				{
					ConformanceLevel = ConformanceLevel.Auto,
					Encoding = Encoding.UTF8,
					Indent = !bCompact,
					CheckCharacters = true,
				};
		}

		internal void Write()
		{
			_writer.WriteStartDocument();
			_writer.WriteStartElement(TAG_TABLETESTSPEC);

			WriteTestInformation();          

			// A child implementing neither interface is skipped. One implementing both is written
			// once as a group and once as a case.
			foreach (ITestCaseOrGroup tco in _source)
			{
				ITestCaseGroup tcg = tco as ITestCaseGroup;
				ITestCase tc = tco as ITestCase;
				if (tcg != null) WriteTestCaseGroup(tcg);
				if (tc != null) WriteTestCase(tc);
			}
			// The mappings are always the last child of the root, after all test content.
			WriteVarTypeMapping();

			_writer.WriteEndElement();
		}

		private void WriteTestCase(ITestCase testCase)
		{			
			_writer.WriteStartElement(TAG_TESTCASE);
			WriteAttributes(testCase, s_TestCaseAttributes);
			if (!string.IsNullOrWhiteSpace(testCase.Comment))
			{
				WriteComment(testCase.Comment);
			}
			// Initialization, forces and invariants are emitted in this fixed order. Each helper
			// writes nothing for an empty list.
			WriteAssignments(TAG_INITIALIZATION, testCase.Initialization);
			WriteAssignments(TAG_FORCES, testCase.Forces);
			WriteChecks(TAG_INVARIANTS, testCase.Invariants);

			// The steps wrapper element is omitted entirely when there are no steps.
			if (testCase.Teststeps.Count > 0)
			{
				_writer.WriteStartElement(TAG_TESTSTEPS);
				foreach (ITestStep step in testCase.Teststeps)
				{
					WriteTestStep(step);
				}
				_writer.WriteEndElement();
			}
			_writer.WriteEndElement();
		}

		private void WriteTestStep(ITestStep step)
		{
			_writer.WriteStartElement(TAG_TESTSTEP);

			WriteAttributes(step, s_TestStepAttributes);
			if (!string.IsNullOrWhiteSpace(step.Comment))
			{
				WriteComment(step.Comment);
			}
			
			// Runtime binding picks the WriteDuration overload that matches the duration's actual
			// interface: repeat count, time span or condition.
			dynamic duration = step.Duration;
			if (duration != null)
			{
				WriteDuration(duration);
			}

			WriteAssignments(TAG_INPUTS, step.Inputs);

			// The call marker is an empty element. Its presence alone records the call, placed
			// between inputs and conditions.
			if (step.CallTestee)
			{
				_writer.WriteStartElement(TAG_CALL);
				_writer.WriteEndElement();
			}

			WriteChecks(TAG_CONDITIONS, step.Conditions);
			_writer.WriteEndElement();
		}

		private void WriteDuration(IRepeatCountTestStepDuration duration)
		{
			_writer.WriteStartElement(TAG_DURATIONREPEATCOUNT);
			WriteAttributes(duration, s_RepeatCountDurationAttributes);
			_writer.WriteEndElement();
		}

		private void WriteDuration(ITimeSpanTestStepDuration duration)
		{
			_writer.WriteStartElement(TAG_DURATIONTIMESPAN);
			WriteAttributes(duration, s_TimeSpanDurationAttributes);
			_writer.WriteEndElement();
		}

		private void WriteDuration(IConditionTestStepDuration duration)
		{
			_writer.WriteStartElement(TAG_DURATIONCONDITIONS);
			WriteAttributes(duration, s_ConditionDurationAttributes);
			// Condition checks are nested directly inside the duration element, without a wrapper
			// element.
			foreach (dynamic check in duration.Conditions)
			{
				WriteCheck(check);
			}
			_writer.WriteEndElement();
		}
		
		private void WriteChecks(string tagname, ICheckList checks)
		{
			if (checks.Count == 0) return;

			_writer.WriteStartElement(tagname);
			// Here dynamic selects the WriteCheck overload from the check's runtime kind, which
			// determines the tag name and the attribute dictionary.
			foreach (dynamic check in checks)
			{
				WriteCheck(check);
			}			
			_writer.WriteEndElement();
		}

		private void WriteCheck(ICheckValue check)
		{
			WriteCheck(TAG_CHECKVALUE, check, s_checkValueAttributes);
		}

		private void WriteCheck(ICheckRange check)
		{
			WriteCheck(TAG_CHECKRANGE, check, s_checkRangeAttributes);
		}

		private void WriteCheck(ICheckRamp check)
		{
			WriteCheck(TAG_CHECKRAMP, check, s_checkRampAttributes);
		}

		private void WriteCheck(ICheckLinear check)
		{
			WriteCheck(TAG_CHECKLINEAR, check, s_checkLinearAttributes);
		}

		private void WriteCheck(ICheckEdge check)
		{
			WriteCheck(TAG_CHECKEDGE, check, s_checkEdgeAttributes);
		}

		private void WriteCheck(ICheckExpression check)
		{
			WriteCheck(TAG_CHECKEXPRESSION, check, s_checkExpressionAttributes);
		}

		/// <summary>
		/// Shared body for every check kind: an empty element that carries only attributes.
		/// </summary>
		private void WriteCheck<T>(string tagname, T instance, AttributeDictionary<T> attributes)
		{
			_writer.WriteStartElement(tagname);
			WriteAttributes(instance, attributes);
			_writer.WriteEndElement();
		}

		private void WriteAssignments(string tagname, IAssignmentList assignments)
		{
			if (assignments.Count == 0) return;

			_writer.WriteStartElement(tagname);
			foreach (IAssignment assignment in assignments)
			{				
				_writer.WriteStartElement(TAG_SET);
				WriteAttributes(assignment, s_AssignmentAttributes);
				_writer.WriteEndElement();
			}

			_writer.WriteEndElement();
		}
		
		private void WriteTestCaseGroup(ITestCaseGroup group)
		{
			_writer.WriteStartElement(TAG_TESTCASEGROUP);
			WriteAttributes(group, s_TestCaseGroupAttributes);
			if (!string.IsNullOrWhiteSpace(group.Comment))
			{
				WriteComment(group.Comment);
			}		
			WriteAssignments(TAG_INITIALIZATION, group.Initialization);
			WriteAssignments(TAG_FORCES, group.Forces);
			WriteChecks(TAG_INVARIANTS, group.Invariants);

			// Nested groups recurse here, and children keep their enumeration order.
			foreach (ITestCaseOrGroup tco in group)
			{
				ITestCaseGroup tcg = tco as ITestCaseGroup;
				ITestCase tc = tco as ITestCase;
				if (tcg != null) WriteTestCaseGroup(tcg);
				if (tc != null) WriteTestCase(tc);
			}

			_writer.WriteEndElement();
		}

		private void WriteTestInformation()
		{
			_writer.WriteStartElement(TAG_TESTINFORMATION);
			// The table itself uses the same assignment and check helpers as cases and groups.
			WriteAttributes(_source, s_TestInfoAttributes);
			WriteAssignments(TAG_INITIALIZATION, _source.Initialization);
			WriteAssignments(TAG_FORCES, _source.Forces);
			WriteChecks(TAG_INVARIANTS, _source.Invariants);
			_writer.WriteEndElement();
		}

		private void WriteVarTypeMapping()
		{
			_writer.WriteStartElement(TAG_VARIABLETYPES);
			foreach (var vartype in _source.VariableTypeMapping)
			{
				_writer.WriteStartElement(TAG_MAP);
				WriteAttributes(vartype, s_varTypeMappingAttributes);
				_writer.WriteEndElement();
			}
			_writer.WriteEndElement();
		}

		private void WriteAttributes<TParent>(TParent parent, AttributeDictionary<TParent> attributes)
		{
            foreach (string key in attributes.OrderedKeys)
            {
                // The description attribute is suppressed for cases, groups and steps, which write
                // their Comment as a child element instead. Other objects still emit it.
                if (key == ATT_DESCRIPTION && (parent is ITestCaseOrGroup || parent is ITestStep))
                    continue;

                string value = attributes.GetGetter(key)(parent);
                // A null or empty getter result produces no attribute at all.
                if (!string.IsNullOrEmpty(value))
                    _writer.WriteAttributeString(key, value);
                    
            }
		}

		/// <summary>
		/// Writes either a comment or a CDATA section if <paramref name="comment"/> contains leading or trailing whitespace.
		/// </summary>
		/// <param name="comment">comment</param>
		private void WriteComment(string comment)
		{
			// For example, " x " has length 3 but trims to 1, so it takes the CDATA branch, while
			// "x" is written as plain element text.
			if (comment.Trim().Length < comment.Length)
			{
				_writer.WriteStartElement("comment");
				_writer.WriteCData(comment);
				_writer.WriteEndElement();
			}
			else
			{
				_writer.WriteElementString("comment", comment);
			}
		}
	} // TestTableXmlPrinter
}
