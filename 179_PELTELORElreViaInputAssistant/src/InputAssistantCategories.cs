/*
 * Supplies input-assistant categories for an IEC programming editor: keyword and operator lists
 * for FBD and IL, conversion operators, jump labels of the current POU, signatures filtered by
 * library or project origin and POU type, and scalar variables regrouped into a tree. Each
 * category exposes GetItems together with flag methods and a name read from the string resources.
 * Optional callbacks let a caller reject single operators, labels or signatures, and every wrapper
 * accepts everything while no callback is set. IntelliSenseBuilder runs a set of categories with
 * their IntelliSense flag switched on for just that call and merges what their items contribute
 * for an access path into one dictionary. The scalar-variable categories collect variables, index
 * METH and CLASS signatures by name, rebuild the tree so derived-type variables expand into
 * members, and keep only project or library branches according to virtual switches set by
 * subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ExternalVariable;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Operations;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.InputAssistant
{
	#region FBDImplementationKeywordsInputAssistantCategory, FBD

	/// <summary>
	/// Keyword and operator category for FBD; unlike the IL and conversion categories, its
	/// CategoryFlags are real state, so Declaration and IntelliSense change what GetItems returns.
	/// </summary>
	[TypeGuid("{E7DFC9AE-9817-4776-9A1E-F43144A8E782}")]
	public class FBDImplementationKeywordsInputAssistantCategory : IFBDImplementationKeywordsInputAssistantCategory
	{
		#region Private variables

		/// <summary>
		/// The display name is read from the string resources once, when the instance is created,
		/// and can be replaced through Name.
		/// </summary>
		private String					m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KeywordsCategory");
		private AcceptOperatorEventHandler	_callback = null;
		/// <summary>
		/// Starts with no bit set, so GetFlag reports false for Declaration and IntelliSense until
		/// SetFlag is called.
		/// </summary>
		private CategoryFlags			_cfFlags;

		#endregion
		#region Overriden virtual methods

		public Boolean IsEmpty(Int32 nProjectHandle, Guid objectGuid)
		{
			// Always reports content, so the category is listed without collecting anything first.
			return false;
		}

		public IInputAssistantItem[] GetItems(Boolean bStructuredView, Int32 nProjectHandle, Guid objectGuid)
		{
			LList<IInputAssistantItem> stcList;
			// Outside declaration context the keyword list comes from the collector that skips
			// boolean constants; with Declaration set, the full keyword list is used.
			if(!GetFlag(CategoryFlags.Declaration))
				stcList = Common.CollectKeywordsSkipBooleanConstants(IECLanguage.FBD, collectorCallbackKeyword);
			else
				stcList = Common.CollectKeywords(IECLanguage.FBD, collectorCallbackKeyword);

			// Operators are appended after the keywords; the IntelliSense flag is passed through,
			// and IntelliSenseBuilder sets it only for the duration of its own GetItems call.
			stcList.AddRange(Common.CollectOperators(IECLanguage.FBD, collectorCallbackKeyword, GetFlag(CategoryFlags.IntelliSense)));

			// The list is copied into an array of exactly its count, so an empty list gives an
			// empty array rather than null.
			IInputAssistantItem[] itemArray = new IInputAssistantItem[stcList.Count];
			stcList.CopyTo(itemArray);
			return itemArray;
		}

		#endregion
		#region IInputAssistantCategory Properties

		public String Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		public Boolean GetFlag(CategoryFlags cfFlag)
		{
			// Every bit of cfFlag must be set, so a combined mask is true only when all its bits
			// are on; a zero mask is always true.
			return ((_cfFlags & cfFlag) == cfFlag);
		}

		public void SetFlag(CategoryFlags cfFlag, Boolean bSetTrue)
		{
			// Setting ORs the bits in and clearing ANDs with the complement, so other bits are
			// left untouched.
			if(bSetTrue)
				_cfFlags |= cfFlag;
			else
				_cfFlags &= ~cfFlag;
		}

		public Boolean EnableStructuredView
		{
			get { return false; }
		}

		#endregion
		#region IInputAssistantCategory2 Properties

		public Boolean Sorted
		{
			get { return false; }
		}

		public AcceptOperatorEventHandler CallbackOperator
		{
			set { _callback = value; }
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Forwards each operator to the caller's filter; with no callback set, every operator is
		/// accepted.
		/// </summary>
		private Boolean collectorCallbackKeyword(Operator op, String stOperator)
		{
			if(_callback != null)
				return _callback(op, stOperator);
			else
				return true;
		}

		#endregion
	}

	#endregion
	#region ILImplementationKeywordsInputAssistantCategory, IL

	/// <summary>
	/// Keyword and operator category for IL; it keeps no flag state.
	/// </summary>
	[TypeGuid("{471B4ECF-A3DC-4207-BDFB-164D67DE8A3B}")]
	public class ILImplementationKeywordsInputAssistantCategory : IILImplementationKeywordsInputAssistantCategory
	{
		#region Private variables

		private String					m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KeywordsCategory");
		private AcceptOperatorEventHandler	_callback = null;

		#endregion
		#region Overriden virtual methods

		public Boolean IsEmpty(Int32 nProjectHandle, Guid objectGuid)
		{
			return false;
		}

		public IInputAssistantItem[] GetItems(Boolean bStructuredView, Int32 nProjectHandle, Guid objectGuid)
		{
			// Unlike FBD, the full keyword list is always used here, because there is no
			// Declaration flag to switch it.
			LList<IInputAssistantItem> stcList = Common.CollectKeywords(IECLanguage.IL, collectorCallbackKeyword);
			// GetFlag always returns false in this class, so operators are collected with
			// IntelliSense off even while IntelliSenseBuilder has set the flag.
			stcList.AddRange(Common.CollectOperators(IECLanguage.IL, collectorCallbackKeyword, GetFlag(CategoryFlags.IntelliSense)));

			IInputAssistantItem[] itemArray = new IInputAssistantItem[stcList.Count];
			stcList.CopyTo(itemArray);
			return itemArray;
		}

		#endregion
		#region IInputAssistantCategory Properties

		public String Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		public Boolean GetFlag(CategoryFlags cfFlag)
		{
			// Flags are not stored; SetFlag below discards every write.
			return false;
		}

		public void SetFlag(CategoryFlags cfFlag, Boolean bSetTrue)
		{
		}

		public Boolean EnableStructuredView
		{
			get { return false; }
		}

		#endregion
		#region IInputAssistantCategory2 Properties

		public Boolean Sorted
		{
			get { return false; }
		}

		public AcceptOperatorEventHandler CallbackOperator
		{
			set { _callback = value; }
		}

		#endregion
		#region Private methods

		/// <summary>
		/// With no callback set, every operator is accepted.
		/// </summary>
		private Boolean collectorCallbackKeyword(Operator op, String stOperator)
		{
			if(_callback != null)
				return _callback(op, stOperator);
			else
				return true;
		}

		#endregion
	}

	#endregion
	#region ConversionOperatorsInputAssistantCategory

	/// <summary>
	/// Category listing the conversion operators; it has no flags, and its only filter is the
	/// optional callback.
	/// </summary>
	[TypeGuid("{8B56A3E9-657D-4547-831F-FD3F143D9031}")]
	public class ConversionOperatorsInputAssistantCategory : IConversionOperatorsInputAssistantCategory
	{
		#region Private variables

		private String							m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConversionOperatorsInputAssistantCategory");
		private AcceptConversionOperatorEventHandler	_callback = null;

		#endregion
		#region Overriden virtual methods

		public Boolean IsEmpty(Int32 nProjectHandle, Guid objectGuid)
		{
			return false;
		}

		public IInputAssistantItem[] GetItems(Boolean bStructuredView, Int32 nProjectHandle, Guid objectGuid)
		{
			// The list is the same for any project handle or object guid, because neither is
			// passed to the collector.
			LList<IInputAssistantItem> stcList = Common.CollectConversionOperators(collectorCallbackConversionOperator);

			IInputAssistantItem[] itemArray = new IInputAssistantItem[stcList.Count];
			stcList.CopyTo(itemArray);
			return itemArray;
		}

		#endregion
		#region IInputAssistantCategory Properties

		public String Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		public Boolean GetFlag(CategoryFlags cfFlag)
		{
			return false;
		}

		public void SetFlag(CategoryFlags cfFlag, Boolean bSetTrue)
		{
		}

		public Boolean EnableStructuredView
		{
			get { return false; }
		}

		#endregion
		#region IInputAssistantCategory2 Properties

		public Boolean Sorted
		{
			get { return false; }
		}

		public AcceptConversionOperatorEventHandler CallbackConversionOperator
		{
			set { _callback = value; }
		}

		#endregion
		#region Private methods

		/// <summary>
		/// With no callback set, every conversion operator is accepted.
		/// </summary>
		private Boolean collectorCallbackConversionOperator(String stConversionOperator)
		{
			if(_callback != null)
				return _callback(stConversionOperator);
			else
				return true;
		}

		#endregion
	}

	#endregion
	#region LabelsInputAssistantCategory

	/// <summary>
	/// Category listing the jump labels of the POU given by objectGuid; the collected list is
	/// cached on the instance.
	/// </summary>
	[TypeGuid("{491054F1-852B-4fbe-B724-C1F05AE81B9E}")]
	public class LabelsInputAssistantCategory : ILabelsInputAssistantCategory
	{
		#region Private variables

		private String							m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LabelsCategory");
		private AcceptLabelEventHandler			_callback = null;
		/// <summary>
		/// Filled once and then reused by later calls, even when they pass another project handle
		/// or object guid; it stays null while the lookup fails, so the next call tries again.
		/// </summary>
		private LList<IInputAssistantItem>		_itemList = null;

		#endregion
		#region Overriden virtual methods

		public Boolean IsEmpty(Int32 nProjectHandle, Guid objectGuid)
		{
			// IsEmpty runs the collection itself and reports true when the POU could not be
			// resolved or holds no labels.
			CollectItems(nProjectHandle, objectGuid);
			if(_itemList == null || _itemList.Count == 0)
				return true;
			else
				return false;
		}

		public Boolean GetFlag(CategoryFlags cfFlag)
		{
			return false;
		}

		public void SetFlag(CategoryFlags cfFlag, Boolean bSetTrue)
		{
		}

		public IInputAssistantItem[] GetItems(Boolean bStructuredView, Int32 nProjectHandle, Guid objectGuid)
		{
			CollectItems(nProjectHandle, objectGuid);
			// Returns null, not an empty array, when the POU could not be resolved; callers must
			// handle both.
			if(_itemList == null)
				return null;
			IInputAssistantItem[] itemArray = new IInputAssistantItem[_itemList.Count];
			_itemList.CopyTo(itemArray);
			return itemArray;
		}

		private void CollectItems(Int32 nProjectHandle, Guid objectGuid)
		{
			// Cached result: no second lookup once a list exists, including an empty one.
			if(_itemList != null)
				return;

			IPreCompileContext pcc;
			// The signature lookup also returns the precompile context; the cast throws
			// InvalidCastException if the language model manager does not implement
			// ILanguageModelManager21.
			ISignature sign = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).FindSignature(objectGuid, out pcc);
			if(pcc == null || sign == null)
				return;

			// The compiled POU comes from the same context that held the signature; without it
			// there is nothing to scan.
			ICompiledPOU cPOU = pcc.GetCompiledPOU(objectGuid);
			if(cPOU == null)
				return;

			ExpressionVisitor expressionVisitor = new ExpressionVisitor();

			// The label filter runs during this single collection, so a callback set after the
			// first collection has no effect on the cached list.
			_itemList = expressionVisitor.CollectLabels(cPOU, collectorCallbackLabels);
		}

		#endregion
		#region IInputAssistantCategory Properties

		public String Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		public Boolean EnableStructuredView
		{
			get { return false; }
		}

		#endregion
		#region IInputAssistantCategory2 Properties

		public Boolean Sorted
		{
			get { return false; }
		}

		public AcceptLabelEventHandler CallbackLabel
		{
			set { _callback = value; }
		}

		#endregion
		#region Private methods

		/// <summary>
		/// With no callback set, every label statement is accepted.
		/// </summary>
		private Boolean collectorCallbackLabels(ILabelStatement labelStmt)
		{
			if(_callback != null)
				return _callback(labelStmt);
			else
				return true;
		}

		#endregion
	}

	#endregion
	#region IntelliSenseBuilder

	/// <summary>
	/// Builds IntelliSense completions for an access path by asking every configured category and
	/// merging what their items contribute.
	/// </summary>
	[TypeGuid("{DA319510-D724-48b0-8081-EEF7095DF53D}")]
	public class IntelliSenseBuilder : IIntelliSenseBuilder
	{
		#region Private variables

		/// <summary>
		/// Must be set through Categories before GetItems; while it is null, GetItems returns null.
		/// </summary>
		IInputAssistantCategory[]	_categories			= null;
		/// <summary>
		/// Recreated on every GetItems call and handed to each category that implements
		/// IBuidInInputAssistantCategory.
		/// </summary>
		InputAssistantScope         _assistantScope     = null;

		/// <summary>
		/// Matches a bracketed index so it can be collapsed to empty brackets before items compare
		/// the path.
		/// </summary>
		private static readonly System.Text.RegularExpressions.Regex s_regexIndexAccess = new System.Text.RegularExpressions.Regex(@"[\[][^\]+[^\[]+[\]]");
		#endregion
		#region Constructor

		#endregion
		#region IIntelliSenseBuilder 

		public IInputAssistantCategory[] Categories
		{
			set { _categories = value; }
		}

		public IInputAssistantItem[] GetItems(
			String stAccessPath,
			Int32 nProjectHandle,
			Guid objectGuid)
		{
			// Null result, not an empty array, when no categories are set or no path is given.
			if(_categories == null || stAccessPath == null)
				return null;

            // Built before the loop so every built-in category in this call shares the same scope.
            _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);

			// Index expressions are normalized, so an access path such as arr[i].x becomes
			// arr[].x.
			String stAccessPathReplaced = s_regexIndexAccess.Replace(stAccessPath, "[]");
							
			// -- Walk over all existing categories and sources in order to determine IntelliSense-items
			Dictionary<String, IInputAssistantItem>	hashKeywords	= new Dictionary<String, IInputAssistantItem>(); 
			IInputAssistantCategory2				category2;
			IInputAssistantItem[]					items1;

			foreach(IInputAssistantCategory category in _categories)
			{
				// Only categories implementing IInputAssistantCategory2 get the IntelliSense flag;
				// it is switched on just for this GetItems call and off right after, so ordinary
				// listings are unaffected.
				category2 = (category as IInputAssistantCategory2);
				if(category2 != null)
					category2.SetFlag(CategoryFlags.IntelliSense, true);

                // set the scope for the categories...
                if (category is IBuidInInputAssistantCategory)
                {
                    ((IBuidInInputAssistantCategory)category).AssistantScope = _assistantScope;
                }

				// Always requests the structured view.
				items1 = category.GetItems(true, nProjectHandle, objectGuid);

				if(category2 != null)
					category2.SetFlag(CategoryFlags.IntelliSense, false);

				// A category may return null, for example the label category when the POU cannot
				// be resolved.
				if(items1 == null)
					continue;

				foreach(IInputAssistantItem item1 in items1)
				{
					// Items that do not implement IInputAssistantItem2 contribute nothing.
					IInputAssistantItem2 item2 = (item1 as IInputAssistantItem2);

					if(item2 == null)
						continue;

					// Each item adds its own matches for the normalized path to the shared
					// dictionary, so entries from different categories that use the same key
					// collapse into one.
					item2.AddIntelliSenseItems(stAccessPathReplaced, hashKeywords);
				}
			}

			// copy dictionary to array
			IInputAssistantItem[] iAssistantItemArray = new IInputAssistantItem[hashKeywords.Count];
			// The result follows the dictionary's value order, not the order of the categories.
			hashKeywords.Values.CopyTo(iAssistantItemArray, 0);
			return iAssistantItemArray;
		}


		#endregion


	}
	#endregion

	#region from here View on LibraryMgr - Compatibility!

	#region SignatureInputAssistantCategoryBase

	/// <summary>
	/// Shared base for signature categories; an instance acts both as the category and as the
	/// selector passed to Common.CollectSignatures, which reads its flags, handle, guid and
	/// callback back through this.
	/// </summary>
	public abstract class SignatureInputAssistantCategoryBase : IInputAssistantCategory2, ISelector
	{
		#region Private variables

		/// <summary>
		/// Selects the side: true accepts only signatures from contexts with a library path, false
		/// only those without one.
		/// </summary>
		private	Boolean								_bLibrary						= false;
		private	Operator							_pouType;
		private	String								m_stName;
		private	SelectorFlags						_sfFlags;
		private	PreCompileContextWalker				_walker							= null;
		/// <summary>
		/// Stay at -1 and Guid.Empty until the first GetItems call stores real values.
		/// </summary>
		private	Int32								_nProjectHandle					= -1;
		private	Guid								_objectGuid						= Guid.Empty;

		#endregion
		#region Constructor

		protected SignatureInputAssistantCategoryBase(Boolean bLibrary, Boolean bTopLevelSignaturesOnly, Operator pouType)
		{
			_bLibrary = bLibrary;
			SetFlag(SelectorFlags.TopLevelSignaturesOnly, bTopLevelSignaturesOnly);
			_pouType = pouType;
			// The resource key is the runtime class name, so each subclass needs its own string
			// entry.
			m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name);
		}

		#endregion
		#region Overriden virtual methods

		public IInputAssistantItem[] GetItems(Boolean bStructuredView, Int32 nProjectHandle, Guid objectGuid)
		{
			// View flag, handle and guid are stored before collecting because CollectSignatures
			// reads them back from this instance.
			SetFlag(SelectorFlags.StructuredView, bStructuredView);
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;

			return Common.CollectSignatures(this, true, null);
		}

		#endregion
		#region IInputAssistantCategory Properties

		public IInputAssistantCategory2 Category { get { return this; } }

		/// <summary>
		/// All bits of sfFlag must be set; a zero mask is always true.
		/// </summary>
		public Boolean GetFlag(SelectorFlags sfFlag) { return ((_sfFlags & sfFlag) == sfFlag); }
		public void SetFlag(SelectorFlags sfFlag, Boolean bSetTrue) { if(bSetTrue) _sfFlags |= sfFlag; else _sfFlags &= ~sfFlag; }

		/// <summary>
		/// Category flags are ignored, so the IntelliSense toggle made by IntelliSenseBuilder has
		/// no effect here.
		/// </summary>
		public Boolean GetFlag(CategoryFlags cfFlag) { return false; }
		public void SetFlag(CategoryFlags cfFlag, Boolean bSetTrue) { }


		public String Name { get { return m_stName; } set { m_stName = value; } }
		public Boolean EnableStructuredView { get { return true; } }
		#endregion
		#region IInputAssistantCategory2 Properties

		public Boolean Sorted { get { return true; } }

		#endregion

		#region IInputAssistantSeletor Properties

		public Boolean IsEmpty(Int32 nProjectHandle, Guid objectGuid) { return false; }

		#endregion
		#region IForCompatibility Properties

		public Boolean EnableWithArguments { get { return true; } }

		#endregion
		#region Callback signatures

		/// <summary>
		/// Signature filter used during collection, checked in order: general check, library or
		/// project side, children of a class or datatype, then POU type.
		/// </summary>
		private Boolean Callback(IPreCompileContext pcc, ISignature signature, ISignature signParent)
		{
			if(pcc == null)
				throw new ArgumentNullException("pcc");
			if(signature == null)
				throw new ArgumentNullException("signature");

			// -- Checks

			if(!Common.Check(signature))
				return false;
				
			// -- Check the Library
			if(_bLibrary)
			{
				// Library mode rejects contexts with a null or empty library path; project mode
				// below rejects any non-empty path.
				if(pcc.LibraryPath == null || pcc.LibraryPath.Length == 0)
					return false;
			}
			else
			{
				if(pcc.LibraryPath != null && pcc.LibraryPath.Length > 0)
					return false;
			}

			// -- Accept the children of a class or datatype [Compatibility]
			if(signParent != null)
			{
				// Methods, class variables and structs under a CLASS or DATATYPE parent are
				// accepted whatever _pouType is.
				if(signParent.POUType == Operator.CLASS ||
				   signParent.POUType == Operator.DATATYPE)
				{
					if(signature.POUType == Operator.PPU_METHOD ||
						signature.POUType == Operator.VAR_CLASS ||
						signature.POUType == Operator.STRUCT)
						return true;
				}
			}

			// -- Check the Operator [Compatibility]
			if(signature.POUType != _pouType && !(_pouType == Operator.METH && signature.GetFlag(SignatureFlag.MethodInterfaceOnly)))
				return false;

			// Reached only when the POU type equals _pouType, or when _pouType is METH and the
			// signature carries MethodInterfaceOnly.
			return true;
		}

		#endregion
		#region IEnumSignaturesToExclude Members 

		public PreCompileContextWalker Walker
		{
			get { return _walker; }
			set { _walker = value; }
		}

		public Common.CollectSignaturesCallback signatureCallback
		{
			// Each read creates a new delegate bound to this instance's Callback.
			get { return new Common.CollectSignaturesCallback(Callback); }
		}

		/// <summary>
		/// No variable or sub-signature filter: this selector decides by signatures only.
		/// </summary>
		public Common.CollectVariablesCallback variableCallback
		{
			get { return null; }
		}

		public Common.CollectSubSignaturesCallback subSignatureCallback
		{
			get { return null; }
		}

		public Int32 nProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid objectGuid
		{
			get { return _objectGuid; }
		}

		public List<Type> typesToExclude
		{
			get { return null; }
		}

		public TypeClass[] typeClasses
		{
			get { return null; }
		}
		#endregion
	}

	#endregion
	#region ScalarVariables

	/// <summary>
	/// Base for scalar-variable categories: collects variables, regroups them into a tree and keeps
	/// project or library branches according to the virtual switches below.
	/// </summary>
	public class ScalarVariablesInputAssistantCategoryBase : IInputAssistantCategory2, ISelector
	{
		#region Protected variables

		/// <summary>
		/// Default name; subclasses overwrite it in their constructors.
		/// </summary>
		protected String							m_stName						= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ScalarVariables");
		protected SelectorFlags						_sfFlags;
		private PreCompileContextWalker _walker;
		/// <summary>
		/// Hold the values of the latest GetItems call so the collector can read them through
		/// nProjectHandle and objectGuid.
		/// </summary>
		protected Int32 _nProjectHandle = -1;
		protected Guid _objectGuid = Guid.Empty;
		#endregion
		#region IInputAssistantCategory Properties

		public String Name { get { return m_stName; } set { m_stName = value; } }

		public IInputAssistantCategory2 Category { get { return this; } }

		public Boolean GetFlag(SelectorFlags sfFlag) { return ((_sfFlags & sfFlag) == sfFlag); }
		public void SetFlag(SelectorFlags sfFlag, Boolean bSetTrue) { if(bSetTrue) _sfFlags |= sfFlag; else _sfFlags &= ~sfFlag; }

		public Boolean GetFlag(CategoryFlags cfFlag) { return false; }
		public void SetFlag(CategoryFlags cfFlag, Boolean bSetTrue) { }

		public Boolean EnableStructuredView { get { return true; } }

		#endregion
		#region IInputAssistantCategory2 Properties
		
		public Boolean IsEmpty(Int32 nProjectHandle, Guid objectGuid) { return false; }

		#endregion

		#region IForCompatibility Properties

		public Boolean EnableWithArguments { get { return true; } }

		#endregion

		#region IInputAssistantSeletor Properties

		public Boolean Sorted { get { return true; } }

		public PreCompileContextWalker Walker
		{
			get { return _walker; }
			set { _walker = value; }
		}

		#endregion
		#region Overriden virtual methods

		/// <summary>
		/// Pipeline: store view flag and context, collect, index type definitions, rebuild the
		/// tree, then filter by origin.
		/// </summary>
		public IInputAssistantItem[] GetItems(Boolean bStructuredView, Int32 nProjectHandle, Guid objectGuid)
		{
			SetFlag(SelectorFlags.StructuredView, bStructuredView);
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;

			VariableCategoriesCollectorBase collector = null;
            InputAssistantScope inputAssistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
            

			// The view flag chooses between a structured collector and a flat one; both share the
			// scope built just above.
			if (bStructuredView)
				collector = new StructuredVariableCategoriesCollector(this, inputAssistantScope);
			else
				collector = new FlatVariableCategoriesCollector(this, inputAssistantScope);
			
			collector.Walk();
			IInputAssistantItem[] preresults = collector.GetResult();

			// Filled by SearchDataTypes with METH and CLASS signature items keyed by upper-case
			// name, then read by BuildTree.
			Hashtable hashDutDefinitions = new Hashtable();
			SearchDataTypes(preresults, hashDutDefinitions);

			// With both Libraries and ProjectObjects false, as in this base class, FilterTree
			// keeps nothing and an empty array is returned.
			return FilterTree(BuildTree(preresults, hashDutDefinitions, ""));
		}
		#endregion
		#region Private/friend methods

		/// <summary>
		/// Filters out categories that are not assigned to the current
		/// Combination of sorting type library/project/all. 	
		/// Called from GetItems().
		/// </summary>
		/// <param name="items">an unfiltered tree</param>
		/// <returns>a filtered tree</returns>
		private IInputAssistantItem[] FilterTree(IInputAssistantItem[] items)
		{
            List<IInputAssistantItem> lstFiltered = new List<IInputAssistantItem>();

			foreach(IInputAssistantItem item in items)
			{
			    // Non-library items are kept only when ProjectObjects is true; library items only
			    // when Libraries is true, so a subclass with both true keeps every top-level item.
			    if (ProjectObjects && ! IsLibraryItem(item))
			    {
			        lstFiltered.Add(item);
			    }
                else if (Libraries && IsLibraryItem(item))
                {
                    lstFiltered.Add(item);
                }
			}

		    return lstFiltered.ToArray();
		}

        /// <summary>
        /// Indicates if the specified <paramref name="item"/> is a library item;
        /// </summary>
        /// <param name="item">the item to check</param>
        /// <returns><c>true</c> if library item, otherwise <c>false</c></returns>
        private bool IsLibraryItem(IInputAssistantItem item)
        {
            StructuringInputAssistantItem structuringItem = item as StructuringInputAssistantItem;
            // Namespace items always count as library items; structuring items only when their
            // Library flag is set.
            return (structuringItem != null && structuringItem.Library) || (item is NamespaceInputAssistantItem);
        }

	    /// <summary>
		/// Searches for Data Types in the complete tree given by the parameter 'preresults'.
		/// Called from GetItems().
		/// </summary>
		/// <param name="preresults">a tree to search in</param>
		/// <param name="hashDutDefinitions">hashtable as a result, please insert your method with an initialized hashtable</param>
		private void SearchDataTypes(IInputAssistantItem[] preresults,
			Hashtable hashDutDefinitions)
		{
			foreach(IInputAssistantItem item in preresults)
			{
				try
				{
					// Typed items are variables and are skipped; only untyped items can hold
					// definitions.
					if(item.Type != null)
						continue;
					if(item is ISignatureInputAssistantItem && (((ISignatureInputAssistantItem)item).Signature.POUType == Operator.METH ||
						((ISignatureInputAssistantItem)item).Signature.POUType == Operator.CLASS))
					{
						// Keyed by upper-case name, so lookups are case-insensitive; Hashtable.Add
						// throws on a duplicate key, the catch swallows it, and the first entry is
						// kept.
						hashDutDefinitions.Add(((SignatureInputAssistantItem)item).Signature.Name.ToUpperInvariant(), (ISignatureInputAssistantItem)item);
						continue;
					}
					// Other untyped items are searched recursively, but METH and CLASS items are
					// not descended into.
					SearchDataTypes(item.GetItems(), hashDutDefinitions);
				}
				catch { ; }
			}
		}

		/// <summary>
		/// Builds up the tree given by the parameter 'preresults'
		/// Called from GetItems().
		/// </summary>
		/// <param name="preresults">a tree to build up, generated by class SignatureCollector</param>
		/// <param name="hashDUTDefinitions"> hashtable containing type definitions</param>
		/// <param name="stQualifiesNameAddition">this is for dut internals</param>
		/// <returns>A new built up tree to get a different accessing behaviour</returns>
		private IInputAssistantItem[] BuildTree(IInputAssistantItem[] preresults,
			Hashtable hashDUTDefinitions, String stQualifiesNameAddition)
		{
            // Rebuilds the tree: signatures and derived-type variables get fresh copies with
            // rebuilt children, structuring and namespace groups are recreated, and items matching
            // no branch, such as METH or CLASS signatures, are dropped.
            ArrayList modifiedresult = new ArrayList();
			foreach(IInputAssistantItem item in preresults)
			{
				try
				{
					// First branch: any typed item, or a signature item whose POU type is neither
					// METH nor CLASS.
					if(item.Type != null ||
						(item is ISignatureInputAssistantItem &&
						((ISignatureInputAssistantItem)item).Signature.POUType != Operator.METH &&
						((ISignatureInputAssistantItem)item).Signature.POUType != Operator.CLASS))
					{
						try
						{
							if(item.Type == null)
							{
								// An untyped signature item is copied and its children rebuilt
								// with an empty prefix, so their qualified names start fresh.
								SignatureInputAssistantItem sigItem = (SignatureInputAssistantItem)item;
								SignatureInputAssistantItem newSigItem = new SignatureInputAssistantItem(
									null, sigItem.IAPreCompileContext, sigItem.Signature, null, sigItem.Name, sigItem.QualifiedName, sigItem.Selectable);
								foreach(IInputAssistantItem child in BuildTree(item.GetItems(), hashDUTDefinitions, ""))
									newSigItem.AddItem(child);
								modifiedresult.Add(newSigItem);
							}
							else if(item is VariableInputAssistantItem && ((VariableInputAssistantItem)item).Variable.Type.Class == TypeClass.DERIVED)
							{
								// A derived-type variable is expanded only if its type name was
								// indexed; otherwise it is dropped from the result.
								if(hashDUTDefinitions.Contains(item.Type.ToUpperInvariant()))
								{
									SignatureInputAssistantItem newItem =
										new SignatureInputAssistantItem(null, ((SignatureInputAssistantItem)hashDUTDefinitions[item.Type.ToUpperInvariant()]).IAPreCompileContext, ((SignatureInputAssistantItem)hashDUTDefinitions[item.Type.ToUpperInvariant()]).Signature, null, ((VariableInputAssistantItem)item).Name,  ((VariableInputAssistantItem)item).QualifiedName, false);
									Boolean bAccepted = false;
									// Children come from the indexed type definition and are
									// rebuilt with this variable's qualified name as prefix, so
									// nested types expand as well.
									foreach(IInputAssistantItem child in BuildTree(((InputAssistantItemBase)hashDUTDefinitions[item.Type.ToUpperInvariant()]).GetItems(), hashDUTDefinitions, ((VariableInputAssistantItem)item).QualifiedName))
									{
										if(child.Type == null)
											newItem.AddItem(child);
										else
										{
											VariableInputAssistantItem varItem = (VariableInputAssistantItem)child;
											// With item Main.inst and member x this gives
											// Main.inst.x; with a non-empty prefix P it becomes
											// P.inst.x.
											String stQualifiesName = item.QualifiedName + "." + varItem.Name;
											if(stQualifiesNameAddition.Length != 0)
												stQualifiesName = (stQualifiesNameAddition + "." + item.Name + "." + varItem.Name);

											InputAssistantItemBase newVarItem =	new VariableInputAssistantItem(
												varItem.IAPreCompileContext, varItem.Variable, varItem.Name,
												stQualifiesName,
												true, null, this, false);

											newItem.AddItem(newVarItem);
										}
										bAccepted = true;
									}
									// The expanded variable is added only if its type yielded at
									// least one child.
									if(bAccepted)
										modifiedresult.Add(newItem);
								}
							}
							else
								modifiedresult.Add(item);
						}
						catch
						{
							// If copying fails, the original item is kept unchanged instead of
							// being lost.
							modifiedresult.Add(item);
						}
						continue;
					}
					// Groups are recreated with their children rebuilt, passing the group's
					// qualified name as the prefix.
					if(item is StructuringInputAssistantItem ||
						item is NamespaceInputAssistantItem)
					{
						Boolean bAccepted = false;
                        IInputAssistantItem[] children = BuildTree(item.GetItems(), hashDUTDefinitions, item.QualifiedName);
                        // The library flag is carried over so FilterTree can still tell library
                        // groups from project groups.
                        Boolean library = (item is NamespaceInputAssistantItem ||
                            (item is StructuringInputAssistantItem && ((StructuringInputAssistantItem)item).Library));
						StructuringInputAssistantItem newItem = new StructuringInputAssistantItem(
							item.Name, (System.Drawing.Icon)item.Icon, library);
						foreach(IInputAssistantItem child in children)
						{
							if(child.Type == null)
								newItem.AddItem(child);
							else
							{
                                VariableInputAssistantItem variableChild = (VariableInputAssistantItem)child;
								String stQualifiesName = item.QualifiedName + "." + variableChild.Name;
								if(stQualifiesNameAddition.Length != 0)
									stQualifiesName = (stQualifiesNameAddition + "." + item.Name + "." + variableChild.Name);

                                VariableInputAssistantItem newVarItem = new VariableInputAssistantItem(
									variableChild.IAPreCompileContext, variableChild.Variable, variableChild.Name,
									stQualifiesName,
									true, null, this, false);

								newItem.AddItem(newVarItem);
							}
							bAccepted = true;
						}
						// Groups left without children are dropped.
						if(bAccepted)
							modifiedresult.Add(newItem);
					}
				}
				catch
				{
					// Any other failure keeps the original item.
					modifiedresult.Add(item);
				}
			}
			return (IInputAssistantItem[])modifiedresult.ToArray(typeof(IInputAssistantItem));
		}
	
		
		/// <summary>
		/// Variable filter used by the collector: decides which signatures are walked and which of
		/// their variables are accepted.
		/// </summary>
		private Boolean Callback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
		{
			if(pcc == null)
				throw new ArgumentNullException("pcc");
			if(signature == null)
				throw new ArgumentNullException("signature");

			if(!Common.Check(signature))
				return false;

			// Only function blocks, datatypes and, where accepted, functions are walked for variables.
			if(signature.POUType != Operator.FUNCTION_BLOCK && signature.POUType != Operator.DATATYPE && signature.POUType != Operator.FUNCTION)
				return false;

			// Functions are walked only when a subclass enables AcceptsFunctions.
			if(signature.POUType == Operator.FUNCTION && !AcceptsFunctions)
				return false;
			
			// A null variable means the signature itself is being checked, and it passed the tests
			// above.
			if(variable == null)
				return true;

			// [Compatibility]
			if(!TypeIsScalar(variable.Type) || VisibilityUtil.IsHiddenVariable(signature, variable, unchecked((GUIHidingFlags)0xFFFF0000000000F9)))
				return false;

			// Reached only for variables of a scalar type that are not hidden under the fixed
			// hiding mask.
			return true;
		}

		/// <summary>
		/// Checks the subclass's type-class filter first, then decides by class; an array is scalar
		/// when its base is, so an ARRAY OF ARRAY OF INT passes through two recursive calls.
		/// </summary>
		private Boolean TypeIsScalar(IType type)
		{
			if(!AcceptedTypeClass(type.Class))
				return false;

			Boolean isScalar;

			switch(type.Class)
			{
				//basetypes
				case TypeClass.BOOL:
				case TypeClass.BIT:
				case TypeClass.BYTE:
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.LWORD:
				case TypeClass.SINT:
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.LINT:
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.ULINT:
				case TypeClass.REAL:
				case TypeClass.LREAL:
				case TypeClass.TIME:
				case TypeClass.DATE_AND_TIME:
				case TypeClass.TIME_OF_DAY:
					isScalar = true;
					break;

				case TypeClass.DERIVED: //DUTs
					// Derived types count as scalar here so their variables survive collection;
					// BuildTree later expands them into members.
					isScalar = true;
					break;

				case TypeClass.ARRAY:
					isScalar = TypeIsScalar(((IArrayType)type).Base);
					break;

				default:
					isScalar = false;
					break;
			}
			return isScalar;
		}

		#endregion
		#region Virtuals

		/// <summary>
		/// Hook for subclasses to restrict type classes; the base accepts all of them.
		/// </summary>
		protected virtual Boolean AcceptedTypeClass(TypeClass tc)
		{
			return true;
		}

		/// <summary>
		/// Switches read by Callback and FilterTree; all are false in the base class.
		/// </summary>
		protected virtual Boolean AcceptsFunctions
		{
			get { return false; }
		}

		protected virtual Boolean Libraries
		{
			get { return false; }
		}

		protected virtual Boolean ProjectObjects
		{
			get { return false; }
		}

		#endregion
	    #region ISignatureInfo Members

	    /// <summary>
	    /// No signature filter: this selector filters through variableCallback only.
	    /// </summary>
	    public Common.CollectSignaturesCallback signatureCallback
	    {
	        get { return null; }
	    }

		//This property can be used by the client of the API to decide if a certain variable is
		//accepted regarding the needs of the client.
		public Common.CollectVariablesCallback variableCallback
		{
			// Each read creates a new delegate bound to this instance's variable filter.
			get { return new Common.CollectVariablesCallback(Callback); }
		}

		public Common.CollectSubSignaturesCallback subSignatureCallback
		{
			get { return null; }
		}

		public Int32 nProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid objectGuid
		{
			get { return _objectGuid; }
		}

	    public List<Type> typesToExclude
		{
			get { return null; }
		}

        public PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] typeClasses
        {
            get{return null;}
        }

	    #endregion
	}
	#endregion
	#region ScalarVariablesCategory

	/// <summary>
	/// Scalar variables from the project: keeps only non-library items.
	/// </summary>
	[TypeGuid("{68401363-67D5-40F8-A314-7FCD519BC9CE}")]
	public class ScalarVariablesProjectInputAssistantCategory : ScalarVariablesInputAssistantCategoryBase
	{
		#region Constructor

		public ScalarVariablesProjectInputAssistantCategory()
		{
			m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ScalarVariablesProject");
		}
		#endregion

		#region Overriden virtual methods

		protected override Boolean ProjectObjects
		{
			get { return true; }
		}

		#endregion
	}
	#endregion ScalarVariablesCategory
	#region ScalarVariablesLibrariesCategory

	/// <summary>
	/// Scalar variables from libraries: keeps only library and namespace items.
	/// </summary>
	[TypeGuid("{5FE32142-08E7-4AAF-9527-DB99283321FE}")]
	public class ScalarVariablesLibrariesInputAssistantCategory : ScalarVariablesInputAssistantCategoryBase
	{
		#region Constructor

		public ScalarVariablesLibrariesInputAssistantCategory()
		{
			m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ScalarVariablesLibraries");
		}
		#endregion

		#region Overriden virtual methods

		protected override Boolean Libraries
		{
			get { return true; }
		}

		#endregion
	}
	#endregion ScalarVariablesLibrariesCategory
	#region TraceVariables

	/// <summary>
	/// Trace variant: walks functions too and keeps both project and library branches.
	/// </summary>
	public class TraceVariableInputAssistantCategoryBase : ScalarVariablesInputAssistantCategoryBase
	{
		#region Public Overriden virtual methods

		protected override Boolean AcceptsFunctions
		{
			get { return true; }
		}

		protected override Boolean ProjectObjects
		{
			get { return true; }
		}

		protected override Boolean Libraries
		{
			get { return true; }
		}
		
		#endregion
	}

	/// <summary>
	/// Trace category with its own resource name; all behaviour comes from the trace base.
	/// </summary>
	[TypeGuid("{C9E63A55-4E27-4440-9F79-E1CBDF183D70}")]
	public class TraceVariableInputAssistantCategory : TraceVariableInputAssistantCategoryBase
	{
		#region Constructor

		public TraceVariableInputAssistantCategory()
		{
			m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TraceVariablesCategory");
		}
		#endregion
	}
	#endregion TraceVariables
	#endregion
}
