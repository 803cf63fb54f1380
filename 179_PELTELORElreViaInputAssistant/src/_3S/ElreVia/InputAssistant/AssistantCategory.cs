using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// This assistant category displays the variables of programs and global variable lists.
	/// </summary>
	[TypeGuid("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}")]
	public class WatchVariablesInputAssistantCategory : IWatchVariablesInputAssistantCategory
	{
		#region "Variables"
		private IInputAssistantItem[] _itemsStructured;
		private IInputAssistantItem[] _itemsFlat;
		private AcceptSignatureEventHandler _callbackSignature;
		private AcceptVariableEventHandler _callbackVariable;
		private List<Type> _typesToExclude;
		private ISignature _signCurrent;
		private PreCompileContextWalker _walker;
		private InputAssistantScope _assistantScope;
		
		string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WatchVariablesInputAssistantCategory");
		CategoryFlags _cfFlags = CategoryFlags.UseAsTab | CategoryFlags.ShowTooltip | CategoryFlags.SupportCodePreview |
			CategoryFlags.TopLevelSignaturesOnly | CategoryFlags.SupportedAttributes;
		SelectorFlags _sfFlags = SelectorFlags.TopLevelSignaturesOnly | SelectorFlags.UseStructuringNames;
		#endregion

		/// <summary>
		/// Ctor
		/// </summary>
		public WatchVariablesInputAssistantCategory()
		{
			_typesToExclude = new List<Type>();
			// Logic objects and folders are excluded from this category.
			_typesToExclude.Add(typeof(IPlcLogicObject));
			_typesToExclude.Add(typeof(IFolderObject));
		}

		/// <summary>
		/// Represents the scope context
		/// </summary>
		public InputAssistantScope AssistantScope
		{
			get { return _assistantScope; }
			set { _assistantScope = value; }
		}
		public IInputAssistantCategory2 Category { get { return this; } }
		#region IInputAssistantCategory2 Members

		/// <summary>
		/// Gets value of a selector flag
		/// </summary>
		/// <param name="sfFlag">Flag whose value shall be returned</param>
		/// <returns>Current value of the flag</returns>
		public bool GetFlag(SelectorFlags sfFlag)
		{
			// True only when every bit of the given mask is set; a mask of two flags with only one
			// set returns false.
			return ((_sfFlags & sfFlag) == sfFlag);
		}

		/// <summary>
		/// Sets value of a selector flag
		/// </summary>
		/// <param name="sfFlag">Flag to set</param>
		/// <param name="bSetTrue">True to set flag, or false if flag shall be removed</param>
		public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
		{
			if (bSetTrue)
				_sfFlags |= sfFlag;
			else _sfFlags &= ~sfFlag;
		}

		/// <summary>
		/// Gets value of a category flag
		/// </summary>
		/// <param name="cfFlag">Flag whose value shall be returned</param>
		/// <returns>Current value of the flag</returns>
		public bool GetFlag(CategoryFlags cfFlag)
		{
			return (_cfFlags & cfFlag) == cfFlag;
		}

		/// <summary>
		/// Sets value of a category flag
		/// </summary>
		/// <param name="cfFlag">Flag to set</param>
		/// <param name="bSetTrue">True to set flag, or false if flag shall be removed</param>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
			if (bSetTrue)
				_cfFlags |= cfFlag;
			else _cfFlags &= ~cfFlag;
		}
		#endregion
		#region IWatchVariablesInputAssistantCategory Members
		/// <summary>
		/// Language independent visible name of this category (gets into the assistant tabs)
		/// </summary>
		public string Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		/// <summary>
		/// Returns whether the category allows a structured view of the items
		/// </summary>
		public bool EnableStructuredView
		{
			get { return true; }
		}

		/// <summary>
		/// Returns whether the category is sorted
		/// </summary>
		public bool Sorted
		{
			get { return true; }
		}

		/// <summary>
		/// Checks whether the category is empty (it won't show up in that case)
		/// </summary>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			// If the input assistant scope is not set, create and set it.
			if (this._assistantScope == null)
			{
				this._assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
			}

			// IsEmpty always refreshes the current signature, while GetItems fetches it only when
			// none is held yet.
			_signCurrent = _assistantScope.GetSignature(objectGuid);
			// TestIfEmpty is set before collecting so the collection can run as an emptiness test;
			// GetItems clears it again.
			SetFlag(SelectorFlags.TestIfEmpty, true);
			IInputAssistantItem[] arr = Common.CollectSignatures(this, false, _assistantScope);
			return (arr.Length == 0);
		}

		/// <summary>
		/// Provides the items
		/// </summary>
		/// <param name="bStructuredView">Indicates, whether the requested items shall be returned as a hierarchical structure (i.e. group root) or all together</param>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// If the input assitant scope is not set, create and set it.
			if (this._assistantScope == null)
			{
				this._assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
			}

			// Get the singature of the current object.
			if (_signCurrent == null)
				_signCurrent = _assistantScope.GetSignature(objectGuid);

			// The view flag must be set before it is read below, since the collection reads this
			// category's flags.
			SetFlag(SelectorFlags.StructuredView, bStructuredView);
			SetFlag(SelectorFlags.TestIfEmpty, false);

			if (GetFlag(SelectorFlags.StructuredView))
			{
				// Structured and flat results are cached separately and each is built only once
				// per instance.
				if (_itemsStructured == null)
				{
					_itemsStructured = Common.CollectSignatures(this, true, _assistantScope);
				}
				return _itemsStructured;
			}
			else
			{
				if (_itemsFlat == null)
				{
					_itemsFlat = Common.CollectSignatures(this, false, _assistantScope);
				}
				return _itemsFlat;
			}
		}

		/// <summary>
		/// Sets the callback for signatures that shall be collected
		/// </summary>
		/// <remarks>This callback will only be called if the category is not shared (CategoryFlags::Shared). Otherwise the callback passed to the CollectSignature or CollectVariable method of the category instance will be called.</remarks>
		public AcceptSignatureEventHandler CallbackSignature
		{
			set { _callbackSignature = value; }
		}


		/// <summary>
		/// Sets the callback for variables that shall be collected
		/// </summary>
		/// <remarks>This callback will only be called if the category is not shared (CategoryFlags::Shared). Otherwise the callback passed to the CollectSignature or CollectVariable method of the category instance will be called.</remarks>
		public AcceptVariableEventHandler CallbackVariable
		{
			set { _callbackVariable = value; }
		}

		/// <summary>
		/// Gets notification by compiler, that next signature was found.
		/// </summary>
		/// <param name="pcc">Operator callback context (can only be used within the call for obtaining further information)</param>
		/// <param name="signature">Next signature</param>
		/// <param name="signParent">Parent signature - if signature represents a member variable</param>
		private bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent)
		{
			if (pcc == null)
				throw new ArgumentNullException("pcc");
			if (signature == null)
				throw new ArgumentNullException("signature");
			// A member is dropped when its parent fails the check, before the member itself is
			// looked at.
			if (signParent != null)
			{
				// Filter out the interface methods and function of the current pou to which the cursor is currently next.
				if (!Common.Check(signParent))
				{
					return false;
				}
			}
			
			if (!Common.Check(signature))
			{
				return false;
			}

			// Only programs and global variable lists are offered; every other POU type is
			// dropped.
			if (signature.POUType == Operator.PT_PROGRAM || 
				signature.POUType == Operator.PT_GVL)
			{
				if (signature.GetFlag(SignatureFlag.SF_Internal | SignatureFlag.SF_External))
				{
					return false;
				}
				// If the callback was set, then it will be called.
				if (_callbackSignature == null)
				{
					return true;
				}
				// Return the result of the own callback.
				return _callbackSignature(pcc, signature, signParent, _signCurrent);
			}

			return false;
		}

		/// <summary>
		/// Gets notification by compiler, that next variable was found.
		/// </summary>
		/// <param name="pcc">Operator callback context (can only be used within the call for obtaining further information)</param>
		/// <param name="signature">Signature/Variable list the variable belongs to</param>
		/// <param name="variable">The variable to process</param>
		/// <param name="signTopLevel">Top level signature - if variable represents a member of some function</param>
		private bool CollectorCallbackVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
		{
			if (pcc == null)
				throw new ArgumentNullException("pcc");
			if (signature == null)
				throw new ArgumentNullException("signature");
			if (variable == null)
				throw new ArgumentNullException("variable");
			
			if (!Common.Check(signature as ISignature6, variable, null))
			{
				return false;
			}
			// Variables created by a callback provider are never offered here.
			if (variable.GetFlag(VarFlag.FromCallback))
			{
				//Assistant for variables created by callback provider (e.g. Visu library)
				//not available at this position
				return false;
			}

			// From function blocks only POU-local variables are offered.
			if (signature.POUType == Operator.PT_FUNCTIONBLOCK && !variable.GetFlag(VarFlag.PouLocal))
			{
				//Only local FB variables are visible
				return false;
			}
			// Properties are dropped unless they carry the monitoring attribute.
			if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && 
				!variable.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING))
			{
				//Attribute 'monitoring' means: variable is exported via monitoring as userdefined variable,
				//so do not consider the properties for the input assistant
				return false;
			}

			// If the callback was set, then it will be called.
			if (_callbackVariable == null)
			{
				return true;
			}

			// Return the result of the own callback.
			return _callbackVariable(pcc, signature, variable, signTopLevel, _signCurrent);
		}

		/// <summary>
		/// walker to traverse through one device tree (not existing on gateways)
		/// </summary>
		public PreCompileContextWalker Walker
		{
			get { return _walker; }
			set { _walker = value; }
		}

		/// <summary>
		/// Callback for signature
		/// </summary>
		public Common.CollectSignaturesCallback signatureCallback
		{
			get { return new Common.CollectSignaturesCallback(this.CollectorCallbackSignature); }
		}

		/// <summary>
		/// Callback for variable
		/// </summary>
		public Common.CollectVariablesCallback variableCallback
		{
			get { return new Common.CollectVariablesCallback(this.CollectorCallbackVariable); }
		}

		/// <summary>
		/// Callback for subsignature
		/// </summary>
		public Common.CollectSubSignaturesCallback subSignatureCallback
		{
			// No sub-signature callback is used by this category.
			get { return null; }
		}


		public int nProjectHandle
		{
			// Always the primary project, regardless of the handle passed to IsEmpty or GetItems.
			get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }	
		}

		public Guid objectGuid
		{
			// This category reports no associated object.
			get { return Guid.Empty; }
		}
		/// <summary>
		/// Gets the list of types excluded from this category
		/// </summary>
		public List<Type> typesToExclude
		{
			get { return this._typesToExclude; }
		}

		public TypeClass[] typeClasses
		{
			get { return null; }
		}
		#endregion
	} // End of WatchVariablesInputAssistantCategory

	/// <summary>
	/// This assistant category displays the local and remote instance calls. 
	/// </summary>
	[TypeGuid( "{B06828CD-F400-4f26-AB61-EE945B3E0264}")]
	public class InstanceCallsInputAssistantCategory : IInstanceCallsInputAssistantCategory
	{
		InputAssistantCategoryBase _siacBase;

		AcceptSignatureEventHandler _callbackSignature;
		AcceptVariableEventHandler _callbackVariable;
		AcceptSubSignatureEventHandler _callbackSubSignature;
		string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstanceCallsCategory");
		CategoryFlags _cfFlags =
			CategoryFlags.UseAsTab | CategoryFlags.ShowTooltip |
			CategoryFlags.SupportCodePreview |
			CategoryFlags.TopLevelSignaturesOnly | CategoryFlags.SubSignaturesOnly;

		public InstanceCallsInputAssistantCategory()
		{
			_siacBase = new InputAssistantCategoryBase(this);
			_siacBase.typesToExclude = Common.TypesToExclude;
			_siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, true);
			_siacBase.callbackSignature = CollectorCallbackSignature;
			_siacBase.callbackVariable = CollectorCallbackVariable;

			_siacBase.SetFlag(SelectorFlags.InstanceCalls, true);
			_siacBase.callbackSubSignature = CollectorCallbackSubSignature;
			// Field initialisers run before this body, so this reads the initial category flags;
			// ShowAttached is not among them, so SubSignaturesOnly starts cleared.
			_siacBase.SetFlag(SelectorFlags.SubSignaturesOnly, GetFlag(CategoryFlags.ShowAttached));
		}
		#region IInstanceCallsInputAssistantCategory Members

		public string Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		public InputAssistantScope AssistantScope
		{
			get
			{
				return _siacBase.AssistantScope;
			}
			set
			{
				_siacBase.AssistantScope = value;
			}
		}

		public bool EnableStructuredView
		{
			get {
				return true;
			}
		}

		/// <summary>
		/// Returns whether the category is sorted
		/// </summary>
		public bool Sorted
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the flags for this category
		/// </summary>
		/// <param name="cfFlag">Specified one flag</param>
		public bool GetFlag(CategoryFlags cfFlag)
		{
			return (_cfFlags & cfFlag) == cfFlag;
		}

		/// <summary>
		/// Sets the flags for this category
		/// </summary>
		/// <param name="cfFlag">Specified one flag</param>
		/// <param name="bSetTrue">Set or remove the flag</param>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
			if (bSetTrue)
			{
				_cfFlags |= cfFlag;
			}
			else
			{
				_cfFlags &= ~cfFlag;
			}
		}

		/// <summary>
		/// Checks whether the category is empty (it won't show up in that case)
		/// </summary>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			return _siacBase.IsEmpty(nProjectHandle, objectGuid);
		}

		/// <summary>
		/// Provides the items
		/// </summary>
		/// <param name="bStructuredView">Indicates, whether the requested items shall be returned as a hierarchical structure (i.e. group root) or all together</param>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);
		}

		/// <summary>
		/// Sets the callback for signatures that shall be collected
		/// </summary>
		/// <remarks>This callback will only be called if the category is not shared (CategoryFlags::Shared). Otherwise the callback passed to the CollectSignature or CollectVariable method of the category instance will be called.</remarks>
		public AcceptSignatureEventHandler CallbackSignature
		{
			set { _callbackSignature = value; }
		}

		/// <summary>
		/// Sets the callback for variables that shall be collected
		/// </summary>
		/// <remarks>This callback will only be called if the category is not shared (CategoryFlags::Shared). Otherwise the callback passed to the CollectSignature or CollectVariable method of the category instance will be called.</remarks>
		public AcceptVariableEventHandler CallbackVariable
		{
			set { _callbackVariable = value; }
		}

		/// <summary>
		/// Sets the callback for sub signatures that shall be collected
		/// </summary>
		public AcceptSubSignatureEventHandler CallbackSubSignature
		{
			set { _callbackSubSignature = value; }
		}

		#endregion
		#region Callbacks
		/// <summary>
		/// Gets notification by compiler, that next signature is close to current cursor position
		/// </summary>
		/// <param name="pcc">Operator callback context (can only be used within the call for obtaining further informations)</param>
		/// <param name="signature">Next signature</param>
		/// <param name="signParent">Parent signature - if signature represents a member variable</param>
		/// <param name="dummy">Searched signature - to which the cursor is curretly next</param>
		private bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature dummy)
		{
			switch (signature.POUType)
			{
				case Operator.PT_FUNCTION:
				case Operator.PT_FUNCTIONBLOCK:
				case Operator.PT_METHOD:
					{
						// Functions, function blocks and methods are offered only when they are
						// the current object or its parent.
						if (signature.ObjectGuid == _siacBase.SignCurrent.ObjectGuid || 
							signature.ObjectGuid == _siacBase.SignCurrent.ParentObjectGuid)
						{
							if (_callbackSignature == null)
							{
								return true;
							}
							return _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);
						}
						
						break;
					}
				case Operator.PT_PROXY:
				case Operator.PT_PARAM:
					{
						// Proxies and parameter lists are offered only at top level relative to
						// the current signature.
						if (!AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false))
						{
							return false;
						}
						// if the callback was set, then it will be called
						if (_callbackSignature == null)
						{
							return true;
						}
						// return the result of the own callback
						return _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);
					}
				// Programs and global variable lists are always offered, subject only to the
				// external callback.
				case Operator.PT_PROGRAM:
				case Operator.PT_GVL:
					{
						// if the callback was set, then it will be called
						if (_callbackSignature == null)
						{
							return true;
						}
						// return the result of the own callback
						return _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);
					}
			}
			// all other signatures are not offered
			return false;
		}

		/// <summary>
		/// Gets notification by compiler, that next variable was found.
		/// </summary>
		/// <param name="pcc">Operator callback context (can only be used within the call for obtaining further informations)</param>
		/// <param name="signature">Signature/Variablelist the variable belongs to</param>
		/// <param name="variable">The variable to process</param>
		/// <param name="signTopLevel">Top level signature - if variable represents a member of some function</param>
		/// <param name="dummy">The variable to search for</param>
		private bool CollectorCallbackVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature dummy)
		{
			IType type = variable.Type;
			if (type == null)
				return false;
			// Variables without a type or with an unstructured type are never offered.
			if (!Common.IsStructured(type))
				return false;

			// Only structured types have an interesting substructure
			if (signature.POUType == Operator.PT_GVL || this.AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false))
			{
				// if the callback was set, then it will be called
				if (_callbackVariable == null)
					return true;
				// return the result of the own callback
				return _callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent);
			}

			// Any other variable is offered only when access to it is allowed.
			if(!Common.CheckAccess(signature, variable))
				return false;

			// if the callback was set, then it will be called
			if (_callbackVariable == null)
				return true;

			// return the result of the own callback
			return (_callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent));
		}

		/// <summary>
		/// Gets notification by compiler, that next sub-signature was found. 
		/// </summary>
		/// <param name="pcc">Operator callback context (can only be used within the call for obtaining further informations)</param>
		/// <param name="signature">Normal signature</param>
		/// <param name="signSub">Attached signature</param>
		private bool CollectorCallbackSubSignature(IPreCompileContext pcc, ISignature signature, ISignature signSub)
		{
			// Sub-signatures are dropped when their normal signature fails the check.
			if (!Common.Check(signature))
			{
				return false;
			}
			if(_callbackSubSignature == null)
				return true;
			return _callbackSubSignature(pcc, signature, signSub);
		}
		#endregion
	} // End of InstanceCallsInputAssistantCategory


	/// <summary>
	/// This assistant category displays the input assistant parameters.
	/// </summary>
	[TypeGuid("{4E3D7936-AB2B-4cfc-ACFB-45F33F350485}")]
	public class ParameterInputAssistantCategory : IInputAssistantCategory2
	{
		string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ParameterCategory");
		CategoryFlags m_flags;
		LList<IInputAssistantItem> m_alItems;
		private static IScanner s_scanner =
			APEnvironment.LanguageModelMgr.CreateScanner(
			"",
			false,
			false,
			false,
			false);

		private static IParser3 s_parser =
			APEnvironment.LanguageModelMgr.CreateParser(s_scanner) as IParser3;


		public ParameterInputAssistantCategory()
		{
			// The category starts suspended, and no parameter direction flag is set.
			m_flags = CategoryFlags.UseAsTab | CategoryFlags.ShowTooltip | CategoryFlags.SupportsParameters | CategoryFlags.Suspended;
		}

		#region IInputAssistantCategory2 Members
		/// <summary>
		/// Language independent visible name of this category (gets into the assistant tabs)
		/// </summary>
		public string Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		/// <summary>
		/// Returns whether the category allows a structured view of the items
		/// </summary>
		public bool EnableStructuredView
		{
			get { return false; }
		}

		/// <summary>
		/// Returns whether the category is sorted
		/// </summary>
		public bool Sorted
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the flags for this category
		/// </summary>
		/// <param name="cfFlag">Specified one flag</param>
		public bool GetFlag(CategoryFlags cfFlag)
		{
			return (cfFlag & m_flags) == cfFlag;
		}

		/// <summary>
		/// Sets the flags for this category
		/// </summary>
		/// <param name="cfFlag">Specified one flag</param>
		/// <param name="bSetTrue">Set or remove the flag</param>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
			if (bSetTrue)
				m_flags |= cfFlag;
			else m_flags &= ~cfFlag;
		}

		/// <summary>
		/// Checks whether the category is empty (it won't show up in that case)
		/// </summary>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		/// <returns>True if empty, else false</returns>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			// Every active category that appears here should
			// have some parameters.
			return false;
		}


		/// <summary>
		/// Provides the items
		/// </summary>
		/// <param name="bStructuredView">Indicates, whether the requested items shall be returned as a hierarchical structure (i.e. group root) or all together</param>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// Plain text with no associated object has no device, so nothing is offered.
			if (objectGuid == Guid.Empty)
				return null;

			Guid gdDev = GetDeviceGuid(nProjectHandle, objectGuid);
			if (gdDev == Guid.Empty)
				return null;

			IMetaObject metaDev = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdDev);
			if (metaDev == null)
				return null;

			IDeviceObject dev = metaDev.Object as IDeviceObject;
			// Parameters are read through the I/O provider interface, so a device that does not
			// implement it yields no items.
			if (dev == null || !(dev is IIoProvider))
				return null;

			// The item list is built on the first call that reaches a device and is reused by
			// later calls on this instance.
			if (m_alItems == null)
			{
				m_alItems = new LList<IInputAssistantItem>();
				AddParameters(null, dev, (IIoProvider)dev, m_alItems);
			}
					
			// An empty result is reported as null rather than as an empty array.
			return m_alItems.Count == 0 ? null : Fun.ToArr(m_alItems);
		}



		private void AddParameters(DeviceInputAssistantItemNonUnique itemDevice, IDeviceObject devParent, IIoProvider ioProvider, LList<IInputAssistantItem> alItems)
		{
			Debug.Assert(ioProvider != null);
			AddParameterSet(itemDevice, devParent, ioProvider, alItems);

			foreach (IIoProvider child in ioProvider.Children)
			{
				// A child whose meta object is not a device, for example a connector, keeps the
				// parent device, and its parameters are added under the parent's node.
				IDeviceObject devChild = devParent;

				IMetaObject metaChildIoProvider = child.GetMetaObject();
				if(typeof(IDeviceObject).IsAssignableFrom(metaChildIoProvider.Object.GetType()))
				    devChild = (IDeviceObject)metaChildIoProvider.Object;
				
				DeviceInputAssistantItemNonUnique itemModule = itemDevice;
				// A new module node is created only when the child resolves to a different device
				// object; it goes under the current device node, or at top level when there is
				// none.
				if (devParent != devChild)
				{
					string stModuleName = devChild.MetaObject.Name;
					itemModule = new DeviceInputAssistantItemNonUnique(stModuleName, stModuleName);

					if (itemDevice != null)
						itemDevice.AddItem(itemModule);
					else
						alItems.Add(itemModule);
				}
				
				// Recursion descends through the whole provider tree, so modules of modules are
				// added too.
				AddParameters(itemModule, devChild, child, alItems);
			}
		}



		private void AddParameterSet(DeviceInputAssistantItemNonUnique itemDevice, IDeviceObject devParent, IIoProvider ioProvider, LList<IInputAssistantItem> alItems)
		{
			IParameterSet ps = ioProvider.ParameterSet;
			if (ps == null)
				return;

			int iProj = devParent.MetaObject.ProjectHandle;
			Guid gdDev = devParent.MetaObject.ObjectGuid;
			// The connector id stays null when the provider is not a connector.
			int? iConnectorId = null;
			if (ioProvider is IConnector)
				iConnectorId = ((IConnector)ioProvider).ConnectorId;

			uint uiModuleType = 0;
			uint uiInstance = 0;
			// Module type and instance stay 0 unless the provider sets them.
			ioProvider.GetModuleAddress(ref uiModuleType, ref uiInstance);
			
			foreach (IParameter param in ps)
			{
				// A parameter is offered only when it is suitable, is downloaded and its channel
				// type matches the selected direction.
				if (Check(param) && param.Download && ChannelTypeMatches(param.ChannelType))
				{
					// A top-level parameter starts a path of one element; sub-items extend this
					// path.
					IDataElement4[] ade = new IDataElement4[]{(IDataElement4)param} ;
					ParameterInputAssistantItem item = new ParameterInputAssistantItem(iProj, gdDev, ade, iConnectorId, param.Id, uiModuleType, uiInstance);
					if (itemDevice != null)
						itemDevice.AddItem(item);
					else
						alItems.Add(item);
					if (param.HasSubElements)
					{
						// Sub-items keep the parameter id of their top-level parameter and differ
						// only in their element path.
						AddSubItems(iProj, gdDev, item, iConnectorId, param.Id, uiModuleType, uiInstance, ade);
					}
				}
			} //end foreach param
		}

		
		
		private static void AddSubItems(int nProj, Guid gdDev, ParameterInputAssistantItem itemBase, int? iConnectorId, long lId, uint uiModuleType, uint uiInstance, IDataElement4[] elemPath)
		{
			IDataElement elem = itemBase.DataElement as IDataElement4;
			
			foreach (IDataElement4 child in elem.SubElements)
			{
				if(Check(child))
				{
					// Each child gets a fresh path array, so siblings never share or overwrite
					// each other's path.
					IDataElement4[] path = ArrayAdd<IDataElement4>(elemPath, child);
					ParameterInputAssistantItem itemChild = new ParameterInputAssistantItem(nProj, gdDev, path, iConnectorId, lId, uiModuleType, uiInstance);
					itemBase.AddItem(itemChild);
					// Recursion continues only while an accepted child has sub-elements of its
					// own.
					if (((IDataElement)child).SubElements.Count > 0)
					{
						AddSubItems(nProj, gdDev, itemChild, iConnectorId, lId, uiModuleType, uiInstance, path);
					}
				} //end if param subelement can be downloaded
			} //end foreach child
		}



		/// <summary>
		/// Returns a new array consisting of the given array with the item appended
		/// </summary>
		private static T[] ArrayAdd<T>(T[] orgArr, T t)
		{
			// The copy is one longer than the source; for a path of 2 elements the result holds
			// those 2 plus the new one, 3 in total.
			T[] newArr = new T[orgArr.Length+1];
			orgArr.CopyTo(newArr, 0);
			newArr[orgArr.Length] = t;
			return newArr;
		}



		/// <summary>
		/// Determines whether an item is suitable.
		/// </summary>
		/// <example>An item's data type cannot be of extended style.</example>
		private static bool Check(IDataElement elem)
		{
			if (!elem.HasSubElements)
			{
				long cBits = elem.GetBitSize();
				// A leaf element is accepted only with a bit size from 1 to 64 inclusive; 0,
				// negative or anything wider, such as 65, is rejected before its type string is
				// parsed.
				if (cBits <= 0 || cBits > 64)
					return false;
				// Enumerations are accepted without parsing their type string.
				if (elem.IsEnumeration)
					return true;
				string stType = elem.GetTypeString();
				if (String.IsNullOrEmpty(stType))
					return false;

				//Parser borrowed basically from PreCompiler project
				s_scanner.Initialize(stType);
		        ICompiledType compType = s_parser.ParseTypeDeclaration();
				if (compType == null)
					return false;
				TypeClass tc = compType.Class;
				// Strings, arrays, parameter lists, user-defined types and unknown classes are
				// rejected; every other type class is accepted.
				switch (tc)
				{
					case TypeClass.TC_STRING:
					case TypeClass.TC_WSTRING:
					case TypeClass.TC_ARRAY:
					case TypeClass.TC_PARAMS:
					case TypeClass.TC_USERDEF:
					case TypeClass.TC_NONE:
						return false;
					default:
						return true;
				}
			}
			// An element with sub-elements is accepted as soon as any one of them passes, checked
			// recursively, so a structure with a single usable leaf is still offered.
			return Fun.Exists(Fun.Cast<IDataElement>(elem.SubElements), Check);
		}



		private bool ChannelTypeMatches(ChannelType channelType)
		{
			// An input channel is offered only while ParametersOutput is set, and every other
			// channel type only while ParametersInput is set.
			if (channelType == ChannelType.INPUT)
				return GetFlag(CategoryFlags.ParametersOutput);
			else
				return GetFlag(CategoryFlags.ParametersInput);
		}



		private static Guid GetDeviceGuid(int nProjectHandle, Guid guid)
		{
			IMetaObject metaThis = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
			if (metaThis == null)
				return Guid.Empty;
			// When the object itself is a device, its own guid is returned.
			if (metaThis.Object is IDeviceObject)
				return metaThis.ObjectGuid;

			// Otherwise the parents are walked upward until a device is found.
			IMetaObject metaUp = APEnvironment.ObjectMgr.GetObjectToRead(metaThis.ProjectHandle, metaThis.ParentObjectGuid);
			while (metaUp != null && metaUp.Object != null)
			{
				if (metaUp.Object is IDeviceObject)
					return metaUp.ObjectGuid;
				metaUp = APEnvironment.ObjectMgr.GetObjectToRead(metaUp.ProjectHandle, metaUp.ParentObjectGuid);
			}
			return Guid.Empty;
		}

		#endregion
	}

	/// <summary>
	/// Category showing declaration keywords. No callback function for structured view supported.
	/// </summary>
	[TypeGuid("{0A22A7C4-8378-4a21-8130-107BE8A70D91}")]
	public class DeclarationKeywordsInputAssistantCategory : IDeclarationKeywordsInputAssistantCategory
	{
		#region Private Variables
		AcceptOperatorEventHandler _callbackOperator;
		#endregion
		#region IInputAssistantCategory2 implementation
		/// <summary>
		/// Checks whether the category is empty (it won't show up in that case)
		/// </summary>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			return false;
		}

		/// <summary>
		/// Provides the items
		/// </summary>
		/// <param name="bStructuredView">Indicates, whether the requested items shall be returned as a hierarchical structure (i.e. group root) or all together</param>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// Collect privative keywords
			LList<IInputAssistantItem> alItems = Common.CollectKeywords(IECLanguage.IL, new Common.CollectOperatorsCallback(this.CollectorCallbackKeyword));
			// Collect ordinary operators
			alItems.AddRange(Common.CollectOperators(IECLanguage.IL, new Common.CollectOperatorsCallback(this.CollectorCallbackKeyword), GetFlag(CategoryFlags.ExpertMode)));
			IInputAssistantItem[] arr = new IInputAssistantItem[alItems.Count];
			alItems.CopyTo(arr);
			return arr;
		}

		/// <summary>
		/// Gets the flag for this category
		/// </summary>
		/// <param name="cfFlag">Specified one flag</param>
		public bool GetFlag(CategoryFlags cfFlag)
		{
            // "Will never support hierarchy"
			return false;
		}

		/// <summary>
		/// Sets the flag for this category
		/// </summary>
		/// <param name="cfFlag">Specified one flag</param>
		/// <param name="bSetTrue">Set or remove the flag</param>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
            // No flags are taken into account for this category so far
		}
		#endregion
		string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KeywordsCategory");
		#region IKeywordsInputAssistantCategory Members

		/// <summary>
		/// Language independent visible name of this category
		/// </summary>
		public string Name
		{
			get
			{
				return m_stName;
			}
			set
			{
				m_stName = value;
			}
		}

		/// <summary>
		/// Returns whether the category allows a structured view of the items
		/// </summary>
		public bool EnableStructuredView
		{
			get { return false; }
		}

		/// <summary>
		/// Returns whether the category is sorted
		/// </summary>
		public bool Sorted
		{
			get { return false; }
		}

		/// <summary>
		/// Sets the callback for operators that shall be collected
		/// </summary>
		public AcceptOperatorEventHandler CallbackOperator
		{
			set { _callbackOperator = value; }
		}
		#endregion
		#region private methods
		/// <summary>
		/// Called when next operator is found
		/// </summary>
		private bool CollectorCallbackKeyword(Operator op, string stOperator)
		{
			// Return is never offered in this category.
			if(op == Operator.Return)
				return false;//Return does not action category should be only for declaration
			if( _callbackOperator != null)
			{
				return _callbackOperator(op, stOperator);
			}
			return true;
		}
		#endregion
	}

	/// <summary>
	/// Category showing keywords for ST implementation
	/// </summary>
	[TypeGuid("{8CE8AE5C-8702-49e1-B826-77E806A95C31}")]
	public class STImplementationKeywordsInputAssistantCategory : ISTImplementationKeywordsInputAssistantCategory
	{
		#region Private Variables
		AcceptOperatorEventHandler _callback;
		private CategoryFlags _cfFlags;
		#endregion
		#region #region IInputAssistantCategory2 implementation
		/// <summary>
		/// Checks whether the category is empty (it won't show up in that case)
		/// </summary>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			return false;
		}

		/// <summary>
		/// Gets the flag for this category
		/// </summary>
		/// <param name="cfFlag">Specified one flag</param>
		public bool GetFlag(CategoryFlags cfFlag)
		{
			return ((_cfFlags & cfFlag) == cfFlag);
		}

		/// <summary>
		/// Sets the flag for this category
		/// </summary>
		/// <param name="cfFlag">Specified one flag</param>
		/// <param name="bSetTrue">Set or remove the flag</param>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
			if (bSetTrue)
				_cfFlags |= cfFlag;
			else
				_cfFlags &= ~cfFlag;
		}

		/// <summary>
		/// Provides the items
		/// </summary>
		/// <param name="bStructuredView">Indicates, whether the requested items shall be returned as a hierarchical structure (i.e. group root) or all together</param>
		/// <param name="nProjectHandle">Project from which information are requested</param>
		/// <param name="objectGuid">Guid of object to which the cursor is currently next (0 = plain text document with no association)</param>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// Collect ordinary operators
			LList<IInputAssistantItem> item = Common.CollectOperators(IECLanguage.ST, new Common.CollectOperatorsCallback(CollectorCallbackKeyword), GetFlag(CategoryFlags.ExpertMode));
			// With OnlyOperators set, only operators are returned and keywords are skipped.
			if(!GetFlag(CategoryFlags.OnlyOperators))
			{
				// Collect privative keywords
				item.AddRange(Common.CollectKeywords(IECLanguage.ST, new Common.CollectOperatorsCallback(CollectorCallbackKeyword)));
			}
			IInputAssistantItem[] arr = new IInputAssistantItem[item.Count];
			item.CopyTo(arr);
			return arr;
		}
		#endregion
		string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KeywordsCategory");
		#region IKeywordsInputAssistantCategory Members

		/// <summary>
		/// Language independent visible name of this category
		/// </summary>
		public string Name
		{
			get
			{
				return m_stName;
			}
			set
			{
				m_stName = value;
			}
		}

		/// <summary>
		/// Returns whether the category allows a structured view of the items
		/// </summary>
		public bool EnableStructuredView
		{
			get { return false; }
		}

		/// <summary>
		/// Returns whether the category is Sorted
		/// </summary>
		public bool Sorted
		{
			get { return false; }
		}

		/// <summary>
		/// Sets the callback for operators that shall be collected
		/// </summary>
		public AcceptOperatorEventHandler CallbackOperator
		{
			set { _callback = value; }
		}
		#endregion
		#region private methods
		/// <summary>
		/// Called when next operator is found
		/// </summary>
		private bool CollectorCallbackKeyword(Operator op, string stOperator)
		{
			// Without an external callback every operator is accepted.
			if( _callback != null)
			{
				return _callback(op, stOperator);
			}
			return true;
		}
		#endregion
	}
} // End of namespace
