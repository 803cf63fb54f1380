using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestTableObject
{
	/// <summary>
	/// Implementation of the test table object
	/// </summary>
	[TypeGuid("{787ae441-8aee-40ab-ba7a-7a216d60ba95}")]
	[StorageVersion("0.0.9.1")]
	public class TestTableObject : TestCaseOrGroupContainer, ITestTableObject
	{
		[DefaultSerialization("Testee"), StorageVersion("0.0.9.1"), DefaultDuplication(DuplicationMethod.Reference)]
		internal String _testee;
		[DefaultSerialization("Timeout"), StorageVersion("0.0.9.1"), DefaultDuplication(DuplicationMethod.Reference)]
		internal String _timeout;
		[DefaultSerialization("TestCaseTimeout"), StorageVersion("0.0.9.1"), DefaultDuplication(DuplicationMethod.Reference)]
		internal String _testCaseTimeout;
		private VariableTypeMapping _variableTypeMappingInternal;
		[DefaultSerialization("FailureMode"), StorageVersion("0.0.9.1"), DefaultDuplication(DuplicationMethod.Reference), StorageDefaultValue(null)]
		internal FailureMode? _failureMode;
		public IMetaObject MetaObject { get; set; }


		[DefaultSerialization("UniqueIdGenerator"), StorageVersion("0.0.9.1"), DefaultDuplication(DuplicationMethod.Reference)]
		internal String UniqueIdGeneratorString { get { return IdGen.StoreToString(); } set { IdGen.RestoreFromString(value); } }
		public IUniqueIdGenerator UniqueIdGenerator { get { return IdGen; } }
		private readonly LocalUniqueIdGenerator IdGen = new LocalUniqueIdGenerator();

		[DefaultSerialization("LanguageModelGuids"), StorageVersion("0.0.9.1"), DefaultDuplication(DuplicationMethod.MemberwiseCloneOrCopy)]
		internal readonly LanguageModelGuidCache _languageModelGuids = new LanguageModelGuidCache();

		/// <summary>
		/// Default constructor
		/// </summary>
		public TestTableObject()
		{
			// The root takes the first id from its own generator and registers itself, so position
			// lookups can resolve to the table itself.
			Position = IdGen.GetNext(true);
			_posToElement.Add(Position, this);
		}
		/// <summary>
		/// returns true, if the type can be set as child (not embedded) of the object.
		/// </summary>
		/// <param name="childObjectType"></param>
		/// <returns></returns>
		public bool AcceptsChildObject(Type childObjectType) { return Common.AcceptsChildObject(childObjectType); }

		/// <summary>
		/// returns true, if the object can be set as a (non embedded) child object of the given parent object. 
		/// </summary>
		/// <param name="parentObject"></param>
		/// <returns></returns>
		public bool AcceptsParentObject(IObject parentObject) { return Common.AcceptsParentObject(parentObject); }

		/// <summary>
		/// Could be used to prevent the object from being renamed.
		/// </summary>
		/// <returns>always <b>true</b></returns>
		public bool CanRename { get { return true; } }

		/// <summary>
		/// Checks whether the given name is valid for the object.
		/// </summary>
		/// <returns>true, if the name is a valid IEC identifier</returns>
		public bool CheckName(string stName) { return Common.CheckIdentifier(stName); }

		/// <summary>
		/// Performs a consistency check on a possible existing relationship of the object with its potential parent and children.
		/// If the consistency check fails, the object can't be inserted as a child into its parent.
		/// </summary>
		/// <param name="parentObject">The potential parent object of this instance.</param>
		/// <param name="childObjects">The potential children of this instance.</param>		
		public int CheckRelationships(IObject parentObject, IObject[] childObjects) { return Common.CheckRelationships(parentObject, childObjects); }

		/// <summary>
		/// always returns an empty array
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects { get { return new IEmbeddedObject[0]; } }

		/// <summary>
		/// Deprecated
		/// </summary>
		/// <param name="nPosition">start position</param>
		/// <param name="nLength">length</param>
		/// <param name="bWord">word option</param>
		/// <returns>always an empty string</returns>
		public String GetContentString(ref long nPosition, ref int nLength, bool bWord) { return ""; }

		/// <summary>
		/// Returns the textual presentation of the given position
		/// </summary>
		/// <param name="nPosition">the unique object-specific position or size = 0 designating this object</param>
		/// <returns></returns>
		public String GetPositionText(long nPosition)
		{
			// Resolves the element at the position and its nearest step, case, group or table
			// ancestor; the text is built from both.
			ITestTableElement elementAtPos;
			ITestTableElement mainElement= FindMainElement(nPosition, out elementAtPos);
			if (mainElement != null && elementAtPos != null)
			{
				ITestTableLMPosition lmpos = APEnvironment.LMPosition;
				bool isPragmaPos = lmpos.IsPragmaPos(nPosition);
				bool isVarDeclPos = lmpos.IsVarDeclPos(nPosition);

				String parent = GetPrintableElement(mainElement);
				String child = null;

				if (mainElement is ITestStep)
				{
					if (elementAtPos is IAssignment)
					{
						if (isPragmaPos || isVarDeclPos)
							child = Strings.AssignmentDeclarationOfTheColumns;
						else
						{
							IAssignment ass = elementAtPos as IAssignment;
							child = String.Format(Strings.Assignment01, ass.Variable, ass.Value);
						}
					}
					else if (elementAtPos is ICheckVariable)
					{
						if (isPragmaPos || isVarDeclPos)
							child = Strings.CheckDeclarationOfTheColumns;
						else
						{
							ICheckVariable check = elementAtPos as ICheckVariable;
							child = String.Format(Strings.CheckOfVariable0, check.Variable);
						}
					}
					else if (elementAtPos is ICheckExpression)
					{
						if (isPragmaPos || isVarDeclPos)
							child = Strings.CheckWithExpressionDeclarationOfTheColumns;
						else
						{
							ICheckExpression check = elementAtPos as ICheckExpression;
							child = Strings.CheckWithExpression0 + check.Expression;
						}
					}
					else if (elementAtPos is ITestStepDuration)
					{
						if (isPragmaPos || isVarDeclPos)
							child = Strings.DurationDeclarationOfTheColumns;
						else
						{
							child = Strings.Duration;
						}
					}
				}
				else if (mainElement is TestCase)
				{
					if (isPragmaPos && lmpos.IsTableAttribute(nPosition, LMPositionTable.TestCaseTimeout))
						child = Strings.Timeout;
				}
				else if (mainElement is TestCaseGroup)
				{
					if (isPragmaPos && lmpos.IsTableAttribute(nPosition, LMPositionTable.TestCaseGroupTimeout))
						child = Strings.TimeoutOfTestCaseGroup;
				}
				else if (mainElement is ITestTableObject)
				{
					// At table level the attribute text is returned alone, with no "parent -
					// child" prefix.
					if (isPragmaPos)
					{
						if (lmpos.IsTableAttribute(nPosition, LMPositionTable.Timeout))
							return Strings.Timeout;
						else if (lmpos.IsTableAttribute(nPosition, LMPositionTable.TestCaseTimeout))
							return Strings.TestCaseTimeout;
					}
				}

				// With a child part the result reads "parent - child"; without one the parent text
				// is used alone. If neither is available, or nothing is found at the position, the
				// table's generic text with the raw position is returned.
				if (child != null)
					return String.Format("{0} - {1}", parent ?? "", child);
				else if (parent != null)
					return parent;
			}
			return String.Format(Strings.TestTable0, nPosition);
		}

		/// <summary>
		/// Builds a readable label for a main element; for any other kind it returns null.
		/// </summary>
		private static string GetPrintableElement(ITestTableElement element)
		{
			if (element == null)
				throw new ArgumentNullException();
			if (element is ITestStep)
			{
				ITestStep step = element as ITestStep;
				// A step's parent is its steps list, and that list's parent is the test case, so
				// going up two levels reaches the case.
				ITestCase tcase = step.Parent.Parent as ITestCase;
				// The index shown is 1-based, so the first step is shown as step 1.
				int index = tcase.Teststeps.IndexOf(step) + 1;

				return String.Format(Strings.TC0TS1, ((IGlobalTestPropertyDefiner)tcase).Name ?? "", index);
			}
			else if (element is ITestCase)
			{
				ITestCase tcase = element as ITestCase;
				return String.Format(Strings.TC0, ((IGlobalTestPropertyDefiner)tcase).Name ?? "");
			}
			else if (element is ITestCaseGroup)
			{
				ITestCaseGroup group = element as ITestCaseGroup;
				return String.Format(Strings.TCG0, ((IGlobalTestPropertyDefiner)group).Name ?? "");
			}
			else if (element is ITestTableObject)
			{
				return Strings.TestTable;
			}
			return null;
		}

		/// <summary>
		/// Position 0 and unknown positions give null. Otherwise the search walks up the Parent
		/// chain from the found element until it reaches the first step, case, group or table.
		/// </summary>
		private ITestTableElement FindMainElement(long nPosition, out ITestTableElement elementAtPos)
		{
			elementAtPos = null;
			long elementPos = APEnvironment.LMPosition.GetElementPos(nPosition);
			if (elementPos > 0)
			{
				elementAtPos = GetElement(elementPos);
				if (elementAtPos != null)
				{
					for (var element = elementAtPos; element != null; element = element.Parent)
					{
						if (element is ITestStep || element is ITestCaseOrGroup || element is ITestTableObject)
						{
							return element;
						}

					}

				}
			}
			return null;
		}
		/// <summary>
		/// This method is called after the object was renamed in the IDE.
		/// </summary>
		public void HandleRenamed() { }

		/// <summary>
		/// Namespace of the object
		/// </summary>
		/// <returns>the pou namespace</returns>
		public Guid Namespace { get { return Common.GUID_POUNAMESPACE; } }

		internal override bool IsWriteable
		{
			get
			{
				// With no meta object attached, for example while being built by the factory, the
				// object is always writeable.
				return MetaObject == null || MetaObject.IsToModify;
			}
		}

		internal override TestTableObject Root { get { return this; } }

		internal override TestTableElement _parent { get { return null; } }

		/// <summary>
		/// Gets/sets the tested POU
		/// </summary>
		public String Testee
		{
			get { return _testee; }
			set
			{
				CheckWriteable();
				_testee = value;
			}
		}

		/// <summary>
		/// Gets/sets the timeout of the test table.
		/// Can be empty if testcase or teststep have timeout.
		/// </summary>
		public String Timeout
		{
			get { return _timeout; }
			set
			{
				CheckWriteable();
				_timeout = value;
			}
		}

		/// <summary>
		/// Gets/sets the testcase timeout of the test table.
		/// </summary>
		public String TestCaseTimeout
		{
			get { return _testCaseTimeout; }
			set
			{
				CheckWriteable();
				_testCaseTimeout = value;
			}
		}

		public override String Name
		{
			// An empty stored name falls back to the name of the meta object.
			get { if (String.IsNullOrEmpty(base.Name) && MetaObject != null) return MetaObject.Name; else return base.Name; }
			set { base.Name = value; }
		}

		/// <summary>
		/// Gets the LM for the test table. Not supported
		/// </summary>
		/// <returns>null</returns>
		public string GetLanguageModel()
		{
			return null;
		}

		/// <summary>
		/// Gets the structured LM for the test table
		/// </summary>
		/// <param name="lmbuilder">language model builder</param>
		/// <returns>the corresponding structured language model node, or null if the table is empty</returns>
		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			// An empty table yields no language model at all.
			return Count > 0 ? new LanguageModelCreator(this).GetStructuredLanguageModel((ILanguageModelBuilder3)lmbuilder) : null;
		}

		[DefaultSerialization("VariableTypeMapping"), StorageVersion("0.0.9.1"), DefaultDuplication(DuplicationMethod.MemberwiseCloneOrCopy)]
		internal VariableTypeMapping _variableTypeMapping
		{
			get
			{
				return _variableTypeMappingInternal;
			}
			// Detaches the old mapping before attaching the new one, so the old mapping never
			// keeps a parent link to this table.
			set
			{
				if (_variableTypeMappingInternal != null) 
					_variableTypeMappingInternal.SetParent(null);
				_variableTypeMappingInternal = value;
				if(_variableTypeMappingInternal != null)
					_variableTypeMappingInternal.SetParent(this);
			}
		}

		public IVariableTypeMapping VariableTypeMapping
		{
			get 
			{
				// The mapping is created on first access, so this getter never returns null.
				if (_variableTypeMappingInternal == null)
				{
					_variableTypeMappingInternal = new VariableTypeMapping();
					_variableTypeMappingInternal.SetParent(this);
				}

				return _variableTypeMappingInternal; 
			}
		}

		/// <summary>
		/// Gets/sets the failure mode.
		/// </summary>
		public FailureMode? FailureMode
		{
			get
			{
				return _failureMode;
			}
			set
			{
				CheckWriteable();
				_failureMode = value;
			}
		}

		/// <summary>
		/// Add an element, so it can be found via PositionToElement-Table. 
		/// If its position is 0 a new unique position is assigned.
		/// </summary>
		/// <param name="element"></param>
		internal void AddElement(ITestTableElement element)
		{
			// An element with position 0 gets a new id first. Dictionary.Add throws if the
			// position is already registered.
			if (element.Position == 0)
				((TestTableElement) element).Position = UniqueIdGenerator.GetNext(true);
			_posToElement.Add(element.Position, element);

			// Children are registered recursively through AddChildren.
			if (element is IHasChildren)
				((IHasChildren) element).AddChildren(this);
		}

		/// <summary>
		/// removes an element from the list
		/// </summary>
		/// <param name="element"></param>
		internal void RemoveElement(ITestTableElement element)
		{
			// Position 0 means the element was never registered, so there is nothing to remove.
			if (element.Position == 0)
				return;

			_posToElement.Remove(element.Position);

			if (element is IHasChildren)
				((IHasChildren) element).RemoveChildren(this);
		}

		/// <summary>
		/// Find an element by its position
		/// </summary>
		/// <param name="nPosition"></param>
		/// <returns></returns>
		public ITestTableElement GetElement(long nPosition)
		{
			// Position 0 is never a valid key; it marks an element that has not been assigned a
			// position.
			if (nPosition == 0)
				return null;

			ITestTableElement element;
			if (_posToElement.TryGetValue(nPosition, out element))
				return element;
			else
				return null;
		}

		public bool ContainsElement(long nPosition)
		{
			if (nPosition == 0)
				return false;

			return _posToElement.ContainsKey(nPosition);
		}

		public override void Accept(ITestTableElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Maps each registered position to its element. It is kept up to date by AddElement and
		/// RemoveElement.
		/// </summary>
		private Dictionary<Int64, ITestTableElement> _posToElement = new Dictionary<Int64, ITestTableElement>();
	}
}
