/*
 * Reads a test-table XML document into an ITestTableObject, and finds a function block from a
 * testee path so that its input and output variables can be listed with IEC type names.
 * TestTableXmlParser.Read drives a recursive descent: optional test information, then test cases,
 * groups and variable-type maps. Each reader consumes its own start and end tags and passes
 * start-tag attributes to ReadAttributes, which calls a setter looked up by attribute name.
 * Unexpected elements and attributes, and setters that throw, become XmlExceptions, with line and
 * position when the reader provides them. TesteeResolver needs a successful FindTestee before
 * GetVariables returns lists, and both parts produce VariableType name/type pairs.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestTableObject.Properties;
using System.Xml.Schema;
using System.Collections;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.TestTableObject
{
	#region class TestTableXmlParser

	/// <summary>
	/// Holds one reader and one destination for a single pass. Every Read* method expects the
	/// reader on its element's start tag and leaves it on the node after that element.
	/// </summary>
	class TestTableXmlParser : TestTableXmlConstants
	{
		#region Members

		readonly XmlReader _reader;
		readonly ITestTableObject _destination;
		/// <summary>
		/// When true, the destination is not cleared, and incoming groups, cases and variable maps
		/// replace same-named entries instead of being appended.
		/// </summary>
		bool _bMerge;
		
		#endregion

		#region Constructors

		/// <summary>
		/// Read advances the reader once before it expects the root element, so the reader must not
		/// already have been moved onto or into the root.
		/// </summary>
		internal TestTableXmlParser(XmlReader reader, ITestTableObject destination, bool bMerge)
		{
			_reader = reader;
			_destination = destination;
			_bMerge = bMerge;
		}

		#endregion

		#region Internals

		#region Static Methods

		/// <summary>
		/// DTDs are skipped, no schema validation runs and no resolver is set, so external entities
		/// are never fetched; invalid XML characters still raise errors.
		/// </summary>
		internal static XmlReaderSettings GetDefaultReaderSettings()
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.ValidationFlags = XmlSchemaValidationFlags.None;
			settings.XmlResolver = null;
			settings.CheckCharacters = true; 
			return settings;
		}

		#endregion

		/// <summary>
		/// In replace mode every part of the destination is reset first, so the result reflects
		/// only the document. In merge mode the test-information lists are appended to, not
		/// replaced.
		/// </summary>
		internal void Read()
		{
			if (!_bMerge) {
				_destination.Clear();
				_destination.Categories.Clear();
				_destination.Comment = string.Empty;
				_destination.Forces.Clear();
				_destination.Initialization.Clear();
				_destination.Invariants.Clear();
				_destination.Testee = string.Empty;
				_destination.Timeout = string.Empty;
				_destination.FailureMode = null;
				_destination.VariableTypeMapping.Clear();
			}

			_reader.Read();
			_reader.ReadStartElement(TAG_TABLETESTSPEC);
			_reader.MoveToContent();

			// Test information is recognised only as the first child of the root; appearing later,
			// it hits the unexpected-element branch.
			if (_reader.Name == TAG_TESTINFORMATION)
				ReadTestInformation();

			// Each reader consumes its whole element, so the loop advances; it stops when the next
			// content node is the root's end tag.
			while (_reader.IsStartElement()) {
				if (_reader.Name == TAG_TESTCASE)
					ReadTestCase(_destination);
				else if (_reader.Name == TAG_TESTCASEGROUP)
					ReadTestCaseGroup(_destination);
				else if (_reader.Name == TAG_VARIABLETYPES)
					ReadVarTypeMapping();
				else
					RaiseUnexpectedElement(_reader.Name, TAG_TESTCASEGROUP, TAG_TESTCASE, TAG_VARIABLETYPES);
			}
			_reader.ReadEndElement();
		}

		#endregion

		#region Privates

		#region Read Methods

		/// <summary>
		/// Attributes must be read before ReadStartElement, because they belong to the start tag
		/// that the call moves past. Sections are accepted only in the order comment,
		/// initialization, forces, invariants; a section out of order reaches the nested loop and
		/// is raised as unexpected.
		/// </summary>
		void ReadTestCaseGroup(ITestCaseOrGroupContainer parent)
		{
			TestCaseGroup testCaseGroup = new TestCaseGroup();
			ReadAttributes(testCaseGroup, s_TestCaseGroupAttributes);
			_reader.ReadStartElement(TAG_TESTCASEGROUP);

			if (_reader.IsStartElement("comment"))
			{
				CheckNoAttributes();
				testCaseGroup.Comment = ReadComment();
			}

			// ReadAssignments also consumes the closing tag opened here.
			if (_reader.IsStartElement(TAG_INITIALIZATION))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_INITIALIZATION);
				ReadAssignments(testCaseGroup.Initialization);
			}

			if (_reader.IsStartElement(TAG_FORCES))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_FORCES);
				ReadAssignments(testCaseGroup.Forces);
			}

			if (_reader.IsStartElement(TAG_INVARIANTS))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_INVARIANTS);
				ReadChecks(testCaseGroup.Invariants);
			}

			// Nested groups recurse with this group as parent, so the tree is rebuilt depth first.
			// A variable-types element ends the loop without raising.
			while (_reader.IsStartElement()) {
				if (_reader.Name == TAG_TESTCASE)
					ReadTestCase(testCaseGroup);
				else if (_reader.Name == TAG_TESTCASEGROUP)
					ReadTestCaseGroup(testCaseGroup);
				else if (_reader.Name == TAG_VARIABLETYPES)
					break;
				else
					RaiseUnexpectedElement(_reader.Name, TAG_TESTCASEGROUP, TAG_TESTCASE);
			}
            while (_reader.NodeType == XmlNodeType.Whitespace)				// ignoring whitespaces and go to next element
                _reader.Read();
            // Only an end tag with this element's name is consumed; for a self-closing element
            // ReadStartElement has already moved past the whole element.
            if (_reader.NodeType == XmlNodeType.EndElement && _reader.Name == TAG_TESTCASEGROUP)
            	_reader.ReadEndElement();

			bool bFound = false;
			// The match is an exact, case-sensitive string comparison and only against groups. For
			// example, with parent [case "A", group "A"], an incoming group "A" replaces index 1
			// and the case stays.
			if (_bMerge) {
				for (int i = 0; i < parent.Count; i++) {
					if (parent[i] is ITestCaseGroup && parent[i].Name == testCaseGroup.Name) {
						parent[i] = testCaseGroup;
						bFound = true;
						break;
					}
				}
			}
			// Without merge, or with no match, the group goes at the end, after earlier siblings.
			if (!bFound)
				parent.Add(testCaseGroup);
		}

		/// <summary>
		/// Same section order and merge rules as a group, with an optional test-steps section at
		/// the end instead of nested children.
		/// </summary>
		void ReadTestCase(ITestCaseOrGroupContainer parent)
		{
			TestCase testCase = new TestCase();
			ReadAttributes(testCase, s_TestCaseAttributes);
			_reader.ReadStartElement(TAG_TESTCASE);

			if (_reader.IsStartElement("comment"))
			{
				CheckNoAttributes();
				testCase.Comment = ReadComment();
			}

			if (_reader.IsStartElement(TAG_INITIALIZATION))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_INITIALIZATION);
				ReadAssignments(testCase.Initialization);
			}

			if (_reader.IsStartElement(TAG_FORCES))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_FORCES);
				ReadAssignments(testCase.Forces);
			}

			if (_reader.IsStartElement(TAG_INVARIANTS))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_INVARIANTS);
				ReadChecks(testCase.Invariants);
			}

			if (_reader.IsStartElement(TAG_TESTSTEPS)) {
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_TESTSTEPS);

				// Steps keep document order, because each one is appended to the case's list as it
				// is read.
				while (_reader.IsStartElement(TAG_TESTSTEP))
					ReadTestStep(testCase);
				// Closes the teststeps container; the case's own end tag is handled below.
				_reader.ReadEndElement();
			}
            while (_reader.NodeType == XmlNodeType.Whitespace)				// ignoring whitespaces and go to next element
            	_reader.Read();
            if (_reader.NodeType == XmlNodeType.EndElement && _reader.Name == TAG_TESTCASE)
            	_reader.ReadEndElement();

			bool bFound = false;
			if (_bMerge) {
				for (int i = 0; i < parent.Count; i++) {
					// Only test cases with an identical name are replaced; a same-named group in
					// the same parent is not touched.
					if (parent[i] is ITestCase && parent[i].Name == testCase.Name) {
						parent[i] = testCase;
						bFound = true;
						break;
					}
				}
			}
			if (!bFound)
				parent.Add(testCase);
		}

		/// <summary>
		/// At most one duration kind is taken, checked in the order repeat count, time span,
		/// conditions; later duration elements are not consumed here.
		/// </summary>
		void ReadTestStep(TestCase testcase)
		{
			TestStep teststep = new TestStep();
			ReadAttributes(teststep, s_TestStepAttributes);
			_reader.ReadStartElement(TAG_TESTSTEP);

			if (_reader.IsStartElement("comment"))
			{
				CheckNoAttributes();
				teststep.Comment = ReadComment();
			}

			if (_reader.IsStartElement(TAG_DURATIONREPEATCOUNT))
			{
				// Repeat-count and time-span durations are built from attributes alone; their
				// elements carry no children that are read.
				RepeatCountTestStepDuration duration = new RepeatCountTestStepDuration();
				ReadAttributes(duration, s_RepeatCountDurationAttributes);
				_reader.ReadStartElement(TAG_DURATIONREPEATCOUNT);
				teststep.Duration = duration;
			}
			else if (_reader.IsStartElement(TAG_DURATIONTIMESPAN))
			{
				TimeSpanTestStepDuration duration = new TimeSpanTestStepDuration();
				ReadAttributes(duration, s_TimeSpanDurationAttributes);
				_reader.ReadStartElement(TAG_DURATIONTIMESPAN);
				teststep.Duration = duration;
			}
			else if (_reader.IsStartElement(TAG_DURATIONCONDITIONS))
			{
				ConditionTestStepDuration duration = new ConditionTestStepDuration();
				ReadAttributes(duration, s_ConditionDurationAttributes);
				_reader.ReadStartElement(TAG_DURATIONCONDITIONS);
				// Condition durations collect their checks up to the duration's end tag.
				ReadChecks(duration.Conditions);
				teststep.Duration = duration;
			}

			if (_reader.IsStartElement(TAG_INPUTS))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_INPUTS);
				ReadAssignments(teststep.Inputs);
			}

			// The element's presence alone sets CallTestee; its content is not read.
			if (_reader.IsStartElement(TAG_CALL))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_CALL);
				teststep.CallTestee = true;
			}

			if (_reader.IsStartElement(TAG_CONDITIONS))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_CONDITIONS);
				ReadChecks(teststep.Conditions);
			}
			// The step is added before its end tag is read, so a failing ReadEndElement still
			// leaves it in the case.
			testcase.Teststeps.Add(teststep);
			_reader.ReadEndElement();
		}

		/// <summary>
		/// Attributes are applied straight onto the destination, and the sections go into its
		/// top-level lists.
		/// </summary>
		void ReadTestInformation()
		{
			ReadAttributes(_destination, s_TestInfoAttributes);
			_reader.ReadStartElement(TAG_TESTINFORMATION);

			if (_reader.IsStartElement(TAG_INITIALIZATION))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_INITIALIZATION);
				ReadAssignments(_destination.Initialization);
			}

			if (_reader.IsStartElement(TAG_FORCES))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_FORCES);
				ReadAssignments(_destination.Forces);
			}

			if (_reader.IsStartElement(TAG_INVARIANTS))
			{
				CheckNoAttributes();
				_reader.ReadStartElement(TAG_INVARIANTS);
				ReadChecks(_destination.Invariants);
			}
            while (_reader.NodeType == XmlNodeType.Whitespace)						// ignoring whitespaces and go to next element
                _reader.Read();
            if (_reader.NodeType == XmlNodeType.EndElement && _reader.Name == TAG_TESTINFORMATION)
                _reader.ReadEndElement();
		}

		/// <summary>
		/// Each set element yields one assignment from its attributes alone. The final
		/// ReadEndElement closes the container that the caller opened, so a container with no set
		/// children gives an empty list.
		/// </summary>
		void ReadAssignments(IAssignmentList assignmentList)
		{
			while (_reader.IsStartElement(TAG_SET)) {
				Assignment assignment = new Assignment();
				ReadAttributes(assignment, s_AssignmentAttributes);
				assignmentList.Add(assignment);
				_reader.ReadStartElement(TAG_SET);
			};
			_reader.ReadEndElement();
		}

		/// <summary>
		/// In merge mode an existing entry for the same variable name is overwritten in place,
		/// otherwise appended. For example, an existing list [x] with incoming x and y ends as [x
		/// (new), y].
		/// </summary>
		void ReadVarTypeMapping()
		{
			CheckNoAttributes();
			_reader.ReadStartElement(TAG_VARIABLETYPES);
			IVariableTypeMapping varTypeMapping = _destination.VariableTypeMapping;
			while (_reader.IsStartElement(TAG_MAP))
			{
				VariableType varType = new VariableType();
				ReadAttributes(varType, s_varTypeMappingAttributes);
				if (_bMerge) {
					int i = varTypeMapping.IndexOf(varType.Variable);
					if (i >= 0)
						varTypeMapping[i] = varType;
					else
						varTypeMapping.Add(varType);
				}
				else
					varTypeMapping.Add(varType);
				_reader.ReadStartElement(TAG_MAP);
			}
            while (_reader.NodeType == XmlNodeType.Whitespace)				// ignoring whitespaces and go to next element
                _reader.Read();
            if (_reader.NodeType == XmlNodeType.EndElement && _reader.Name == TAG_VARIABLETYPES)
            	_reader.ReadEndElement();
		}

		/// <summary>
		/// Callers must already have read the container's start tag. Six check kinds are built from
		/// attributes, and anything else raises. The loop ends at the container's end tag, which is
		/// consumed here.
		/// </summary>
		void ReadChecks(ICheckList iCheckList)
		{
			while (_reader.IsStartElement()) {
				if (_reader.Name == TAG_CHECKVALUE) {
					CheckValue check = new CheckValue();
					ReadAttributes(check, s_checkValueAttributes);
					_reader.ReadStartElement(TAG_CHECKVALUE);
					iCheckList.Add(check);
				} else if (_reader.Name == TAG_CHECKRANGE) {
					CheckRange check = new CheckRange();
					ReadAttributes(check, s_checkRangeAttributes);
					_reader.ReadStartElement(TAG_CHECKRANGE);
					iCheckList.Add(check);
				} else if (_reader.Name == TAG_CHECKRAMP) {
					CheckRamp check = new CheckRamp();
					ReadAttributes(check, s_checkRampAttributes);
					_reader.ReadStartElement(TAG_CHECKRAMP);
					iCheckList.Add(check);
				} else if (_reader.Name == TAG_CHECKLINEAR) {
					CheckLinear check = new CheckLinear();
					ReadAttributes(check, s_checkLinearAttributes);
					_reader.ReadStartElement(TAG_CHECKLINEAR);
					iCheckList.Add(check);
				} else if (_reader.Name == TAG_CHECKEDGE) {
					CheckEdge check = new CheckEdge();
					ReadAttributes(check, s_checkEdgeAttributes);
					_reader.ReadStartElement(TAG_CHECKEDGE);
					iCheckList.Add(check);
				} else if (_reader.Name == TAG_CHECKEXPRESSION) {
					CheckExpression check = new CheckExpression();
					ReadAttributes(check, s_checkExpressionAttributes);
					_reader.ReadStartElement(TAG_CHECKEXPRESSION);
					iCheckList.Add(check);
				} else
					RaiseUnexpectedElement(_reader.Name, TAG_CHECKVALUE, TAG_CHECKRANGE, TAG_CHECKRAMP, TAG_CHECKLINEAR, TAG_CHECKEDGE, TAG_CHECKEXPRESSION);
			}
			_reader.ReadEndElement();
		}
		
		#endregion

		#region Attribute Methods

		/// <summary>
		/// Moves onto the first attribute so its name can be reported; the raise method then
		/// returns to the element for the message.
		/// </summary>
		void CheckNoAttributes()
		{
			if (_reader.HasAttributes) {
				_reader.MoveToNextAttribute();
				RaiseUnexpectedAttribute(_reader.Name);
			}
		}

		/// <summary>
		/// Attributes are applied in document order through the per-element dictionary. An unknown
		/// name reports the allowed names in OrderedKeys, and a setter exception is rethrown with
		/// the attribute's name and value. The reader is left on an attribute; the caller's
		/// ReadStartElement returns to the element through MoveToContent.
		/// </summary>
		void ReadAttributes<TParent>(TParent parent, AttributeDictionary<TParent> attributes)
		{
			HashSet<string> setAttributes = new HashSet<string>();
			while (_reader.MoveToNextAttribute()) {
				Action<TParent, string> action;
				if (attributes.TryGetValue(_reader.Name, out action)) {
					try {
						action(parent, _reader.Value);
					}
					catch (Exception ex) {
						RaiseInvalidAttributeValue(_reader.Name, _reader.Value, ex.Message);
					}
				}
				else {
					RaiseUnexpectedAttribute(_reader.Name, attributes.OrderedKeys);
				}
			}
		}

		#endregion

		#region Xml Exception Methods

		/// <summary>
		/// Message lists the found name and the comma-joined expected names; position is added only
		/// if the reader implements IXmlLineInfo.
		/// </summary>
		void RaiseUnexpectedElement(string found, params string[] expected)
		{
			string sMessage = string.Format(Resources.UnexpectedElement,
				found, String.Join(",", expected));
			IXmlLineInfo info = _reader as IXmlLineInfo;
			if (info == null)
				throw new XmlException(sMessage);
			else
				throw new XmlException(sMessage, null, info.LineNumber, info.LinePosition);
		}

		/// <summary>
		/// Line info is captured while still on the attribute, so the position points at it.
		/// MoveToElement then makes _reader.Name the owning element's name for the message.
		/// </summary>
		void RaiseUnexpectedAttribute(string found)
		{
			int nLine = -1;
			int nPosition = -1;
			IXmlLineInfo info = _reader as IXmlLineInfo;
			if (info != null) {
				nLine = info.LineNumber;
				nPosition = info.LinePosition;
			}
			_reader.MoveToElement();

			string sMessage = string.Format(Resources.UnexpectedAttributes,
				_reader.Name, found);
			// Without line info, or with negative values, the exception carries no position.
			if (info == null || nLine < 0 || nPosition < 0)
				throw new XmlException(sMessage);
			else
				throw new XmlException(sMessage, null, nLine, nPosition);
		}

		/// <summary>
		/// Same as the overload above, but the message also lists the accepted attribute names.
		/// </summary>
		void RaiseUnexpectedAttribute(string found, IEnumerable<string> expected)
		{
			int nLine = -1;
			int nPosition = -1;
			IXmlLineInfo info = _reader as IXmlLineInfo;
			if (info != null) {
				nLine = info.LineNumber;
				nPosition = info.LinePosition;
			}
			_reader.MoveToElement();

			string sMessage = string.Format(Resources.UnexpectedAttribute,
				_reader.Name, found, string.Join(",", expected));
			if (info == null || nLine < 0 || nPosition < 0)
				throw new XmlException(sMessage);
			else
				throw new XmlException(sMessage, null, nLine, nPosition);
		}

		/// <summary>
		/// The setter's exception message is included so the cause of the rejected value is shown.
		/// </summary>
		void RaiseInvalidAttributeValue(string attribute, string value, string parserMessage)
		{
			int nLine = -1;
			int nPosition = -1;
			IXmlLineInfo info = _reader as IXmlLineInfo;
			if (info != null) {
				nLine = info.LineNumber;
				nPosition = info.LinePosition;
			}
			_reader.MoveToElement();

			string sMessage = string.Format(Resources.InvalidAttribute, _reader.Name, attribute, value, parserMessage);
			if (info == null || nLine < 0 || nPosition < 0)
				throw new XmlException(sMessage);
			else
				throw new XmlException(sMessage, null, nLine, nPosition);
		}

		#endregion

		#region Misc

		/// <summary>
		/// XML parsing normalises line breaks to LF, so each one becomes CRLF; for example "a\nb"
		/// turns into "a\r\nb". Empty or whitespace-only text returns null, which leaves the
		/// owner's Comment null.
		/// </summary>
		string ReadComment()
		{
			_reader.ReadStartElement("comment");
			string sComment = _reader.ReadContentAsString().Replace("\n", "\r\n");
			while (_reader.NodeType == XmlNodeType.Whitespace)					// ignoring whitespaces and go to next element
				_reader.Read();
			if (_reader.NodeType == XmlNodeType.EndElement && _reader.Name == "comment")
				_reader.ReadEndElement();
			return !string.IsNullOrWhiteSpace(sComment) ? sComment : null;
		}

		#endregion

		#endregion
	}
	#endregion

	#region TesteeResolver
	/// <summary>
	/// Keeps the result of the last FindTestee call: the path, the matched signature and its scope.
	/// </summary>
	[TypeGuid("{05328EC1-2571-4D48-84F1-8BDFC6419964}")]
	public class TesteeResolver : ITestTableTesteeResolver
	{
		#region Constructors

		/// <summary>
		/// The language model manager is cached once and used for every later lookup.
		/// </summary>
		public TesteeResolver()
		{
			_origPath = null;
			_signTestee = null;
			_preScopeTestee = null;
			_lmm = APEnvironment.LanguageModelMgr;
		}

		#endregion


		#region ITestTableTesteeResolver Members
		
		/// <summary>
		/// Returns the path passed to the last FindTestee call, even when that search failed.
		/// </summary>
		public string Testee
		{
			get
			{
				return _origPath;
			}
		}

		/// <summary>
		/// The path is split on dots and empty pieces are dropped, so "Lib..FB" counts as two
		/// segments. One segment searches the primary project's active application, then the
		/// Guid.Empty context. Two segments search library contexts whose namespace matches
		/// case-insensitively. Three or more segments return false.
		/// </summary>
		public bool FindTestee(string stPath)
		{
			if (string.IsNullOrWhiteSpace(stPath))
				throw new ArgumentNullException("stPath");

			_origPath = stPath;
			// Clearing first makes a failed search leave GetVariables returning false rather than
			// reporting an earlier testee.
			_signTestee = null;
			_preScopeTestee = null;
			string[] arrPath = _origPath.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

			if (arrPath.Length == 1) {
				string stName = arrPath[0];
				IPreCompileContext pccPrimaryApplication = _lmm.GetPrecompileContext(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
				if (Find(pccPrimaryApplication, stName))
					return true;

				IPreCompileContext pccGlobal = _lmm.GetPrecompileContext(Guid.Empty);
				if (Find(pccGlobal, stName))
					return true;
			}
			else if (arrPath.Length == 2) {
				string stNamespace = arrPath[0];
				string stName = arrPath[1];
				foreach (IPreCompileContext pccLib in _lmm.LibraryContexts) {
					if (string.IsNullOrWhiteSpace(pccLib.Namespace))
						continue;
					if (pccLib.Namespace.Equals(stNamespace, StringComparison.InvariantCultureIgnoreCase)) {
						if (Find(pccLib, stName)) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Takes the first signature whose name matches case-insensitively and is a function block,
		/// and keeps it with a scope created for its object.
		/// </summary>
		bool Find(IPreCompileContext pcc, string stName)
		{
			foreach (var sign in pcc.FindSignature(stName)) {
				if (sign.OrgName.Equals(stName, StringComparison.InvariantCultureIgnoreCase) && sign.POUType == Operator.FunctionBlock) {
					_signTestee = sign;
					_preScopeTestee = pcc.CreatePrecompileScope(sign.ObjectGuid);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false with both lists null until a testee has been found. Base-class variables
		/// come first, nearest base first: for C extending B extending A, the lists hold B's, then
		/// A's, then C's variables.
		/// </summary>
		public bool GetVariables(out ICollection<IVariableType> inputs, out ICollection<IVariableType> outputs)
		{
			inputs = null;
			outputs = null;
			if (_signTestee == null)
				return false;

			var lstInputs = new List<IVariableType>();
			var lstOutputs = new List<IVariableType>();

			if (_signTestee is ISignature2) {
				for (var base_sign = APEnvironment.LanguageModelMgr.GetBaseSignature(_signTestee as ISignature2); base_sign != null; base_sign = APEnvironment.LanguageModelMgr.GetBaseSignature(base_sign)) {
					GetVariables(lstInputs, null, base_sign.AllInputs);
					GetVariables(lstOutputs, null, base_sign.AllOutputs);
				}
			}
			GetVariables(lstInputs, null, _signTestee.AllInputs);
			GetVariables(lstOutputs, null, _signTestee.AllOutputs);
			inputs = lstInputs;
			outputs = lstOutputs;
			return true;
		}

		/// <summary>
		/// Flattens variables into dotted names such as "stIn.x" for struct members. References,
		/// pointers and arrays are skipped. User-defined types are expanded when they are structs,
		/// resolved when they are aliases, and otherwise skipped.
		/// </summary>
		void GetVariables(IList<IVariableType> list, string stBase, IVariable[] variables)
		{
			foreach (var var in variables) {
				string stName;
				if (!string.IsNullOrEmpty(stBase))
					stName = stBase + '.' + var.OrgName;
				else
					stName = var.OrgName;

				IType type = var.Type;
				TypeClass typeClass = type.Class;
				switch (typeClass) {
					case TypeClass.Reference:
						continue;
					case TypeClass.Pointer:
						continue;
					case TypeClass.Array:
						continue;
					case TypeClass.Userdef:
						{
							// The evaluation context comes from the testee's signature, so type
							// names are looked up where the testee can see them.
							IPreCompileUtilities4 pru = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities4;
							IEvaluationContext context = pru.GetContextFromSignature(APEnvironment.Engine.Projects.PrimaryProject.Handle, _signTestee);
							ISignature2 sign = pru.FindTypeSignature2(context, type.ToString());
							if (sign == null || sign.POUType != Operator.Struct)
								continue;
							// Recursion passes the prefixed name, so nested structs give names
							// like "a.b.c".
							if (sign.GetFlag(SignatureFlag.Struct)) {
								GetVariables(list, stName, sign.All);
								continue;
							}
							if (!sign.GetFlag(SignatureFlag.Alias))
								continue;
							// The library's own alias resolution is preferred when available;
							// otherwise the local depth-limited version is used.
							IPreCompileUtilities6 pru6 = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6;
							IType resolveType;
							if (pru6 != null)
								resolveType = pru6.ResolveAliasType(context, type);
							else
								resolveType = ResolveAliasType(pru, context, type, 0);
							string stType = GetType(resolveType);
							// Types without an IEC name are left out instead of being added with a
							// null type.
							if (stType == null)
								continue;
							list.Add(new VariableType { Variable = stName, Type = stType });
							continue;
						}
				}
				// Reached only for classes not handled above; for example a subrange is reported
				// under its base type's IEC name.
				string name = GetType(type);
				if (name != null)
					list.Add(new VariableType { Variable = stName, Type = name });
			}
		}

		/// <summary>
		/// Unwraps only one level of base type, then maps the type class, not the full type, to an
		/// IEC name.
		/// </summary>
		string GetType(IType type)
		{
			IType baseType = GetBaseType(type);
			if (baseType != null)
				type = baseType;
			
			return ((ITypeInfo3)_lmm.TypeInfo).GetIecName(type.Class);
		}

		/// <summary>
		/// Within GetVariables, arrays, references and pointers are skipped before reaching here,
		/// so those cases apply only to types that come from alias resolution.
		/// </summary>
		IType GetBaseType(IType type)
		{
			switch (type.Class) {
				case TypeClass.Array:
					return (type as IArrayType).Base;
				case TypeClass.Reference:
					return (type as IReferenceType).Base;
				case TypeClass.Pointer:
					return (type as IPointerType).Base;
				case TypeClass.Subrange:
					return (type as ISubrangeType2).BaseType;
			}
			return null;
		}

		/// <summary>
		/// Follows an alias through the type of its first member. Depth rises by one per hop and
		/// the call returns null once it exceeds five, so five hops resolve and a sixth returns
		/// null.
		/// </summary>
		IType ResolveAliasType(IPreCompileUtilities4 pcu, IEvaluationContext context, IType type, int nDepth)
		{
			if (nDepth > 5)
				return null;

			var sign = pcu.FindTypeSignature2(context, type.ToString());
			if (sign != null) {
				if (sign.GetFlag(SignatureFlag.Alias))
					return ResolveAliasType(pcu, context, sign.All[0].Type, ++nDepth);
			}
			return type;
		}
		#endregion

		#region Members
		private string _origPath;
		/// <summary>
		/// Null until Find succeeds; GetVariables checks it.
		/// </summary>
		private ISignature _signTestee;
		private IPrecompileScope _preScopeTestee;
		private readonly ILanguageModelManager4 _lmm;
		#endregion
	}
	#endregion

	#region class VariableType
	/// <summary>
	/// A variable-name/type pair, used both for the parsed variable-type mappings and for the
	/// resolver's variable lists.
	/// </summary>
	[TypeGuid("{5EAD391E-AAC9-44D4-B8FC-BA136B31515A}")]
	[StorageVersion("0.0.9.1")]
	public class VariableType : TestTableElement, IVariableType
	{
		#region Constructor

		public VariableType()
		{ }
		#endregion Constructor

		[DefaultSerialization("Variable")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("0.0.9.1")]
		internal string _variable;
		#region IVariableType Members

		public string Variable
		{
			get
			{
				return _variable;
			}
			set
			{
				// Assignment happens only if CheckWriteable returns normally.
				CheckWriteable();
				_variable = value;
			}
		}
		[DefaultSerialization("Type")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("0.0.9.1")]
		internal string _type;

		public string Type
		{
			get
			{
				return _type;
			}
			set
			{
				// Same write check as Variable.
				CheckWriteable();
				_type = value;
			}
		}

		#endregion

		#region ITestTableElementAcceptor Members

		/// <summary>
		/// Double dispatch: the visitor receives this object through its overload for VariableType.
		/// </summary>
		public override void Accept(ITestTableElementVisitor visitor)
		{
			visitor.Visit(this);
		}
		#endregion
	}
	#endregion
}
