/*
 * Holds the state of a variable-declaration dialog (scope, name, type, initial value, address,
 * comment and flags) and writes that declaration into a chosen object of the primary project. One
 * of the Initialize overloads fills the fields from a declaration info, from an existing
 * identifier, or with defaults. Every change to Scope or Persistent rebuilds the list of objects
 * that can take the variable and picks the selection again. GetItemError checks each part against
 * the selected object's embedded declaration part. Apply requires every check to pass, then either
 * hands an add, rename or move to the Refactoring helpers or edits the declarations directly, and
 * finally opens the target's editor and returns every object it opened for modification to the
 * object manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Interface zur Variablendeklaration
	/// </summary>
	[TypeGuid("{3974FBFC-65D3-4183-9827-3F1CBDDA5FA2}")]	// = IAutoDeclare
	public class AutoDeclare : IAutoDeclare4
	{
		#region Construction

		/// <summary>Der Standard-Konstruktor.</summary>
		public AutoDeclare()
		{
		}

		/// <summary>Der Standard-Konstruktor.</summary>
		/// <param name="invokedBy">Das Objekt, von dem der Dialog aufgerufen wird.</param>
		/// <param name="declarationInfo">Die initiale Variablen-Deklaration.</param>
		/// <param name="stPreselectedType">Ein vorkonfigurierter Variablentyp.</param>
		public AutoDeclare(IMetaObjectStub invokedBy, IDeclarationInfo declarationInfo, string stPreselectedType)
		{
			// Delegates to the declaration-info overload, so both arguments are null-checked there
			// and _originalDeclaration stays null, which later marks the operation as a new
			// declaration.
			Initialize(invokedBy, declarationInfo, stPreselectedType);
		}

		/// <summary>Der Standard-Konstruktor.</summary>
		/// <param name="invokedBy">Das Objekt, von dem der Dialog aufgerufen wird.</param>
		/// <param name="identifierInfo">Die initiale Variablen-Deklaration.</param>
		/// <param name="identifierInfoObjectGuid">Das Objekt wo die initiale Variablen-Deklarartion sich befindet.</param>
		public AutoDeclare(IMetaObjectStub invokedBy, IIdentifierInfo identifierInfo, Guid identifierInfoObjectGuid)
		{
			// Delegates to the identifier overload, which is the only path that records a snapshot
			// of the starting declaration for rename and move decisions.
			Initialize(invokedBy, identifierInfo, identifierInfoObjectGuid);
		}

		/// <summary>Der Standard-Konstruktor.</summary>
		/// <param name="invokedBy">Das Objekt, von dem der Dialog aufgerufen wird.</param>
		public AutoDeclare(IMetaObjectStub invokedBy)
		{
			if (invokedBy == null)
				throw new ArgumentNullException("invokedBy");

			_invokedBy = invokedBy;

			// With neither a declaration info nor an identifier set, Initialize falls to its
			// defaults: Local scope, empty texts, cleared flags, and an object list built around
			// the invoking object's own GUID.
			this.Initialize((string)null);
		}

		/// <summary>
		/// Initialisierung.
		/// </summary>
		/// <param name="invokedBy">Das Objekt, von dem der Dialog aufgerufen wird.</param>
		/// <param name="declarationInfo">Die initiale Variablen-Deklaration.</param>
		/// <param name="stPreselectedType">Ein vorkonfigurierter Variablentyp.</param>
		public void Initialize(IMetaObjectStub invokedBy, IDeclarationInfo declarationInfo, string stPreselectedType)
		{
			if (invokedBy == null)
				throw new ArgumentNullException("invokedBy");

			if (declarationInfo == null)
				throw new ArgumentNullException("declarationInfo");

			_invokedBy = invokedBy;
			_declarationInfo = declarationInfo;

			// _originalDeclaration is not set on this path, so IsRefactorableOperation and Apply
			// treat the result as adding a new variable rather than renaming or moving one.
			this.Initialize(stPreselectedType);
		}

		/// <summary>
		/// Initialisierung.
		/// </summary>
		/// <param name="invokedBy">Das Objekt, von dem der Dialog aufgerufen wird.</param>
		/// <param name="identifierInfo">Die initiale Variablen-Deklaration.</param>
		/// <param name="identifierInfoObjectGuid">Das Objekt wo die initiale Variablen-Deklarartion sich befindet.</param>
		public void Initialize(IMetaObjectStub invokedBy, IIdentifierInfo identifierInfo, Guid identifierInfoObjectGuid)
		{
			if (invokedBy == null)
				throw new ArgumentNullException("invokedBy");

			if (identifierInfo == null)
				throw new ArgumentNullException("identifierInfo");

			_invokedBy = invokedBy;
			_identifierInfo = identifierInfo;
			_identifierInfoObjectGuid = identifierInfoObjectGuid;

			// The identifier must already be stored, because Initialize reads scope, name, type,
			// address, comment, flags and initial value from it.
			this.Initialize((string)null);

			// Built only after Initialize has filled the fields and chosen the selection, so
			// whatever the snapshot reads from this object reflects the starting declaration;
			// later edits are compared against it through HasDifferentScope, HasDifferentName and
			// HasDifferentProperties.
			_originalDeclaration = new OldDeclarationState(this);
		}

		#endregion

		#region IAutoDeclare Members

		/// <summary>
		/// ElreVia-Projekthandle, vonwo die Funktion aufgerufen wurde.
		/// </summary>
		public IMetaObjectStub InvokedBy
		{
			get { return _invokedBy; }
		}

		/// <summary>
		/// Der Sichtbarkeitsbereich der Variable.
		/// </summary>
		public VarDeclarationScope Scope
		{
			get { return _scope; }
			set
			{
				_scope = value;
				// Scope decides which objects can hold the variable: local-style scopes list the
				// invoking object and its enclosing POU, while Global scopes list GVLs. The list
				// is rebuilt first so that UpdateSelectedObject can check the selection against
				// the new candidates.
				UpdateObjectList();
				UpdateSelectedObject();
			}
		}

		/// <summary>
		/// Definiert den Variablennamen.
		/// </summary>
		/// <param name="stName">Der Variablenname.</param>
		public void SetName(string stName)
		{
			this.Name = stName;
		}

		/// <summary>
		/// Der Variablenname.
		/// </summary>
		public string Name
		{
			get { return _stName; }
			set
			{
				// Null is rejected for all text properties, so callers reading empty values from
				// other sources must pass String.Empty, as Initialize does.
				if (value == null)
					throw new ArgumentNullException();
				else
					_stName = value;
			}
		}

		/// <summary>
		/// Definiert den Variablentyp.
		/// </summary>
		/// <param name="stType">Der Variablentyp.</param>
		public void SetType(string stType)
		{
			this.Type = stType;
		}

		/// <summary>
		/// Der Variablentyp.
		/// </summary>
		public string Type
		{
			get { return _stType; }
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				else
					_stType = value;
			}
		}

		/// <summary>
		/// Gibt die Objektliste zurück.
		/// </summary>
		public IAutoDeclareObject[] ObjectList
		{
			// Returns a copy, so callers cannot add or remove candidates behind UpdateObjectList's
			// back.
			get { return _objectList.ToArray(); }
		}

		/// <summary>
		/// Der ausgewählte Variablenobjekt.
		/// </summary>
		public IAutoDeclareObject SelectedObject
		{
			get { return _selectedObject; }
			// Anything that is not an ExistingAutoDeclareObject, including null, leaves the
			// selection null, which later makes GetObjectError report that no object is selected.
			set { _selectedObject = value as ExistingAutoDeclareObject; }
		}

		/// <summary>
		/// Definiert den Initialwert der Variable.
		/// </summary>
		/// <param name="stInitValue">Der Initialwert.</param>
		public void SetInitValue(string stInitValue)
		{
			this.InitValue = stInitValue;
		}

		/// <summary>
		/// Der Initialwert.
		/// </summary>
		public string InitValue
		{
			get { return _stInitValue; }
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				else
					_stInitValue = value;
			}
		}

		/// <summary>
		/// Definiert die den Speicherbereich der Variable.
		/// </summary>
		/// <param name="stAddress">Der Speicherbereich.</param>
		public void SetAddress(string stAddress)
		{
			this.Address = stAddress;
		}

		/// <summary>
		/// Der Speicherbereich.
		/// </summary>
		public string Address
		{
			get { return _stAddress; }
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				else
					_stAddress = value;
			}
		}

		/// <summary>
		/// Definiert die Variablenflags.
		/// </summary>
		/// <param name="bPersistent">Soll <see cref="PELTELOR.ElreVia.VarDeclObject.VarDeclarationFlags.Persistent"/> gesetzt werden?</param>
		/// <param name="bRetain">Soll <see cref="PELTELOR.ElreVia.VarDeclObject.VarDeclarationFlags.Retain"/> gesetzt werden?</param>
		/// <param name="bConstant">Soll <see cref="PELTELOR.ElreVia.VarDeclObject.VarDeclarationFlags.Constant"/> gesetzt werden?</param>
		public void SetFlags(bool bPersistent, bool bRetain, bool bConstant)
		{
			// Constant and Retain are written to the fields directly, and Persistent goes last
			// through its setter, so the object list is rebuilt once, with all three flags already
			// in place.
			_bConstant = bConstant;
			_bRetain = bRetain;
			this.Persistent = bPersistent;
		}

		/// <summary>
		/// Soll das Flag <see cref="PELTELOR.ElreVia.VarDeclObject.VarDeclarationFlags.Constant"/> gesetzt werden?
		/// </summary>
		public bool Constant
		{
			get { return _bConstant; }
			set { _bConstant = value; }
		}

		/// <summary>
		/// Soll das Flag <see cref="PELTELOR.ElreVia.VarDeclObject.VarDeclarationFlags.Retain"/> gesetzt werden?
		/// </summary>
		public bool Retain
		{
			get { return _bRetain; }
			set { _bRetain = value; }
		}

		/// <summary>
		/// Soll das Flag <see cref="PELTELOR.ElreVia.VarDeclObject.VarDeclarationFlags.Persistent"/> gesetzt werden?
		/// </summary>
		public bool Persistent
		{
			get { return _bPersistent; }
			set
			{
				// In Global scope the persistent flag chooses between persistent and ordinary
				// GVLs, so the candidate list and the selection must be rebuilt whenever it
				// changes.
				_bPersistent = value;
				UpdateObjectList();
				UpdateSelectedObject();
			}
		}

		/// <summary>
		/// Definiert einen Kommentar zur Variablendeklaration.
		/// </summary>
		/// <param name="stComment">Ein Kommentar.</param>
		public void SetComment(string stComment)
		{
			this.Comment = stComment;
		}

		/// <summary>
		/// Der Kommentar zur Variablendeklaration.
		/// </summary>
		public string Comment
		{
			get { return _stComment; }
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				else
					_stComment = value;
			}
		}

		/// <summary>
		/// Gibt an ob die Dialogoperation über die Refactoring-API hinzufügbar bzw. umbenennbar ist.
		/// </summary>
		public bool IsRefactorableOperation
		{
			get
			{
				// Decides whether the Refactoring helpers may handle the change: a new declaration
				// qualifies only for Output, Input or External scope, a pure rename within the
				// same object and scope always qualifies, and a move to another object or scope
				// qualifies when the old or the new scope is Output, Input or External.
				if (this.SelectedObject == null)
				{
					return false;
				}

				if (_originalDeclaration == null)
				{
					// Example: a new variable with scope Local returns false, while scope Input
					// returns true.
					return (_scope == VarDeclarationScope.Output || _scope == VarDeclarationScope.Input || _scope == VarDeclarationScope.External);
				}

				// Rename case: the target object and scope are unchanged and only the name differs
				// from the snapshot.
				if (_identifierInfoObjectGuid == this.SelectedObject.ObjectGuid
					&& !_originalDeclaration.HasDifferentScope
					&& _originalDeclaration.HasDifferentName)
				{
					return true;
				}

				// Move case, for example a Local variable turned into an Input of the same object:
				// HasDifferentScope is true and the new scope is Input, so the result is true.
				if (_identifierInfoObjectGuid != this.SelectedObject.ObjectGuid || _originalDeclaration.HasDifferentScope)
				{
					return (
						_originalDeclaration.Scope == VarDeclarationScope.Output
						|| _originalDeclaration.Scope == VarDeclarationScope.Input
						|| _originalDeclaration.Scope == VarDeclarationScope.External)
						||
						(
						this._scope == VarDeclarationScope.Output
						|| this._scope == VarDeclarationScope.Input
						|| this._scope == VarDeclarationScope.External);
				}
				
				// Reached when object, scope and name all match the snapshot, so no refactoring is
				// offered.
				return false;
			}
		}

		/// <summary>
		/// Gibt an ob die Refactoring automatisch ausfuehren soll.
		/// </summary>
		public bool IsRefactoringEnabled
		{
			get
			{
				// Each case maps onto one shared Refactoring setting: adds and moves use
				// AutoAddRemoveVariableEnabled and renames use AutoRenameVariableEnabled.
				if (!this.IsRefactorableOperation)
				{
					return false;
				}

				if (_originalDeclaration == null)
				{
					return Refactoring.AutoAddRemoveVariableEnabled;
				}

				if (_identifierInfoObjectGuid == this.SelectedObject.ObjectGuid
					&& !_originalDeclaration.HasDifferentScope
					&& _originalDeclaration.HasDifferentName)
				{
					return Refactoring.AutoRenameVariableEnabled;
				}

				return (_identifierInfoObjectGuid != this.SelectedObject.ObjectGuid || _originalDeclaration.HasDifferentScope) && Refactoring.AutoAddRemoveVariableEnabled;
			}
			set
			{
				// The setter writes the same shared Refactoring setting that the getter reads for
				// the current case, so the choice affects other declarations too; when no case
				// applies, the value is ignored.
				if (!this.IsRefactorableOperation)
				{
					return ;
				}

				if (_originalDeclaration == null)
				{
					Refactoring.AutoAddRemoveVariableEnabled = value;

					return ;
				}
				
				if (_identifierInfoObjectGuid == this.SelectedObject.ObjectGuid
					&& !_originalDeclaration.HasDifferentScope
					&& _originalDeclaration.HasDifferentName)
				{
					Refactoring.AutoRenameVariableEnabled = value;
					
					return;
				}

				if (_identifierInfoObjectGuid != this.SelectedObject.ObjectGuid || _originalDeclaration.HasDifferentScope)
				{
					Refactoring.AutoAddRemoveVariableEnabled = value;

					return;
				}
			}
		}

		/// <summary>
		/// Generiert die Variablendeklaration.
		/// </summary>
		public void Apply()
		{
			// Every item is checked before anything is opened for modification; the first non-null
			// error message is thrown as an AutoDeclareException and the later checks are skipped.
			ThrowIfFailed(GetItemError(AutoDeclareItems.Name));
			ThrowIfFailed(GetItemError(AutoDeclareItems.Type));
			ThrowIfFailed(GetItemError(AutoDeclareItems.Flags));
			ThrowIfFailed(GetItemError(AutoDeclareItems.Object));
			ThrowIfFailed(GetItemError(AutoDeclareItems.InitValue));
			ThrowIfFailed(GetItemError(AutoDeclareItems.Address));
			ThrowIfFailed(GetItemError(AutoDeclareItems.Comment));

			// Declared outside the try block so that the finally block can hand back every object
			// opened for modification, including on the early returns below.
			IMetaObject metaObject = null, metaObjectOld = null;

			try
			{
				VarDeclaration declaration = new VarDeclaration(this);
				// UseDefaultRefactoring is the starting value, so when refactoring is off or not
				// applicable the direct edit further down runs.
				AutomaticRefactoringQueryResult queryResult = AutomaticRefactoringQueryResult.UseDefaultRefactoring;
				if (this.IsRefactorableOperation && this.IsRefactoringEnabled)
				{
					// The branches repeat the add, rename and move cases of
					// IsRefactorableOperation, each guarded once more by its own Refactoring
					// setting.
					if (_originalDeclaration == null)
					{
						if (Refactoring.AutoAddRemoveVariableEnabled)
						{
							queryResult = Refactoring.TryAdd(this.SelectedObject, declaration);
						}
					}
					else if(
						_identifierInfoObjectGuid == this.SelectedObject.ObjectGuid
						&& !_originalDeclaration.HasDifferentScope
						&& _originalDeclaration.HasDifferentName)
					{
						if(Refactoring.AutoRenameVariableEnabled)
						{
							EventHandler<RefactoringExecutionEventArgs> replaceVariableHandler = null;

							try
							{
								// When more than the name changed (type, flags and so on), the
								// rename alone would keep the old properties, so a handler is
								// attached that rewrites the whole declaration in the refactored
								// copy of the project.
								if (_originalDeclaration.HasDifferentProperties)
								{
									replaceVariableHandler = CreateReplaceVariableHandler(this.SelectedObject, declaration);
									APEnvironment.RefactoringService.RefactoringPerformed += replaceVariableHandler;
								}

								// The rename goes from the snapshot's name to the new name inside
								// the selected object.
								queryResult = Refactoring.TryRename(this.SelectedObject, _originalDeclaration.Name, declaration.Name);
							}
							finally
							{
								if (replaceVariableHandler != null)
								{
									// Detached in finally so the handler reacts only to the rename
									// started here, even if TryRename throws.
									APEnvironment.RefactoringService.RefactoringPerformed -= replaceVariableHandler;
								}
							}
						}
					}
					else if (_identifierInfoObjectGuid != this.SelectedObject.ObjectGuid || _originalDeclaration.HasDifferentScope)
					{
						if (Refactoring.AutoAddRemoveVariableEnabled)
						{
							// A move removes the declaration under its original identifier name
							// from the old object and adds the new declaration to the selected
							// object.
							queryResult = Refactoring.TryMove(_identifierInfoObjectGuid, _identifierInfo.Name, this.SelectedObject, declaration);
						}
					}
				}

				// Any other result means the refactoring took care of the change or declined it,
				// and the direct edit is skipped; the editor is opened either way.
				if (queryResult == AutomaticRefactoringQueryResult.UseDefaultRefactoring)
				{
					if (_identifierInfo != null)
					{
						if (this.SelectedObject.ObjectGuid == _identifierInfoObjectGuid)
						{
							// Same object: the declaration is replaced in place under its original
							// name, which also covers renames and property changes.
							IVarDeclObject2 varDeclObject = OpenVarDeclObject(this.SelectedObject.ObjectGuid, true, out metaObject) as IVarDeclObject2;
							if (varDeclObject != null)
							{
								varDeclObject.ReplaceDeclaration(_identifierInfo.Name, declaration);
							}
							else
							{
								// The selected object has no IVarDeclObject2 part, so nothing is
								// changed; the finally block still returns the opened object.
								return;
							}
						}
						else
						{
							// Different objects: both are opened for modification, the new
							// declaration is added to the target and the old one is removed by its
							// original name.
							IVarDeclObject2 varDeclObject1 = OpenVarDeclObject(this.SelectedObject.ObjectGuid, true, out metaObject) as IVarDeclObject2;
							IVarDeclObject2 varDeclObject2 = OpenVarDeclObject(_identifierInfoObjectGuid, true, out metaObjectOld) as IVarDeclObject2;

							if (varDeclObject1 != null && varDeclObject2 != null)
							{
								varDeclObject1.Declare(declaration);
								varDeclObject2.RemoveDeclaration(_identifierInfo.Name);
							}
							else
							{
								// Unless both objects expose IVarDeclObject2, neither is edited,
								// so the variable is never added without removing the old one or
								// removed without adding the new one.
								return;
							}
						}
					}
					else
					{
						// New variable: the selected object passed GetItemError(Object) above, so
						// it is expected to have a declaration part.
						IVarDeclObject varDeclObject = OpenVarDeclObject(this.SelectedObject.ObjectGuid, true, out metaObject);
						Debug.Assert(!ReferenceEquals(varDeclObject, null));
						varDeclObject.Declare(declaration);
					}
				}

				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle,
					this.SelectedObject.ObjectGuid);
				Debug.Assert(!ReferenceEquals(mos, null));

				Type objectType = mos.ObjectType;
				Type[] embeddedTypes = mos.EmbeddedObjectTypes;

				// The default editor is chosen from the object's type and its embedded types, the
				// same data CheckVarDeclObject used to accept the object.
				Guid viewFactoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objectType, embeddedTypes);
				IEditorView editorInFront = APEnvironment.Engine.Frame.EditorViewInFront;
				try
				{
					// The editor opens with an empty online context (no instance path, no
					// application), and the preselection is always ended in finally, even when
					// opening fails.
					OnlineState os = new OnlineState();
					os.InstancePath = null;
					os.OnlineApplication = Guid.Empty;
					APEnvironment.OnlineUIMgr.BeginPreselectOnlineState(os);

					APEnvironment.Engine.Frame.OpenEditorView(mos, viewFactoryGuid, null);
				}
				finally
				{
					APEnvironment.OnlineUIMgr.EndPreselectOnlineState();
				}

				// The editor that was in front before Apply is put back in front, so the editor
				// opened here does not replace it.
				if (editorInFront != null)
				{
					APEnvironment.Engine.Frame.EditorViewInFront = editorInFront;
				}
			}
			finally
			{
				// Objects taken with GetObjectToModify are stored back with the modified flag set,
				// which commits the edits made above.
				if (metaObject != null)
					APEnvironment.ObjectMgr.SetObject(metaObject, true, null);

				if (metaObjectOld != null)
					APEnvironment.ObjectMgr.SetObject(metaObjectOld, true, null);
			}
		}

		/// <summary>
		/// Builds a handler for RefactoringPerformed that, after the rename, replaces the
		/// declaration in the project copy given by the event, so that type, flags, initial value
		/// and the other properties match the dialog.
		/// </summary>
		private EventHandler<RefactoringExecutionEventArgs> CreateReplaceVariableHandler(IAutoDeclareObject selectedObject, VarDeclaration declaration)
		{
			EventHandler<RefactoringExecutionEventArgs> replaceVariableHandler = (sender, args) =>
			{
				try
				{
					bool bModified = false;
					// The object is looked up in args.DestinationProject, the project the
					// refactoring worked on, not in the primary project handle used elsewhere.
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(args.DestinationProject, selectedObject.ObjectGuid);
					Debug.Assert(!ReferenceEquals(metaObject, null));

					try
					{
						IEmbeddedObject[] embeddedObjects = metaObject.Object.EmbeddedObjects;
						// Objects without embedded parts or without an IVarDeclObject2 part are
						// left alone; bModified stays false, so SetObject stores nothing as
						// changed.
						if (embeddedObjects == null || embeddedObjects.Length == 0)
							return;

						IVarDeclObject2 varDeclarationObject = embeddedObjects.OfType<IVarDeclObject2>().FirstOrDefault();

						if (varDeclarationObject == null)
							return;

						// The lookup uses the new name because the rename has already happened
						// when this event fires.
						varDeclarationObject.ReplaceDeclaration(declaration.Name, declaration);
						bModified = true;
					}
					finally
					{
						APEnvironment.ObjectMgr.SetObject(metaObject, bModified, this);
					}
				}
				catch (Exception ex)
				{
					// Errors are not thrown to the refactoring service but recorded on the event
					// for the affected object.
					args.MarkAsFailure(selectedObject.ObjectGuid, ex);
				}
			};

			return replaceVariableHandler;
		}

		/// <summary>
		/// Prüft das zum ausgewählten Variablen-Container gehörende ElreVia-Objekt und gibt die Beschreibung eines ggf. vorhandenen Fehlers zurück.
		/// </summary>
		/// <returns>Die Beschreibung des Fehlers oder <c>null</c>.</returns>
		public string GetObjectError()
		{
			// Reports the two object errors in order: no selection at all, then a selection
			// without a variable-declaration part, each as a localized message from the Strings
			// resources.
			if (this.SelectedObject == null)
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoObjectSelected");

			IMetaObject metaObject;
			// Opened read-only, because this only checks whether a declaration part exists.
			IVarDeclObject varDeclObject = OpenVarDeclObject(this.SelectedObject.ObjectGuid, false, out metaObject);
			if (varDeclObject == null)
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "IncompatibleObjectSelected");

			return null;
		}

		/// <summary>
		/// Prüft die <see cref="PELTELOR.ElreVia.AutoDeclare.AutoDeclare"/>-Eigenschaften auf Plausibilität.
		/// </summary>
		/// <param name="item">Die zu prüfende <see cref="PELTELOR.ElreVia.AutoDeclare.AutoDeclare"/>-Eigenschaft.</param>
		/// <returns>Die Beschreibung des Fehlers oder <c>null</c>.</returns>
		public string GetItemError(AutoDeclareItems item)
		{
			// Text and flag items are checked by the target object itself, which receives the enum
			// name, so AutoDeclareItems.Type is passed as "Type"; Object uses GetObjectError, and
			// unknown items count as valid.
			switch (item)
			{
				case AutoDeclareItems.Name:
				case AutoDeclareItems.Type:
				case AutoDeclareItems.InitValue:
				case AutoDeclareItems.Address:
				case AutoDeclareItems.Comment:
				case AutoDeclareItems.Flags:
					return this.Check(Enum.GetName(typeof(AutoDeclareItems), item));

				case AutoDeclareItems.Object:
					return this.GetObjectError();

				default:
					return null;
			}
		}

		/// <summary>
		/// Builds a declaration from the current state and lets the selected object's declaration
		/// part judge the named property; with no selection or no declaration part it returns null,
		/// so those problems surface only through the Object item.
		/// </summary>
		private string Check(string stProperty)
		{
			if (this.SelectedObject != null)
			{
				IMetaObject metaObject;
				IVarDeclObject varDeclObject = OpenVarDeclObject(this.SelectedObject.ObjectGuid, false, out metaObject);
				if (varDeclObject != null)
				{
					VarDeclaration declaration = new VarDeclaration(this);
					return varDeclObject.CheckVarDeclaration(declaration, stProperty);
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first embedded part that implements IVarDeclObject, or null. The meta object
		/// is always handed out, even when null is returned, so callers that opened it for
		/// modification can store it back.
		/// </summary>
		private static IVarDeclObject OpenVarDeclObject(Guid objectGuid, bool bToModify, out IMetaObject metaObject)
		{
			// Das Meta-Objekt wird geöffnet.
			if (bToModify)
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, objectGuid);
			else
				metaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, objectGuid);

			Debug.Assert(!ReferenceEquals(metaObject, null));

			// Die Embedded-Objekte des Meta-Objektes werden durchgegangen.
			IObject obj = metaObject.Object;
			Debug.Assert(!ReferenceEquals(obj, null));

			IEmbeddedObject[] embeddedObjects = obj.EmbeddedObjects;
			if (embeddedObjects != null)
			{
				foreach (IEmbeddedObject embeddedObject in embeddedObjects)
				{
					// Wenn das Embedded-Objekt die Schnittstelle IVarDeclObject unterstützt,
					// dann wird das Embedded-Objekt von dieser Methode zurückgegeben.
					if (embeddedObject is IVarDeclObject)
						return (IVarDeclObject)embeddedObject;
				}
			}

			// Ansonsten wird dem Aufrufer mitgeteilt, dass das Objekt nicht die IVarDeclObject-Schnittstelle zur Verfügung stellt.
			return null;
		}

		/// <summary>
		/// Decides from the stub alone whether an object can take declarations: action and
		/// transition objects are accepted outright, and other objects need an embedded type
		/// implementing IVarDeclObject, matched by interface full name. Any exception during the
		/// lookup counts as not suitable.
		/// </summary>
		private static bool CheckVarDeclObject(Guid objectGuid)
		{
			try
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
				Debug.Assert(!ReferenceEquals(mos, null));

				if (typeof(IActionObject).IsAssignableFrom(mos.ObjectType) || typeof(ITransitionObject).IsAssignableFrom(mos.ObjectType))
				{
					return true;
				}

				Type[] embeddedTypes = mos.EmbeddedObjectTypes;
				if (embeddedTypes != null)
				{
					foreach (Type embeddedType in embeddedTypes)
					{
						if (embeddedType.CheckImplementsInterface(typeof(IVarDeclObject).FullName))
						{
							return true;
						}
					}
				}
			}
			catch
			{
				return false;
			}

			return false;
		}

		/// <summary>
		/// A null message means the check passed; any other message aborts Apply.
		/// </summary>
		private static void ThrowIfFailed(string stMessage)
		{
			if (stMessage != null)
				throw new AutoDeclareException(stMessage);
		}

		#endregion

		#region Internal Members

		/// <summary>
		/// Reads the target's long-type support first, because the type conversion below depends on
		/// it; it then fills the fields from whichever source is set, and finally rebuilds the
		/// object list and selection.
		/// </summary>
		private void Initialize(string stPreselectedType)
		{
			ITargetSettings targetSettings = this.TargetSettings;
			this._bLIntDataTypes = LocalTargetSettings.LintDataTypes.GetBoolValue(targetSettings);
			this._bLRealDataTypes = LocalTargetSettings.LRealDataType.GetBoolValue(targetSettings);

			if (_declarationInfo != null)
			{
				// Only Output, External and Global are taken from the declaration info; every
				// other flag, Input included, gives Local scope.
				switch (_declarationInfo.VarFlag)
				{
					case VarFlag.Output:
						this.Scope = VarDeclarationScope.Output;
						break;

					case VarFlag.External:
						this.Scope = VarDeclarationScope.External;
						break;

					case VarFlag.Global:
						this.Scope = VarDeclarationScope.Global;
						break;

					default:
						this.Scope = VarDeclarationScope.Local;
						break;
				}

				// The Name setter rejects null, so a missing name becomes an empty string.
				this.Name = _declarationInfo.Name ?? String.Empty;

				// A preselected type always wins over the type derived from the code.
				if (stPreselectedType != null)
				{
					this.Type = stPreselectedType;
				}
				else
				{
					if (_declarationInfo.DerivedType != null)
					{
						this.Type = _declarationInfo.DerivedType.ToString();

						// When the target lacks the long integer types, each one is mapped to its
						// shorter counterpart: LWord to DWord, ULInt to UDInt, LInt to DInt and
						// LTime to Time. For example, a derived LInt becomes "DInt".
						if (!_bLIntDataTypes)
						{
							switch (_declarationInfo.DerivedType.Class)
							{
								case TypeClass.LWord:
									this.Type = TypeClass.DWord.ToString();
									break;

								case TypeClass.ULInt:
									this.Type = TypeClass.UDInt.ToString();
									break;

								case TypeClass.LInt:
									this.Type = TypeClass.DInt.ToString();
									break;

								case TypeClass.LTime:
									this.Type = TypeClass.Time.ToString();
									break;
							}
						}

						// LReal is handled by its own target setting and falls back to Real.
						if(!_bLRealDataTypes && _declarationInfo.DerivedType.Class == TypeClass.LReal)
						{
							this.Type = TypeClass.Real.ToString();
						}
					}
					else
					{
						this.Type = String.Empty;
					}
				}
			}
			else if (_identifierInfo != null)
			{
				if (_identifierInfo.Variable != null)
				{
					// The first matching flag decides, checked in the order Global, Input, Output,
					// External, Static, InputConfig; a variable with none of them is Local.
					if (_identifierInfo.Variable.GetFlag(VarFlag.Global))
						this.Scope = VarDeclarationScope.Global;
					else if (_identifierInfo.Variable.GetFlag(VarFlag.Input))
						this.Scope = VarDeclarationScope.Input;
					else if (_identifierInfo.Variable.GetFlag(VarFlag.Output))
						this.Scope = VarDeclarationScope.Output;
					else if (_identifierInfo.Variable.GetFlag(VarFlag.External))
						this.Scope = VarDeclarationScope.External;
					else if (_identifierInfo.Variable.GetFlag(VarFlag.Static))
						this.Scope = VarDeclarationScope.Static;
					else if (_identifierInfo.Variable.GetFlag(VarFlag.InputConfig))
						this.Scope = VarDeclarationScope.InputConfig;
					else
						this.Scope = VarDeclarationScope.Local;
				}
				else
				{
					// An identifier without a variable gets scope Invalid, for which
					// UpdateObjectList leaves the candidate list empty.
					this.Scope = VarDeclarationScope.Invalid;
				}

				this.Name = _identifierInfo.Name != null ? _identifierInfo.Name : String.Empty;

				if (stPreselectedType != null)
				{
					this.Type = stPreselectedType;
				}
				else
				{
					this.Type = _identifierInfo.Type != null ? _identifierInfo.Type.ToString() : String.Empty;
				}

				// Each value falls back to an empty string or false when the variable or the value
				// is missing, because the text setters reject null.
				this.Address = _identifierInfo.Variable != null && _identifierInfo.Variable.Address != null ? _identifierInfo.Variable.Address.ToString() : String.Empty;
				this.Comment = _identifierInfo.Comment != null ? _identifierInfo.Comment : String.Empty;
				this.Constant = _identifierInfo.Variable != null && _identifierInfo.Variable.GetFlag(VarFlag.Constant);
				this.InitValue = _identifierInfo.Variable != null && _identifierInfo.Variable.Initial != null ? _identifierInfo.Variable.Initial.ToString() : String.Empty;
				// Persistent goes through its setter and rebuilds the object list, which matters
				// in Global scope where it chooses persistent GVLs.
				this.Persistent = _identifierInfo.Variable != null && _identifierInfo.Variable.GetFlag(VarFlag.Persistent);
				this.Retain = _identifierInfo.Variable != null && _identifierInfo.Variable.GetFlag(VarFlag.Retain);
			}
			else
			{
				this.Scope = VarDeclarationScope.Local;
				this.Name = String.Empty;
				this.Type = String.Empty;
				this.Address = String.Empty;
				this.Comment = String.Empty;
				this.Constant = false;
				this.InitValue = String.Empty;
				this.Persistent = false;
				this.Retain = false;
			}

			// The initial value loses its first six characters, so "STRUCT(a:=1)" becomes
			// "(a:=1)".
			if (this.InitValue.StartsWith("STRUCT(") && this.InitValue.EndsWith(")"))
				this.InitValue = InitValue.Substring(6, InitValue.Length - 6);

			// Run once more at the end so that list and selection match the final scope and
			// persistent flag, whatever order the setters ran in.
			UpdateObjectList();
			UpdateSelectedObject();
		}

		/// <summary>
		/// Gibt die Zielsysteminformationen zurück. Kann auch <c>null</c> zurückgeben, wenn keine vorhanden sind.
		/// </summary>
		private ITargetSettings TargetSettings
		{
			get
			{
				// Walks up from the invoking object to the nearest application, falls back to the
				// primary project's active application, walks up from there to the nearest device,
				// and returns the settings registered for that device's identification; null when
				// any step finds nothing.
				if (this.InvokedBy == null)
					return null;

				IMetaObjectStub mos = this.InvokedBy;
				Guid applicationGuid = Guid.Empty;
				while (mos != null)
				{
					// The invoking object itself is checked first, so calling from an application
					// object uses that application.
					if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))	// Ist es direkt eine Application?
					{
						applicationGuid = mos.ObjectGuid;
						break;
					}
					else
					{
						if (mos.ParentObjectGuid != Guid.Empty)
							mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
						else
							break;
					}
				}

				if (applicationGuid == Guid.Empty)
				{
					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					if (primaryProject != null)
					{
						applicationGuid = primaryProject.ActiveApplication;
					}
				}

				// Devices
				Guid deviceGuid = Guid.Empty;
				if (applicationGuid != Guid.Empty)
				{
					// The walk starts at the application stub itself, and stops at the first
					// device object or at the top of the tree.
					mos = APEnvironment.ObjectMgr.GetMetaObjectStub(this.InvokedBy.ProjectHandle, applicationGuid);
					while (mos != null)
					{
						if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
						{
							deviceGuid = mos.ObjectGuid;
							break;
						}
						else
						{
							if (mos.ParentObjectGuid != Guid.Empty)
								mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
							else
								break;
						}
					}
				}

				// Zielsystem
				if (deviceGuid != Guid.Empty)
				{
					// The device is read only to get its identification, which is the key for the
					// target settings lookup.
					IMetaObject device = APEnvironment.ObjectMgr.GetObjectToRead(this.InvokedBy.ProjectHandle, deviceGuid);
					if (device != null && device.Object is IDeviceObject)
					{
						IDeviceObject deviceObject = device.Object as IDeviceObject;

						IDeviceIdentification deviceIdentification = deviceObject.DeviceIdentification;
						return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Gibt <c>true</c> für die Datentypen die im aktuellen Zielsystem unterstuetzt werden.
		/// </summary>
		public bool IsSupportedType(Operator opDataType)
		{
			// Both flags start as true and are set from the target settings in Initialize.
			// Example: with _bLIntDataTypes false, Operator.LInt returns false while Operator.Int
			// returns true.
			if (!_bLIntDataTypes)
			{
				if (opDataType == Operator.LWord || opDataType == Operator.LInt || opDataType == Operator.ULInt ||
					opDataType == Operator.LTime)
				{
					return false;
				}
			}

			if(!_bLRealDataTypes && opDataType == Operator.LReal)
			{
				return false;
			}

			return true;
		}

		public void UpdateObjectList()
		{
			// The list is rebuilt from scratch each time; the selection is not touched here and is
			// repaired by UpdateSelectedObject.
			_objectList.Clear();

			switch (_scope)
			{
				case VarDeclarationScope.Local:
				case VarDeclarationScope.Static:
				case VarDeclarationScope.Input:
				case VarDeclarationScope.Output:
				case VarDeclarationScope.InputConfig:
				case VarDeclarationScope.External:
				{
					// The base object is the declaration info's object, else the identifier's
					// object, else the invoking object.
					ExistingAutoDeclareObject eado = null;
					if (_declarationInfo != null)
						eado = CreateAutoDeclareObject(_declarationInfo.ObjectGuid);
					else if (_identifierInfo != null)
						eado = CreateAutoDeclareObject(_identifierInfoObjectGuid);
					else
						eado = CreateAutoDeclareObject(_invokedBy.ObjectGuid);

					// If the base object cannot take declarations, the list stays empty for this
					// scope.
					if (eado == null)
						break;

					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, eado.ObjectGuid);
					Debug.Assert(!ReferenceEquals(mos, null));

					// Actions and transitions are accepted by CheckVarDeclObject but are not
					// listed themselves; their variables can only go to the enclosing POU added
					// below.
					if (!typeof(IActionObject).IsAssignableFrom(mos.ObjectType) && !typeof(ITransitionObject).IsAssignableFrom(mos.ObjectType))
					{
						_objectList.Add(eado);
					}

					// For actions, methods, property accessors and transitions, the enclosing POU
					// is added as a second candidate: a method lists itself and then its POU,
					// while an action lists only its POU.
					if ((typeof(IActionObject).IsAssignableFrom(mos.ObjectType) || typeof(IPOUMethodObject).IsAssignableFrom(mos.ObjectType) || typeof(IPropertyAccessorObject).IsAssignableFrom(mos.ObjectType) || typeof(ITransitionObject).IsAssignableFrom(mos.ObjectType))
						&& mos.ParentObjectGuid != Guid.Empty)
					{
						mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
						Debug.Assert(!ReferenceEquals(mos, null));

						if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType))
						{
							eado = CreateAutoDeclareObject(mos.ObjectGuid);
							if (eado == null)
								break;

							_objectList.Add(eado);
							break;
						}
						else if (typeof(IPropertyObject).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid != Guid.Empty)
						{
							// Property accessors sit under a property, so the POU is looked for
							// one level higher, under the property.
							mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
							Debug.Assert(!ReferenceEquals(mos, null));

							if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType))
							{
								eado = CreateAutoDeclareObject(mos.ObjectGuid);
								if (eado == null)
									break;
								_objectList.Add(eado);
								break;
							}
						}
					}
				}
				break;

				case VarDeclarationScope.Global:
				case VarDeclarationScope.GVLNonPersistent:
					{
						// The invoker's application is the nearest application above it, and
						// HasParentApp tells whether that application is itself nested directly in
						// another application.
						Guid invokedByApplicationGuid = GetApplicationGuid(_invokedBy.ProjectHandle, _invokedBy.ObjectGuid);
						bool invokedByApplicationHasChild = HasParentApp(_invokedBy.ProjectHandle, invokedByApplicationGuid);

						// Every object in the primary project is scanned, and only GVLs of the
						// right kind that are visible from the invoker's application are kept.
						Guid[] allObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);
						Debug.Assert(!ReferenceEquals(allObjectGuids, null));

						foreach (Guid objectGuid in allObjectGuids)
						{
							IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
							Debug.Assert(!ReferenceEquals(mos, null));

							bool isValid = false;

							// A persistent variable can only go into persistent GVLs; otherwise
							// only GVLs that are not persistent GVLs are offered.
							if (_bPersistent)
								isValid = typeof(IPersistentGVLObject).IsAssignableFrom(mos.ObjectType);
							else
								isValid = typeof(IGVLObject).IsAssignableFrom(mos.ObjectType) && !typeof(IPersistentGVLObject).IsAssignableFrom(mos.ObjectType);

							if (isValid)
							{
								Guid applicationGuid = GetApplicationGuid(ProjectHandle, objectGuid);

								// Without a nested application, a GVL is kept when it belongs to
								// no application or to the invoker's application.
								if (!invokedByApplicationHasChild)
								{
									if (applicationGuid != invokedByApplicationGuid	&& applicationGuid != Guid.Empty)
									{
										isValid = false;
									}
								}
								else
								{
									if (applicationGuid != Guid.Empty && invokedByApplicationGuid != Guid.Empty)
									{
										string invokedByApplicationPath = APEnvironment.ObjectMgr.GetDottedFullName(_invokedBy.ProjectHandle, invokedByApplicationGuid);
										string objectApplicationPath = APEnvironment.ObjectMgr.GetDottedFullName(ProjectHandle, applicationGuid);
										// With nested applications, a GVL is kept when the
										// invoker's application path starts with the GVL's
										// application path. For example, for an invoker in
										// "P.App.Sub", a GVL in "P.App" is kept and a GVL in
										// "P.Other" is dropped; GVLs with no application are
										// always kept.
										if (!invokedByApplicationPath.StartsWith(objectApplicationPath))
										{
											isValid = false;
										}
									}
								}

								if (isValid)
								{
									ExistingAutoDeclareObject eado = CreateAutoDeclareObject(mos.ObjectGuid);

									if (eado != null)
									{
										// Finds the insertion index by scanning the entries in
										// their current order; -1 means append at the end.
										int nSortIndex = -1;
										foreach (ExistingAutoDeclareObject currentEdo in _objectList)
										{
											// A GVL without an application goes before the first
											// top-level entry whose name sorts after its own,
											// compared case-insensitively, so top-level GVLs stay
											// in alphabetical order.
											IMetaObjectStub currentMos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, currentEdo.ObjectGuid);

											// Hat das Objekt keine Applikation ist es nach wie vor global.
											if (applicationGuid == Guid.Empty)
											{
												// Sortiere list alphabetisch.
												if (currentMos.ParentObjectGuid == Guid.Empty && string.Compare(eado.Name, currentEdo.Name, true) < 0)
												{
													// Ziehe das Object vor, das alphabetisch hinter dem aktuellen Objekt liegt.
													nSortIndex = _objectList.IndexOf(currentEdo);
													break;
												}
											}
											else if (currentMos.ParentObjectGuid == Guid.Empty)
											{
												// A GVL inside an application goes before any
												// top-level entry, so application GVLs are listed
												// ahead of project-wide ones.
												nSortIndex = _objectList.IndexOf(currentEdo);
												break;
											}
											else
											{
												string[] arTempGuid = APEnvironment.ObjectMgr.GetObjectNamePath(ProjectHandle, objectGuid);
												string[] arCurrentGuid = APEnvironment.ObjectMgr.GetObjectNamePath(ProjectHandle, currentEdo.ObjectGuid);
												// Among application GVLs, a deeper name path goes
												// first; for example, a GVL with a path of four
												// names is inserted before one with three, and equal
												// depths are ordered by name, ignoring case.
												if (arTempGuid.Length > arCurrentGuid.Length)
												{
													nSortIndex = _objectList.IndexOf(currentEdo);
													break;
												}
												else if (arTempGuid.Length == arCurrentGuid.Length)
												{
													if (string.Compare(mos.Name, currentMos.Name, true) < 0)
													{
														nSortIndex = _objectList.IndexOf(currentEdo);
														break;
													}
												}
											}
										}

										// With no entry that should follow it, the new GVL is
										// appended at the end.
										if (nSortIndex == -1)
										{
											_objectList.Add(eado);
										}
										else
										{
											_objectList.Insert(nSortIndex, eado);
										}
									}
								}
							}
						}
					}
					break;

				case VarDeclarationScope.Invalid:
					// Do Nothing.
					break;

				default:
					// Any scope not listed above is reported in debug builds and leaves the list
					// empty.
					Debug.Fail("Unknown scope.");
					break;
			}
		}

		/// <summary>
		/// The search starts at the parent, so for an application object this returns the
		/// application enclosing it; Guid.Empty means no application lies above the object.
		/// </summary>
		private static Guid GetApplicationGuid(int nProjectHandle, Guid objGuid)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);

			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);

				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					return mos.ObjectGuid;
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Looks only at the direct parent: true exactly when the given application sits directly
		/// under another application. Guid.Empty, meaning no application, gives false.
		/// </summary>
		private static bool HasParentApp(int nProjectHandle, Guid objGuid)
		{
			if (objGuid == Guid.Empty)
			{
				return false;
			}

			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);

			if (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					return true;
				}
			}

			return false;
		}

		public void UpdateSelectedObject()
		{
			// A missing selection is first set to the object the declaration came from, if that
			// object can take declarations.
			if (_selectedObject == null)
			{
				if (_declarationInfo != null)
				{
					_selectedObject = CreateAutoDeclareObject(_declarationInfo.ObjectGuid);
				}
				else if (_identifierInfo != null)
				{
					_selectedObject = CreateAutoDeclareObject(_identifierInfoObjectGuid);
				}
			}

			// When the selection is still null or the list does not contain it, the first
			// candidate is taken; with an empty list the current value stays unchanged.
			if (_selectedObject == null || !_objectList.Contains(_selectedObject))
			{
				if (_objectList.Count > 0)
					_selectedObject = _objectList[0];
			}
		}

		/// <summary>
		/// All lookups by this class go through the primary project, so an open primary project is
		/// required.
		/// </summary>
		internal static int ProjectHandle
		{
			get
			{
				Debug.Assert(!ReferenceEquals(APEnvironment.Engine.Projects.PrimaryProject, null));
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
		}

		/// <summary>
		/// Returns null for objects that cannot take declarations. Otherwise the display name
		/// carries the ancestor chain in brackets, outermost first, joined by ": ".
		/// </summary>
		private static ExistingAutoDeclareObject CreateAutoDeclareObject(Guid objectGuid)
		{
			if (CheckVarDeclObject(objectGuid))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
				Debug.Assert(!ReferenceEquals(mos, null));

				string name = GetLocalizedName(mos);
				string path = String.Empty;

				// Ancestors are prepended one by one; the walk stops at an application whose
				// parent is not an application. Example: "Vars" under application "App" under
				// "Device" gives "Vars [App]", and with no application the walk goes up to the
				// root.
				while (mos.ParentObjectGuid != Guid.Empty)
				{
					mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, mos.ParentObjectGuid);
					Debug.Assert(!ReferenceEquals(mos, null));

					if (path.Length == 0)
					{
						path = GetLocalizedName(mos);
					}
					else
					{
						path = String.Format("{0}: {1}", GetLocalizedName(mos), path);
					}

					if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid != Guid.Empty)
					{
						IMetaObjectStub tempMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
						if (!typeof(IApplicationObject).IsAssignableFrom(tempMos.ObjectType))
						{
							break;
						}
					}
				}

				// Top-level objects have no ancestors and keep their plain name.
				if (path.Length > 0)
				{
					name = String.Format("{0} [{1}]", name, path);
				}

				return new ExistingAutoDeclareObject(objectGuid, name);
			}
			else
			{
				return null;
			}
		}

		private static string GetLocalizedName(IMetaObjectStub mos)
		{
			Debug.Assert(!ReferenceEquals(mos, null));

			// Objects with a localized display name are read in full to get it; all others use the
			// stub name.
			if (typeof(IHasLocalizedDisplayName).IsAssignableFrom(mos.ObjectType))
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
				Debug.Assert(!ReferenceEquals(metaObject, null));

				return ((IHasLocalizedDisplayName)metaObject.Object).LocalizedDisplayName;
			}
			else
			{
				return mos.Name;
			}
		}

		/// <summary>
		/// Gibt die Flags der Variablen zurück.
		/// </summary>
		internal VarDeclarationFlags Flags
		{
			get
			{
				// Each set property adds its flag, so Constant and Retain set give Constant |
				// Retain.
				VarDeclarationFlags flags = VarDeclarationFlags.None;
				if (Constant)
					flags |= VarDeclarationFlags.Constant;
				if (Retain)
					flags |= VarDeclarationFlags.Retain;
				if (Persistent)
					flags |= VarDeclarationFlags.Persistent;

				return flags;
			}
		}
		#endregion

		/// <summary>
		/// The object the dialog was opened from; it is the fallback base for the object list and
		/// the starting point for the target settings lookup.
		/// </summary>
		private IMetaObjectStub _invokedBy;

		private IDeclarationInfo _declarationInfo;
		private IIdentifierInfo _identifierInfo;
		/// <summary>
		/// The object that holds the existing identifier; Apply compares it with the selection to
		/// choose between rename and move, and uses it as the source of a move.
		/// </summary>
		private Guid _identifierInfoObjectGuid;

		private VarDeclarationScope _scope;
		private string _stName = String.Empty;
		private string _stType = String.Empty;

		/// <summary>
		/// Candidate target objects in display order; rebuilt by UpdateObjectList whenever scope or
		/// the persistent flag changes.
		/// </summary>
		private List<ExistingAutoDeclareObject> _objectList = new List<ExistingAutoDeclareObject>();
		private ExistingAutoDeclareObject _selectedObject;

		private string _stInitValue = String.Empty;
		private string _stAddress = String.Empty;
		private bool _bConstant;
		private bool _bRetain;
		private bool _bPersistent;
		private string _stComment = String.Empty;

		/// <summary>
		/// Both start as true, so every type counts as supported until Initialize reads the target
		/// settings.
		/// </summary>
		private bool _bLIntDataTypes = true;
		private bool _bLRealDataTypes = true;

		/// <summary>
		/// Set only when starting from an existing identifier; null marks a new declaration in
		/// IsRefactorableOperation, IsRefactoringEnabled and Apply.
		/// </summary>
		private OldDeclarationState _originalDeclaration;
	}
}
