/*
 * Keeps a table of persistent variable lists, keyed by object Guid, and matches each list against
 * the current declarations before every compile. The constructor hooks object manager, language
 * model and engine events. Switching the primary project reloads the table from the auxiliary
 * project entry "PersistentVarLists", and saving the project writes it back. Before compiling,
 * UpdatePersistentVarlist matches each stored entry to a declaration by name, type size and type
 * CRC. Stored entries with no match are kept under a name prefixed with "Dummy__", and new
 * declarations are appended. After location, compiled sizes and gaps between neighbouring
 * variables are written onto the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Jobs;
using PELTELOR.ElreVia.Core.VarDecl;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.GVLObject
{	
	#region CLASS PersistentVariableManager - PRIVATE

	public partial class PersistentVariableManager
	{

		/// <summary>
		/// The static constructor creates this instance, so the event subscriptions are made once,
		/// when the type is first used.
		/// </summary>
		private static PersistentVariableManager s_singleton;
		/// <summary>
		/// ReadAuxiliaryEntry replaces this object as a whole, so a reference held to an earlier
		/// table goes stale.
		/// </summary>
		private PersistentVariableTable _persvartable;

		static PersistentVariableManager()
		{
			s_singleton = new PersistentVariableManager();
		}

		/// <summary>
		/// Handle of the project whose structure Changed event is subscribed, or -1 for none.
		/// OnProjectClosing unsubscribes only when the closing project has this handle.
		/// </summary>
		private int _savedHandle = -1;
		/// <summary>
		/// The table must exist before AttachToEngine runs, because that call may invoke
		/// OnPrimaryProjectSwitched straight away, and that handler reads the table.
		/// </summary>
		internal PersistentVariableManager()
		{
			_persvartable = new PersistentVariableTable();
			AttachToObjectMgr();
			AttachToLMM();
			AttachToEngine();
		}

		internal static PersistentVariableManager Singleton
		{
			get
			{
				return s_singleton;
			}
		}

		/// <summary>
		/// Null while no primary project is open (OnPrimaryProjectSwitched sets it so), which is
		/// why every caller checks for null first.
		/// </summary>
		public LDictionary<Guid, LList<PersVariable>> PersistentVariables
		{
			get
			{
				return _persvartable.PersistentVariables;
			}
		}

		/// <summary>
		/// Returns the stored list instance, so changes to it go straight into the table. A missing
		/// guid or a null dictionary yields a new empty list that is not stored.
		/// </summary>
		internal LList<PersVariable> GetPersistentVariablesByGuid(Guid guid)
		{
			if (PersistentVariables == null)
				return new LList<PersVariable>();
			if (PersistentVariables.ContainsKey(guid))
				return PersistentVariables[guid];
			return new LList<PersVariable>();
		}

		#region Object Manager
		private void AttachToObjectMgr()
		{
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ProjectSaving += new ProjectSavingEventHandler(OnProjectSaving);
			APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);
		}


		#endregion

		#region LMM
		private void AttachToLMM()
		{
			APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnBeforeCompile);
			APEnvironment.LanguageModelMgr.AfterLocation += new CompileEventHandler(OnAfterLocation);
			APEnvironment.LanguageModelMgr.BeforeClearAll += new EventHandler(OnClearAll);
		}


		#endregion

		#region Engine
		private void AttachToEngine()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			// If a project is already open when the manager is built, the switch is replayed with
			// a null old project so that the table gets loaded.
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
				OnPrimaryProjectSwitched(null, APEnvironment.Engine.Projects.PrimaryProject);
		}

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			try
			{
				// The entries are cleared first because ReadAuxiliaryEntry may keep the current
				// table when the project has no stored entry.
				if (PersistentVariables != null)
					PersistentVariables.Clear();

				if (newProject == null)
				{
					_persvartable.PersistentVariables = null;
				}
				else
				{
					IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
					// Structure changes prune entries whose objects have been deleted (see
					// ProjectStructure_Changed).
					ps.Changed += ProjectStructure_Changed;
					_savedHandle = newProject.Handle;
					ReadAuxiliaryEntry(newProject);
					// The loaded table, or the fresh one made in ReadAuxiliaryEntry's finally
					// block, may have no dictionary. An empty one is created so that later code
					// can index it.
					if (_persvartable.PersistentVariables == null)
						_persvartable.PersistentVariables = new LDictionary<Guid, LList<PersVariable>>();
				}
			}
			catch
			{
			}
		}

		private void ProjectStructure_Changed(object sender, PSChangedEventArgs e)
		{
			try
			{
				if (PersistentVariables == null)
					return;

				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				// The keys are copied first so that removing entries does not disturb the
				// enumeration.
				foreach (Guid guid in new List<Guid>(PersistentVariables.Keys))
				{
					if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, guid))
						PersistentVariables.Remove(guid);
				}
			}
			catch
			{
			}
		}

		private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			try
			{
				if (e.ProjectHandle == _savedHandle)
				{
					IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(e.ProjectHandle);
					ps.Changed -= ProjectStructure_Changed;
					_savedHandle = -1;
				}
			}
			catch
			{
			}
		}

		private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
		{
			try
			{
				// Null means there is no primary project, so nothing is written.
				if (PersistentVariables == null)
					return;

				WriteAuxiliaryEntry();
			}
			catch
			{
			}
		}


		#endregion

		#region Persistent Attributes

		internal static IArchiveReader CreateArchiveReader(Stream stream)
		{
			IArchiveReader reader = APEnvironment.CreateNewBinaryArchiveReader();
			reader.Initialize(stream);
			return reader;
		}

		internal static IArchiveWriter CreateArchiveWriter(Stream stream)
		{
			IArchiveWriter writer = APEnvironment.CreateNewBinaryArchiveWriter();
			writer.Initialize(stream, Encoding.Default);
			return writer;
		}

		/// <summary>
		/// The whole table is serialized into memory and stored under the primary project's handle,
		/// not under a handle passed in.
		/// </summary>
		internal void WriteAuxiliaryEntry()
		{
			ChunkedMemoryStream stream = null;
			IArchiveWriter writer = null;
			stream = new ChunkedMemoryStream();
			writer = PersistentVariableManager.CreateArchiveWriter(stream);
			writer.Save(_persvartable);
			stream.Flush();
			// The stream is rewound so that the entry is taken from its start.
			stream.Position = 0;
			APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, "PersistentVarLists", stream);

		}

		internal void ReadAuxiliaryEntry(IProject project)
		{
			try
			{
				// If the project has no stored entry, the current table is kept as it is.
				if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "PersistentVarLists"))
				{
					ChunkedMemoryStream stream = null;
					IArchiveReader readerClass = null;
					stream = new ChunkedMemoryStream();

					APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(project.Handle, "PersistentVarLists", stream);
					stream.Position = 0;

					readerClass = PersistentVariableManager.CreateArchiveReader(stream);
					// The "as" cast gives null when the archive holds another type. The finally
					// block then substitutes an empty table.
					_persvartable = readerClass.Load() as PersistentVariableTable;

					// The same buffer is rewound and written back into the project's auxiliary
					// entry.
					stream.Flush();
					stream.Position = 0;
					APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(project.Handle, "PersistentVarLists", stream);
				}
			}
			catch (Exception e)
			{

			}
			finally
			{
				if (_persvartable == null)
					_persvartable = new PersistentVariableTable();
			}
		}

		#endregion Persistent Attributes

		#region Language Model Manager

		/// <summary>
		/// Looks up a resource string of the Strings class. When arguments are given, it is also
		/// filled in with string.Format, for example I18N("X", a) formats the "X" text with a.
		/// </summary>
		internal static string I18N(string st, params object[] args)
		{
			if (args == null || args.Length == 0)
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
			return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st), args);
		}

		/// <summary>
		/// Matches the stored list of the persistent object moPers against its current declaration
		/// text. bListChanged is set when a new list was stored. bBreakCompile is set when the user
		/// rejects type changes. bCheckTypeChanges enables that prompt. Warnings and errors go into
		/// messages.
		/// </summary>
		internal void UpdatePersistentVarlist(VarPersistentObject vpo, IMetaObject moPers, IPreCompileContext4 precom, out bool bListChanged, out bool bBreakCompile, bool bCheckTypeChanges, LList<MMessage> messages)
		{
			LList<Tuple<IVariable, string>> changedToomanyVars = new LList<Tuple<IVariable, string>>();

			bBreakCompile = false;
			bListChanged = false;

			bool lessMinorVersion7 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
			bool hasNewerMinorVersion = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
			bool hasVarPersOrderSupportInPriorVersion = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 20);
			bool hasVarPersOrderSupportInPriorVersion2 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);

			bool supportVarPersOrder = hasVarPersOrderSupportInPriorVersion && (lessMinorVersion7 == false || hasNewerMinorVersion == true);

			bool supportVarPersOrder2 = hasVarPersOrderSupportInPriorVersion2 && (lessMinorVersion7 == false || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0));

			bool supportTooManyVarsChanged = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);

			try
			{
				if (PersistentVariables == null)
					_persvartable.PersistentVariables = new LDictionary<Guid, LList<PersVariable>>();

				string stSnippet = vpo.GetDeclarationSnippet();

				// The declaration text is parsed into a signature named after the object.
				ISignature2 persvarlist = VarPersistentObject.ParseSignature(moPers.Name, stSnippet);

				LList<PersVariable> _varsNew = new LList<PersVariable>();
				LList<PersVariable> _varsOld = new LList<PersVariable>();


				// _varsNew starts as a copy of the stored list, but the PersVariable entries are
				// shared. Field updates made below therefore change the stored entries directly.
				LList<PersVariable> _varsOrderInternally = GetPersistentVariablesByGuid(moPers.ObjectGuid);

				_varsNew.Clear();
				_varsNew.AddRange(_varsOrderInternally.ToArray());

				List<int> typeSizeList = new List<int>();
				List<IVariable> varList = new List<IVariable>();
				List<ISignature> signatureList = new List<ISignature>();

				// The lists run in parallel: signatureList repeats the same signature once per
				// variable, so index i lines up in signatureList, varList and typeSizeList.
				for (int i = 0; i < persvarlist.All.Length; i++)
				{
					// AttributInformationen in variablenObjekte speichern
					if (supportVarPersOrder2 && persvarlist.All[i] is IVariable2)
						(persvarlist.All[i] as IVariable2).AddAttribute("order_in_persistent_editor", i.ToString());

					signatureList.Add(persvarlist);
					varList.Add(persvarlist.All[i]);
				}

				// Fills typeSizeList with one size per variable. A size of -1 is treated below as
				// not yet known.
				precom.CalculateVariableSizes(signatureList, varList, ref typeSizeList);

				// The same map is passed to every BuildCRC call in this run.
				LDictionary<string, uint> mapOfVisitedUDTs = new LDictionary<string, uint>();

				// First build: with nothing stored, the declarations are taken in declaration
				// order, each with its size and CRC.
				if (_varsNew.Count == 0 && persvarlist.All.Length != 0)
				{
					_varsNew.Clear();

					for (int i = 0; i < signatureList.Count; i++)
					{
						ISignature sig = signatureList[i];
						IVariable vv = varList[i];
						int iTypeSize = typeSizeList[i];
						uint CRC = (uint)0;

						iTypeSize = typeSizeList[i];

						bool first = false;

						// A failed CRC build stores a CRC of 0.
						if (!CRCCalculation.BuildCRC(vv.Type, precom, out CRC, ref first, mapOfVisitedUDTs))
							CRC = 0;

						PersVariable persVarTmp = new PersVariable();
						CopyVar(vv, out persVarTmp);
						persVarTmp.TypeSize = iTypeSize;
						persVarTmp.TypeCRC = CRC;

						_varsNew.Add(persVarTmp);
					}
				}
				else
				{
					// Matching run. The stored entries become _varsOld, and the result is rebuilt
					// in _varsNew with the stored order kept. If no declarations remain, every
					// stored entry ends up under a dummy name.
					_varsOld.Clear();
					_varsOld.AddRange(_varsNew.ToArray());
					_varsNew.Clear();

					List<uint> varCRCList = new List<uint>();

					for (int i = 0; i < varList.Count; i++)
					{
						IVariable vv = varList[i];

						bool hasPointer = false;

						uint CRC = 0;

						// hasPointer reports whether the type is or contains a pointer. Either
						// case leads to a warning when supportVarPersOrder2 is set.
						CRCCalculation.BuildCRC(vv.Type, precom, out CRC, ref hasPointer, mapOfVisitedUDTs);

						varCRCList.Add(CRC);

						if (hasPointer)
						{
							if (supportVarPersOrder2)
							{
								if (vv.Type.Class == TypeClass.Pointer)
									messages.Add(new MMessage(moPers, I18N("PointerInList"), vv, Severity.Warning));
								else
									messages.Add(new MMessage(moPers, string.Format(I18N("PointerInDataType"), vv.Type.ToString()), vv, Severity.Warning));
							}
						}
					}

					// These working copies lose each matched declaration, so no declaration is
					// matched twice and whatever remains is treated as new.
					List<int> typeSizeListTmp = new List<int>();
					List<IVariable> varListTmp = new List<IVariable>();
					List<uint> varCRCListTmp = new List<uint>();

					typeSizeListTmp.AddRange(typeSizeList);
					varListTmp.AddRange(varList);
					varCRCListTmp.AddRange(varCRCList);

					List<string> typeChangeList = new List<string>();
					List<string> fatalTypeChangeList = new List<string>();

					// Each stored entry, in stored order, is compared with the declarations still
					// unmatched.
					foreach (PersVariable oldVar in _varsOld)
					{
						bool bFound = false;

						for (int j = 0; j < varListTmp.Count; j++)
						{
							IVariable newVar = varListTmp[j];
							uint newVarCRC = varCRCListTmp[j];

							// A stored size of -1 is filled in once the name and CRC match and the
							// size is now known.
							if (oldVar.Name == newVar.OrgName && oldVar.TypeCRC == newVarCRC && oldVar.TypeSize == -1 && typeSizeListTmp[j] != -1)
							{
								oldVar.TypeSize = typeSizeListTmp[j];
							}

							// When name and CRC match, the type text and comment are updated even
							// if the size still differs.
							if (oldVar.Name == newVar.OrgName && oldVar.TypeCRC == newVarCRC)
							{
								if (oldVar.Type != newVar.Type.ToString())
								{
									oldVar.Type = newVar.Type.ToString();
								}

								oldVar.Comment = newVar.Comment;
							}

							// A dummy entry of unknown size is fatal. The check sits inside the
							// inner loop, so it adds one line for each declaration scanned.
							if (oldVar.TypeSize == -1 && oldVar.Name.StartsWith("Dummy__"))
							{
								string message = string.Format("{0}", oldVar.Type);
								fatalTypeChangeList.Add(message);
							}

							// Same name but a different size or CRC: this is fatal if the stored
							// size is unknown, and otherwise it is reported as a type change. The
							// wording depends on whether the type text itself changed.
							if (oldVar.Name == newVar.OrgName)
							{
								if (oldVar.TypeSize != typeSizeListTmp[j] || oldVar.TypeCRC != newVarCRC)
								{
									if (oldVar.TypeSize == -1)
									{
										string message = string.Format("{0}", oldVar.Type);
										fatalTypeChangeList.Add(message);
									}
									else
									{
										//Nachricht, Typ hat sich geändert

										string message = string.Empty;
										if (oldVar.Type == newVar.Type.ToString())
										{
											message = string.Format(I18N("VarPersTypeChangedListTemplate2", newVar.OrgName, oldVar.Type), new object[] { });
										}
										else
										{
											message = string.Format(I18N("VarPersTypeChangedListTemplate", newVar.OrgName, oldVar.Type, newVar.Type), new object[] { });
										}

										typeChangeList.Add(message);

										changedToomanyVars.Add(new Tuple<IVariable, string>(newVar, message));
									}
								}
							}

							// A full match needs name, size and CRC. Initial value, attributes
							// with their values, and address are then taken from the declaration.
							if (oldVar.Name == newVar.OrgName && oldVar.TypeSize == typeSizeListTmp[j] && oldVar.TypeCRC == newVarCRC)
							{
								bFound = true;
								
								if (newVar.Initial != null)
									oldVar.Initial = newVar.Initial.ToString();
								else
									oldVar.Initial = string.Empty;

								oldVar.Attributes = newVar.Attributes;
								if (newVar.Attributes.Length != 0)
								{
									oldVar.AttributesValue.Clear();
									foreach (string attribute in newVar.Attributes)
										oldVar.AttributesValue.Add(newVar.GetAttributeValue(attribute));
								}
								else
								{
									oldVar.AttributesValue.Clear();
								}

								if (newVar.Address != null)
									oldVar.Address = newVar.Address.ToString();
								else
									oldVar.Address = string.Empty;

								// Dummy names are not expected to match a declaration, and such an
								// entry is not added.
								if (oldVar.Name.StartsWith("Dummy__"))
								{
									// do not add!!
									System.Diagnostics.Debug.Assert(false);
								}
								else
								{
									_varsNew.Add(oldVar);
								}

								// All three working lists drop index j together to stay aligned.
								// The break is needed because j is no longer valid after the
								// removal.
								varListTmp.RemoveAt(j);
								typeSizeListTmp.RemoveAt(j);
								varCRCListTmp.RemoveAt(j);

								break;
							}
						}

						// A stored entry with no match keeps its slot under a dummy name. For
						// example, "Speed" becomes "Dummy__Speed". If that name is already taken,
						// it becomes "Dummy__Speed__0", "__1" and so on with supportVarPersOrder,
						// or else the taken name plus "_0", "_1". The loop repeats until no entry
						// in _varsNew has the name.
						if (!bFound)
						{
							string stPersVarNewName = string.Empty;
							PersVariable persVarTmp = new PersVariable();

							if (oldVar.Name.StartsWith("Dummy__"))
							{
								stPersVarNewName = oldVar.Name;
							}
							else
							{
								stPersVarNewName = string.Concat("Dummy__", oldVar.Name);

								int k = 0;
								bool bFoundAlreadyFool = false;

								do
								{
									bFoundAlreadyFool = false;

									foreach (PersVariable persTemp in _varsNew)
									{
										if (persTemp.Name == stPersVarNewName)
										{
											if (supportVarPersOrder)
											{
												stPersVarNewName = String.Concat("Dummy__", oldVar.Name, "__", k.ToString());
											}
											else
											{
												stPersVarNewName = String.Concat(persTemp.Name, "_", k.ToString());
											}
											k++;
											bFoundAlreadyFool = true;
										}
									}
								}
								while (bFoundAlreadyFool);
							}

							CopyVar2(oldVar, stPersVarNewName, out persVarTmp);

							// With supportTooManyVarsChanged, a renamed entry whose type size is 0
							// is dropped.
							if (!supportTooManyVarsChanged || persVarTmp.TypeSize != 0)
								_varsNew.Add(persVarTmp);
						}
					}

					// The declarations left unmatched are new, and they are appended in
					// declaration order with their size and CRC.
					for (int i = 0; i < varListTmp.Count; i++)
					{
						IVariable _var = varListTmp[i];
						int iTypeSize = typeSizeListTmp[i];

						PersVariable persVarTmp = new PersVariable();
						CopyVar(_var, out persVarTmp);
						_varsNew.Add(persVarTmp);
						persVarTmp.TypeSize = iTypeSize;
						persVarTmp.TypeCRC = varCRCListTmp[i];
					}

					// The loop runs backwards so that RemoveAt does not skip the entry that
					// follows.
					for (int i = _varsNew.Count - 1; i >= 0; i--)
					{
						if (_varsNew[i].DummyVar)
							_varsNew.RemoveAt(i);
					}

					// A fatal change shows the list, empties the object's persistent list and
					// saves the object. It then returns without updating the table and without
					// breaking the compile.
					if (fatalTypeChangeList.Count > 0)
					{
						// Internal error! Please create an internal Ticket

						StringBuilder stFatalTypeChangeList = new StringBuilder();
						stFatalTypeChangeList.AppendLine(I18N("VarPersTypeChangedListHeaderFatal"));
						foreach (string st in fatalTypeChangeList)
							stFatalTypeChangeList.AppendLine(st);
						APEnvironment.MessageService.Information(stFatalTypeChangeList.ToString(), "VarPersTypeChangedListHeaderFatal");

						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(moPers.ProjectHandle, moPers.ObjectGuid);
						IPersistentGVLObject2 _internalList = mo.Object as IPersistentGVLObject2;
						_internalList.CleanList();
						if (_internalList is VarPersistentObject)
							(_internalList as VarPersistentObject).MyPersistents.Clear();
						APEnvironment.ObjectMgr.SetObject(mo, true, this);
						bBreakCompile = false;
						return;
					}

					// The user is asked only when bCheckTypeChanges is set. Up to 31 lines are
					// listed, since the break comes at i == 30 after appending, and "..." follows
					// when there are more than 30.
					if (typeChangeList.Count > 0)
					{
						if (bCheckTypeChanges)
						{
							StringBuilder message = new StringBuilder();
							message.AppendLine(I18N("VarPersTypeChangedListHeader"));

							int i = 0;
							foreach (string partMessage in typeChangeList)
							{
								message.AppendLine(partMessage);
								if (i == 30)
									break;
								i++;
							}

							if (typeChangeList.Count > 30)
								message.AppendLine("...");

							message.AppendLine(I18N("VarPersTypeChangedListQuery"));

							PromptResult res = APEnvironment.MessageService.Prompt(message.ToString(), PromptChoice.YesNo, PromptResult.No, "VarPersTypeChangedListHeader");

							// Answering No adds an error plus one information message per changed
							// variable, breaks the compile and leaves the stored list unchanged.
							// Answering Yes goes on to store the list, in which the changed
							// variables have become dummies.
							if (res == PromptResult.No)
							{
								messages.Add(new MMessage(moPers, I18N("VarPersTypeChangedListErrorMessage"), null, Severity.Error));

								foreach (Tuple<IVariable, string> message2 in changedToomanyVars)
									messages.Add(new MMessage(moPers, message2.Item2, message2.Item1, Severity.Information));

								bBreakCompile = true;	// If changes are made to the database, compiler will terminate
								return;
							}
						}
					}
				}

				// The new list is stored only when its length differs or CompareIntVarLists finds
				// a difference.
				if (_varsNew.Count == _varsOrderInternally.Count)
					bListChanged = CompareIntVarLists(_varsNew, _varsOrderInternally);
				else
					bListChanged = true;
				if (bListChanged)
					PersistentVariables[moPers.ObjectGuid] = _varsNew;
			}
			catch (Exception e)
			{
			}
			
		}

		/// <summary>
		/// Unless the OEM setting NoClearAtCleanAll is present and true, this finds the persistent
		/// objects whose list has changed. It then asks once and, on Yes, empties and saves each of
		/// them.
		/// </summary>
		private void OnClearAll(object sender, EventArgs e)
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return;
				if (APEnvironment.Engine.OEMCustomization.HasValue("PersistentVariables", "NoClearAtCleanAll") && APEnvironment.Engine.OEMCustomization.GetBoolValue("PersistentVariables", "NoClearAtCleanAll"))
				{
					return;
				}
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				List<Guid> lObjectsWithChangedList = new List<Guid>();
				foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
					if (typeof(IPersistentGVLObject3).IsAssignableFrom(mos.ObjectType))
					{
						IMetaObject io = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
						IPersistentGVLObject3 _internalList = io.Object as IPersistentGVLObject3;
						if (_internalList.CheckIfListIsChanged())
							lObjectsWithChangedList.Add(objectGuid);
					}
				}
				if (lObjectsWithChangedList.Count == 0)
					return;
				string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAllPrompt");
				if (APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo,PromptResult.Yes, "CleanAllPrompt") == PromptResult.Yes)
				{
					foreach (Guid guid in lObjectsWithChangedList)
					{
						IMetaObject io = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guid);
						IPersistentGVLObject3 _internalList = io.Object as IPersistentGVLObject3;
						_internalList.CleanList();
						APEnvironment.ObjectMgr.SetObject(io, true, this);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// After location, records for each declared variable the compiled size of its stored
		/// entry, matched by name without regard to case.
		/// </summary>
		private void OnAfterLocation(object sender, CompileEventArgs e)
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return;
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, e.ApplicationGuid);
				if (!typeof(IApplicationObject).IsAssignableFrom(moStub.ObjectType))
					return;

				VarPersistentObject _internalPersistent = null;

				// Only the first child implementing IPersistentGVLObject is used. If that child is
				// not a VarPersistentObject, the cast gives null and the method returns.
				foreach (Guid guid in moStub.SubObjectGuids)
				{
					IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
					if (typeof(IPersistentGVLObject).IsAssignableFrom(child.ObjectType))
					{
						IMetaObject subMeta = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
						_internalPersistent = subMeta.Object as VarPersistentObject;
						break;
					}
				}

				if (_internalPersistent == null)
					return;

				if (_internalPersistent.ExtendedPersistent())
				{
					ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(moStub.ObjectGuid);
					if (cc == null)
						return;

					ISignature globalVarDecls = cc.GetSignature(_internalPersistent.MetaObject.ObjectGuid);
					if (globalVarDecls == null)
						return;

					IVariable prevVar = null;

					IScope scope = cc.CreateGlobalIScope();
					foreach (IVariable var in globalVarDecls.All)
					{
						PersVariable persVar = null;
						foreach (PersVariable persVarTmp in _internalPersistent.MyPersistents)
						{
							if (string.Equals(persVarTmp.Name, var.Name, StringComparison.OrdinalIgnoreCase))
							{
								persVar = persVarTmp;
								break;
							}
						}

						int iSize = var.CompiledType.Size(scope);

						if (persVar != null)
							persVar.CompiledTypeSize = iSize;

						// GapBefore is written only when the offsets do not touch. For example, a
						// previous variable at offset 0 of size 4 followed by one at offset 8
						// gives 4. Otherwise the old value is kept.
						if (persVar != null && prevVar != null)
						{
							int iPrevSize = prevVar.CompiledType.Size(scope);
							if (prevVar.DataLocation.Offset + iPrevSize != var.DataLocation.Offset)
								persVar.GapBefore = var.DataLocation.Offset - (prevVar.DataLocation.Offset + iPrevSize);
						}

						prevVar = var;
					}
				}
			}
			catch
			{
			}
		}


		/// <summary>
		/// Finds the application's persistent GVL the same way as OnAfterLocation and runs
		/// UpdatePersistentVarlist on it before compiling.
		/// </summary>
		private void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return;
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, e.ApplicationGuid);
				if (!typeof(IApplicationObject).IsAssignableFrom(moStub.ObjectType))
					return;

				VarPersistentObject _internalPersistent = null;
				IMetaObject currentObject = null;

				foreach (Guid guid in moStub.SubObjectGuids)
				{
					IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
					if (typeof(IPersistentGVLObject).IsAssignableFrom(child.ObjectType))
					{
						IMetaObject subMeta = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
						_internalPersistent = subMeta.Object as VarPersistentObject;
						currentObject = subMeta;
						break;
					}
				}

				if (_internalPersistent == null)
					return;

				if (_internalPersistent.ExtendedPersistent())
				{
					IPreCompileContext4 precom = APEnvironment.LanguageModelMgr.GetPrecompileContext(moStub.ObjectGuid) as IPreCompileContext4;
					if (precom == null)
						return;

					bool bListChanged = false;
					bool bBreakCompile = false;

					// The type-change prompt and the message output happen only for
					// BeforeCompileEventArgs.
					bool bCheckTypeChanges = e is BeforeCompileEventArgs;

					LList<MMessage> messages = new LList<MMessage>();

					UpdatePersistentVarlist(_internalPersistent, currentObject, precom, out bListChanged, out bBreakCompile, bCheckTypeChanges, messages);

					// The object is read again because UpdatePersistentVarlist may have stored a
					// modified copy through SetObject.
					IMetaObject io = APEnvironment.ObjectMgr.GetObjectToRead(currentObject.ProjectHandle, currentObject.ObjectGuid);
					_internalPersistent = io.Object as VarPersistentObject;
					currentObject = io;

					if (e is BeforeCompileEventArgs)
					{
						foreach (MMessage messageInstance in messages)
							(e as BeforeCompileEventArgs).AddMessage(messageInstance);
					}

					// Workaround: The MetaObject has to be refreshed via GetObjectToRead in order to get the right dependencies on the GVL.
					// Otherwise the changes of the persistant GVL are not detected by subsequent compiles.
					_internalPersistent.DoInternalList = true;
					APEnvironment.LanguageModelMgr.PutLanguageModel(_internalPersistent, false);
					// The flag is reset right after PutLanguageModel, so it is set only for the
					// duration of that call.
					_internalPersistent.DoInternalList = false;
				}
			}
			catch
			{
			}
		}


		/// <summary>
		/// Subscribed in AttachToObjectMgr, but its body is empty, so object modifications have no
		/// effect here.
		/// </summary>
		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			
		}


		#endregion

		#region PersVariable <=> IVariable

		/// <summary>
		/// Builds a stored entry from a declaration, using OrgName for the name. Convert.ToString
		/// turns a null initial value or address into "". TypeSize and TypeCRC are left for the
		/// caller to set.
		/// </summary>
		public static void CopyVar(IVariable persVarOld, out PersVariable persVarNew)
		{
			persVarNew	= new PersVariable();
			persVarNew.SourcePosition	= Convert.ToString(persVarOld.SourcePosition.Position);
			persVarNew.SourcePositionOffset = persVarOld.SourcePosition.PositionOffset;
			persVarNew.Attributes		= persVarOld.Attributes;
			foreach (string attribute in persVarOld.Attributes)
				persVarNew.AttributesValue.Add(persVarOld.GetAttributeValue(attribute));
			persVarNew.Initial			= Convert.ToString(persVarOld.Initial);
			persVarNew.Name				= Convert.ToString(persVarOld.OrgName);
			persVarNew.Type				= Convert.ToString(persVarOld.Type);
			persVarNew.Address			= Convert.ToString(persVarOld.Address);
			persVarNew.Comment			= persVarOld.Comment;
			persVarNew.TypeUserdef		= Convert.ToString(persVarOld.Type.Class);
		}

		/// <summary>
		/// Copies a stored entry under a new name, including size, CRC, compiled size and gap, so
		/// the dummy keeps the layout data of the original.
		/// </summary>
		public static void CopyVar2(PersVariable persVarOld, string stPersVarNewName, out PersVariable persVarNew)
		{
			persVarNew = new PersVariable();
			persVarNew.SourcePosition = persVarOld.SourcePosition;
			persVarNew.SourcePositionOffset = persVarOld.SourcePositionOffset;
			persVarNew.Attributes = persVarOld.Attributes;
			foreach (string attribute in persVarOld.Attributes)
				persVarNew.AttributesValue.Add(attribute);
			persVarNew.Initial = persVarOld.Initial;
			persVarNew.Name = stPersVarNewName;
			persVarNew.Type = persVarOld.Type;
			persVarNew.Address = persVarOld.Address;
			persVarNew.Comment = persVarOld.Comment;
			persVarNew.TypeUserdef = persVarOld.TypeUserdef;
			persVarNew.TypeSize = persVarOld.TypeSize;
			persVarNew.TypeCRC = persVarOld.TypeCRC;
			persVarNew.CompiledTypeSize = persVarOld.CompiledTypeSize;
			persVarNew.GapBefore = persVarOld.GapBefore;
		}

		/// <summary>
		/// Compares two lists of equal length position by position, so a reordering counts as a
		/// change. Returns true at the first difference in name, type, initial value, address,
		/// source position, comment or attributes. TypeSize and TypeCRC are not compared.
		/// </summary>
		private bool CompareIntVarLists(LList<PersVariable> varsOrderInternallyTmp, LList<PersVariable> _varsOrderInternally)
		{
			bool bListChanged = false;
			if (varsOrderInternallyTmp.Count != _varsOrderInternally.Count)
				return true;
			for (int i = 0; i <= varsOrderInternallyTmp.Count - 1; i++)
			{
				if (varsOrderInternallyTmp[i].Name == _varsOrderInternally[i].Name &&
					varsOrderInternallyTmp[i].Type == _varsOrderInternally[i].Type &&
					varsOrderInternallyTmp[i].Initial == _varsOrderInternally[i].Initial &&
					varsOrderInternallyTmp[i].Address == _varsOrderInternally[i].Address &&
					varsOrderInternallyTmp[i].SourcePosition == _varsOrderInternally[i].SourcePosition &&
					varsOrderInternallyTmp[i].SourcePositionOffset == _varsOrderInternally[i].SourcePositionOffset &&
					varsOrderInternallyTmp[i].Comment == _varsOrderInternally[i].Comment)
				{
					if (varsOrderInternallyTmp[i].Attributes.Length == _varsOrderInternally[i].Attributes.Length)
					{
						for (int ii = 0; ii < varsOrderInternallyTmp[i].Attributes.Length - 1; ii++)
						{
							if (varsOrderInternallyTmp[i].Attributes[ii] != _varsOrderInternally[i].Attributes[ii])
							{
								bListChanged = true;
								break;
							}
						}
					}
					else
					{
						bListChanged = true;
						break;
					}

					if (varsOrderInternallyTmp[i].AttributesValue.Count == _varsOrderInternally[i].AttributesValue.Count)
					{
						for (int ii = 0; ii < varsOrderInternallyTmp[i].AttributesValue.Count - 1; ii++)
						{
							if (varsOrderInternallyTmp[i].AttributesValue[ii] != _varsOrderInternally[i].AttributesValue[ii])
							{
								bListChanged = true;
								break;
							}
						}
					}
					else
					{
						bListChanged = true;
						break;
					}
				}
				else
				{
					bListChanged = true;
					break;
				}
			}
			return bListChanged;
		}

		#endregion PersVariable <=> IVariable
	}

	#endregion CLASS PersistentVariableManager - PRIVATE

}
