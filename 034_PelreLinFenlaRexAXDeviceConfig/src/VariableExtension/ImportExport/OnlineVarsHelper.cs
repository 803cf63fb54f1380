/*
 * Collects online variable references for watching, and writes watched references to the device
 * application. GetPersistentVarsAndRef picks variables from the active persistent GVL editor,
 * either its new-mode list or entries with a "map_to" attribute. Each variable is resolved against
 * its POU's signature. Complex types are flattened into leaf paths by the mutually recursive
 * ParseComplexVar and ParseChildren. Every leaf becomes a VarDeclaration, and each valid IVarRef4
 * is enqueued on a shared queue. WatchVariables then drains that queue under pause, cancel and
 * timeout control, creating watches that the caller later releases with EndWatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.AXVisuExtension;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.GVLObject;
using System.Threading;
using System.Text;
using System.Diagnostics;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport
{
		internal static partial class OnlineVarsHelper
		{
				/// <summary>
				/// Resolves the online application for Utilities.AppGuid and writes every reference
				/// in the list in a single WriteVariables call.
				/// </summary>
				public static void WriteVariablesToDevice(List<IOnlineVarRef8> vars)
				{
						IOnlineApplication app = SystemInstances.OnlineMgr.GetApplication(Utilities.AppGuid);
						IOnlineVarRef[] varRefArr = vars.ToArray();
						app.WriteVariables(varRefArr);
				}

				/// <summary>
				/// Returns null for a null declaration; otherwise converts the declaration's
				/// literal into an object for the application identified by Utilities.AppGuid.
				/// </summary>
				public static object GetPreparationValue(VarDeclaration var)
				{
						if (var != null)
								return OnlineCommandHelper.ConvertLiteralToObject(var, Utilities.AppGuid);

						return null;
				}

				/// <summary>
				/// Treats a type as enum-like when at least one sub-element carries a variable
				/// flagged IS_CONSTANT. The loop stops at the first such child, and a type with no
				/// sub-elements yields false.
				/// </summary>
				private static bool IsEnum(IType var, IPreCompileContext pcc, Guid objectguid)
				{
						bool ret = false;
						var children = APEnvironment.CommentService.GetSubElements(var, pcc, objectguid);
						foreach (var child in children)
						{
								if (child.Variable != null && child.Variable.HasFlag(VarFlag.IS_CONSTANT))
								{
										ret = true;
										break;
								}
						}
						return ret;
				}

				/// <summary>
				/// Flattens top-level identifiers into a map from path to leaf identifier,
				/// returning an empty map without a pre-compile context or with an empty object
				/// guid. Pointers, references and variables rejected by IsValidType are skipped.
				/// Complex members expand through ParseComplexVar, and Dictionary.Add throws if two
				/// leaves produce the same path.
				/// </summary>
				private static Dictionary<string, IIdentifierInfo> ParseComplexVars(IIdentifierInfo[] children, IPreCompileContext preCompileContext, Guid objectguid)
				{
						var retDic = new Dictionary<string, IIdentifierInfo>();
						if (preCompileContext == null || objectguid == Guid.Empty)
								return retDic;


						foreach (var item in children)
						{
								var curPath = item.Name;
								if (item.Type is IPointerType || item.Type is IReferenceType
										|| !IsValidType(item.Variable))
										continue;

								if (IsComplexType(item.Type, preCompileContext, objectguid))
								{
										var vars = ParseComplexVar(item, curPath, preCompileContext, objectguid);
										foreach (var var in vars)
										{
												retDic.Add(var.Key, var.Value);
										}
								}
								else
								{
										retDic.Add(curPath, item);
								}
						}

						return retDic;
				}

				private static Dictionary<string, IIdentifierInfo> ParseComplexVar(IIdentifierInfo var, string root, IPreCompileContext preCompileContext, Guid objectguid)
				{
						Dictionary<string, IIdentifierInfo> retDic = new Dictionary<string, IIdentifierInfo>();
						if (preCompileContext == null || objectguid == Guid.Empty)
								return retDic;

						var children = APEnvironment.CommentService.GetSubElements(var.Type, preCompileContext, objectguid);
						var curPath = root;
						// Structure members get a dot separator, while array children are appended
						// with no dot. A null or empty root adds no separator, so keys stay
						// relative. Example: root "st" and member "a" give "st.a".
						if (!(var.Type is IArrayType))
						{
								if (curPath != null && curPath != "")
										curPath += ".";
						}
						ParseChildren(children, curPath, retDic, preCompileContext, objectguid);

						return retDic;
				}

				/// <summary>
				/// Each child name is appended to the prefix, and a null prefix yields just the
				/// child name. Complex children recurse through ParseComplexVar; leaves go into the
				/// shared output map, which throws on a repeated path.
				/// </summary>
				private static void ParseChildren(IIdentifierInfo[] children, string path, IDictionary<string, IIdentifierInfo> output, IPreCompileContext preCompileContext, Guid objectguid)
				{
						foreach (var child in children)
						{
								var curPath = path + child.Name;
								if (child.Type is IPointerType || child.Type is IReferenceType
										|| !IsValidType(child.Variable))
										continue;

								if (IsComplexType(child.Type, preCompileContext, objectguid))
								{
										var vars = ParseComplexVar(child, curPath, preCompileContext, objectguid);
										foreach (var var in vars)
										{
												output.Add(var.Key, var.Value);
										}
								}
								else
								{
										output.Add(curPath, child);
								}
						}
				}

				private static bool IsComplexType(IType type, IPreCompileContext preCompileContext, Guid objectguid)
				{
						// These three type names are answered by string comparison before any type
						// test, so they are always leaves.
						if (type.ToString() == "XWORD" || type.ToString() == "XINT" || type.ToString() == "UXINT")
								return false;
						// Complex means a user-defined type that is not enum-like, or any array;
						// && binds before ||.
						return ((type is IUserdefType) && !IsEnum(type, preCompileContext, objectguid) || type is IArrayType);
				}

				/// <summary>
				/// Resolves one reference per flattened child and records a VarDeclaration for
				/// every child, including children whose reference is missing or invalid. Only
				/// valid references get a display expression and are queued. Results are keyed by
				/// rootName ignoring case, so a repeated root name makes Add throw.
				/// </summary>
				private static Dictionary<string, List<VarDeclaration>> GetComplexVarRef(List<ComplexVar> complexVars, string rootPath, Guid applicationGuid, Guid openWindowGuid, Queue<IVarRef> varRefs)
				{
						Dictionary<string, List<VarDeclaration>> complexDic = new Dictionary<string, List<VarDeclaration>>(StringComparer.OrdinalIgnoreCase);
						foreach (var complexVar in complexVars)
						{
								var tmpList = new List<VarDeclaration>();
								foreach (var item in complexVar.children)
								{
										var path = GetWatchPathAndVarDec(rootPath, complexVar, item, tmpList);
										// Root and path are both upper-cased before lookup, and
										// the open-window guid is passed as the scope object.
										IVarRef4 varRef = ((ILanguageModelManager22)APEnvironment.LanguageModelMgr).GetVarReference(applicationGuid, rootPath.ToUpper(), path.ToString().ToUpper(), 0, openWindowGuid) as IVarRef4;
										if (varRef != null && !varRef.GetFlag(VarRefFlag.VALIDITY_CHECKED_AND_INVALID))
										{
												SetVarRefDisplayExpression(varRef, path.ToString(), rootPath);
												varRefs.Enqueue(varRef);
										}
								}
								complexDic.Add(complexVar.rootName, tmpList);
						}
						return complexDic;
				}

				/// <summary>
				/// Builds the watch path with the optional rootPath in front and the declaration
				/// name without it, then adds the declaration to vars. Example: rootPath "GVL",
				/// rootName "st" and key "a" give watch path "GVL.st.a" and name "st.a". For arrays
				/// the key follows the root name with no dot.
				/// </summary>
				private static StringBuilder GetWatchPathAndVarDec(string rootPath, ComplexVar complexVar, KeyValuePair<string, IIdentifierInfo> item, ICollection<VarDeclaration> vars)
				{
						StringBuilder watchPath = new StringBuilder();
						if (rootPath == null || rootPath == "")
								watchPath.Append(complexVar.rootName);
						else
								watchPath.Append(rootPath + '.' + complexVar.rootName);

						var varDec = new VarDeclaration();
						if (!complexVar.isArray)
						{
								watchPath.Append('.' + item.Key);
								varDec.Name = complexVar.rootName + '.' + item.Key;
						}
						else
						{
								watchPath.Append(item.Key);
								varDec.Name = complexVar.rootName + item.Key;
						}
						varDec.Type = item.Value.Type.ToString();
						vars.Add(varDec);
						return watchPath;
				}

				/// <summary>
				/// Tries each name as rootPath.name first. If that gives no valid reference, it
				/// retries with a path qualified by the application's topmost ancestor and the
				/// application's own name.
				/// </summary>
				private static void GetSimpleVarRef(List<string> simpleVarNames, string rootPath, Guid applicationGuid, Queue<IVarRef> varRefs)
				{
						foreach (var varName in simpleVarNames)
						{
								var path = rootPath + '.' + varName;
								IVarRef4 varRef = (SystemInstances.LanguageModelMgr as ILanguageModelManager22).GetVarReference(applicationGuid, path, true) as IVarRef4;


								if (varRef != null && !varRef.GetFlag(VarRefFlag.VALIDITY_CHECKED_AND_INVALID))
								{
										SetVarRefDisplayExpression(varRef, path, rootPath);
										varRefs.Enqueue(varRef);
								}
								else
								{
										// If the application guid is empty or not in the primary
										// project, the prefix stays empty and the retry uses the
										// bare path.
										var tmp = string.Empty;
										if (applicationGuid != Guid.Empty
												&& APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid))
										{
												var app = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid);
												tmp = app.Name;
												var par = app;
												// Walks parent guids up to the object with no
												// parent. Example: topmost object "T", application
												// "A" and path "GVL.x" give "T.A.GVL.x" for the
												// retry.
												while (par.ParentObjectGuid != Guid.Empty)
												{
														par = APEnvironment.ObjectMgr.GetMetaObjectStub(par.ProjectHandle, par.ParentObjectGuid);
												}
												tmp = par.Name + "." + tmp + ".";
										}
										varRef = (SystemInstances.LanguageModelMgr as ILanguageModelManager22).GetVarReference(applicationGuid, "", tmp + path, -1, Guid.Empty) as IVarRef4;

										if (varRef != null && !varRef.GetFlag(VarRefFlag.VALIDITY_CHECKED_AND_INVALID))
										{
												SetVarRefDisplayExpression(varRef, path, rootPath);
												varRefs.Enqueue(varRef);
										}
								}
						}
				}

				private static void SetVarRefDisplayExpression(IVarRef4 varRef, string refPath, string rootPath)
				{
						// With no active IEditorView the full reference path is displayed.
						IEditorView currentEditor = APEnvironment.Engine.Frame.ActiveView as IEditorView;
						IMetaObjectStub openWindow = currentEditor == null ? null : APEnvironment.ObjectMgr.GetMetaObjectStub(currentEditor.Editor.ProjectHandle, currentEditor.Editor.ObjectGuid);
						// When the active editor's object name equals rootPath ignoring case, the
						// "rootPath." prefix is dropped, so "GVL.x" shows as "x" inside GVL's
						// editor. The Substring relies on refPath starting with rootPath plus a
						// one-character separator.
						if (openWindow != null && string.Compare(rootPath, openWindow.Name, StringComparison.OrdinalIgnoreCase) == 0)
						{
								varRef.DisplayExpression = refPath.Substring(openWindow.Name.Length + 1);
						}
						else
						{
								varRef.DisplayExpression = refPath;
						}
				}

				/// <summary>
				/// Receives each newly created watch; returning true skips attaching the change
				/// handler and resuming monitoring in WatchVariable.
				/// </summary>
				public delegate bool CallbackAfterWatchVar(IOnlineVarRef8 var);

				public delegate bool CallbackBeforeWatchVar();

				/// <summary>
				/// Drains the queue one reference at a time and returns false only on a timeout
				/// with items still queued; an empty queue or a cancellation returns true.
				/// resetEvent is waited on before every item, so resetting it pauses the loop
				/// between items. A seconds value of zero disables the timeout.
				/// </summary>
				public static bool WatchVariables(int seconds, Queue<IVarRef> varRefs, CallbackBeforeWatchVar beforeWatch, CallbackAfterWatchVar afterWatch, OnlineVarRefEventHandler delVarStateChanged, CancellationToken ct, ManualResetEvent resetEvent)
				{
						if (varRefs.Count == 0)
								return true;
						var isTimeOut = false;
						var startTime = DateTime.Now;
						var maxTime = new TimeSpan(0, 0, seconds);
						while (varRefs.Count != 0)
						{
								// The timeout is measured after each item and acted on at the next
								// iteration, so at least one reference is always watched. Example:
								// with seconds 5, an item finishing at 6 s with more queued
								// returns false.
								if (isTimeOut && seconds != 0)
										return false;
								resetEvent.WaitOne();
								// Cancellation is checked only after the wait, so a paused loop
								// sees it once the event is set again.
								if (ct.IsCancellationRequested)
								{
										return true;
								}
								beforeWatch();
								WatchVariable(varRefs.Dequeue(), delVarStateChanged, afterWatch);
								isTimeOut = (DateTime.Now - startTime) > maxTime;
						}
						return true;
				}


				/// <summary>
				/// Creates a watch for one reference and passes it to afterWatch. The watch is not
				/// released here, so whoever keeps it must call EndWatch. Null references and
				/// watches that are not IOnlineVarRef8 are dropped without notice.
				/// </summary>
				private static void WatchVariable(IVarRef varRef, OnlineVarRefEventHandler delVarStateChanged, CallbackAfterWatchVar afterWatch)
				{
						if (varRef == null)
						{
								return;
						}
						IOnlineVarRef8 varWatch = APEnvironment.OnlineMgr.CreateWatch(varRef) as IOnlineVarRef8;
						if (varWatch == null)
								return;
						// Copies the expression set by SetVarRefDisplayExpression; the cast
						// expects an IVarRef4, as the references queued by this class are.
						varWatch.DisplayExpression = (varRef as IVarRef4).DisplayExpression;
						bool changeValue = afterWatch(varWatch);

						// When afterWatch returns false, the handler is subscribed and monitoring
						// resumed. After a 5 ms pause the handler also runs once directly,
						// independent of any Changed event.
						if (!changeValue && delVarStateChanged != null)
						{
								varWatch.Changed += delVarStateChanged;
								varWatch.ResumeMonitoring();
								System.Threading.Thread.Sleep(5);
								delVarStateChanged(varWatch);
						}
				}

				/// <summary>
				/// Undoes WatchVariable's setup: unsubscribes the handler, suspends monitoring,
				/// then releases the watch, ignoring any exception from Release. A null watch does
				/// nothing.
				/// </summary>
				public static void EndWatch(IOnlineVarRef varWatch, OnlineVarRefEventHandler delVarStateChanged)
				{
						if (varWatch == null) return;
						if (delVarStateChanged != null)
								varWatch.Changed -= delVarStateChanged;
						varWatch.SuspendMonitoring();
						try
						{
								varWatch.Release();
						}
						catch
						{
						}
				}

				/// <summary>
				/// A null variable counts as valid. Otherwise it is rejected if it has the "hide"
				/// attribute while hideInvalid is true, or any of the PUBLIC, PRIVATE, IS_CONSTANT,
				/// TEMP_VAR, IS_PROTECTED or IS_INTERNAL flags.
				/// </summary>
				private static bool IsValidType(IVariable variable, bool hideInvalid = true)
				{
						if (variable == null)
								return true;
						if (variable.HasAttribute("hide") && hideInvalid)
								return false;
						var isPublic = !variable.GetFlag(VarFlag.PUBLIC)
										&& !variable.GetFlag(VarFlag.PRIVATE)
										&& !variable.GetFlag(VarFlag.IS_CONSTANT);
						var isScope = !variable.GetFlag(VarFlag.TEMP_VAR)
										&& !variable.GetFlag(VarFlag.IS_PROTECTED)
										&& !variable.GetFlag(VarFlag.IS_INTERNAL)
										;
						return (isPublic && isScope);
				}

				/// <summary>
				/// Returns the declarations found and fills varRefs with valid references, or
				/// returns an empty list when Utilities.IsPersistentVars is false. With a new-mode
				/// persistent GVL open, every variable in its new-mode list is processed. Otherwise
				/// only "map_to" variables in the editor's signature are processed, and a missing
				/// reference context or signature gives an empty list.
				/// </summary>
				public static List<VarDeclaration> GetPersistentVarsAndRef(Queue<IVarRef> varRefs)
				{
						var referencedVars = new List<VarDeclaration>();
						if (!Utilities.IsPersistentVars())
								return referencedVars;
						var pobj = GetNewModeObject();
						if (pobj != null)
						{
								foreach (IVariable var in pobj.GetNewModeVarList())
								{
										GetReferencedVarRef(var, referencedVars, varRefs);
								}
								return referencedVars;
						}

						var referenceContext = (SystemInstances.LanguageModelMgr as ILanguageModelManager21).GetReferenceContextIfAvailable(Utilities.AppGuid);
						if (referenceContext == null)
								return referencedVars;
						// Assumes the active view is an editor.
						var signatureGvl = referenceContext.GetSignature(((APEnvironment.Engine.Frame.ActiveView as IEditorView).Editor).ObjectGuid);
						if (signatureGvl == null)
								return referencedVars;

						foreach (var curVar in signatureGvl.All)
						{
								if (!curVar.HasAttribute("map_to"))
										continue;
								GetReferencedVarRef(curVar, referencedVars, varRefs);

						}
						return referencedVars;
				}

				/// <summary>
				/// Returns the active editor's var-declaration owner only when it is an
				/// IPersistentGVLObject4 in new mode; otherwise null.
				/// </summary>
				public static IPersistentGVLObject4 GetNewModeObject()
				{
						var varDecEditor = VarDeclareEditorHelper.GetVarDeclObject(SystemInstances.Engine.Frame.ActiveView as IEditor);
						if (varDecEditor != null)
						{
								var pobj = (varDecEditor.OwnerObject.MetaObject.Object) as IPersistentGVLObject4;
								if (pobj != null && pobj.IsNewMode())
										return pobj;
						}
						return null;
				}

				/// <summary>
				/// The lookup path is the variable's OrgName in new mode and its "map_to" value
				/// otherwise. Its first dot-separated segment names the POU found by FindPouObject.
				/// Exactly one identifier must match the path; otherwise a debug line is written
				/// and nothing is added.
				/// </summary>
				private static void GetReferencedVarRef(IVariable var, List<VarDeclaration> referencedVars, Queue<IVarRef> varRefs)
				{
						var curPath = var.OrgName;
						if (GetNewModeObject() == null)
						{
								curPath = var.GetAttributeValue("map_to");
						}
						var tmp = curPath.Split('.')[0];
						var gvlMos = Utilities.FindPouObject(tmp);

						if (gvlMos == null)
						{
								return;
						}
						var signature = APEnvironment.LanguageModelMgr.FindSignature(gvlMos.ObjectGuid, out IPreCompileContext preCompileContext);

						if (signature == null || preCompileContext == null)
								return;
						var identInfos = preCompileContext.GetIdentifierInfo(gvlMos.ObjectGuid, curPath);
						if (identInfos == null || identInfos.Length != 1)
						{
								Debug.WriteLine("Wrong path in GVL: " + curPath);
								return;
						}
						var identInfo = identInfos[0];
						// Properties are excluded along with pointers and references. IsValidType
						// gets hideInvalid false, so "hide" does not exclude here.
						var isProperty = (var as PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IVariable).IsProperty;
						if (var.Type is IPointerType || var.Type is IReferenceType || isProperty
								|| !IsValidType(var, false))
								return;
						if (IsComplexType(var.Type, preCompileContext, gvlMos.ObjectGuid))
						{
								GetReferencedComplexVarRef(referencedVars, identInfo, preCompileContext, gvlMos, varRefs);
						}
						else
						{
								GetReferencedSimpleVarRef(referencedVars, tmp, identInfo, varRefs);
						}
				}

				/// <summary>
				/// Splits the identifier name at its first dot, so "GVL.st" gives prefix "GVL" and
				/// root "st". Children are parsed with a null root so keys stay relative, then
				/// resolved against the POU's name. Each declaration name is prefixed back, so
				/// "st.a" becomes "GVL.st.a".
				/// </summary>
				private static void GetReferencedComplexVarRef(List<VarDeclaration> gvlList, IIdentifierInfo curVar, IPreCompileContext pcc, IMetaObjectStub gvlMos, Queue<IVarRef> varRefs)
				{
						var complexVars = new List<ComplexVar>();
						var tmp = curVar.Name.Split('.')[0];
						var cv = new ComplexVar
						{
								rootName = curVar.Name.Remove(0, tmp.Length + 1),
								isArray = curVar.Type is IArrayType,
								children = ParseComplexVar(curVar, null, pcc, gvlMos.ObjectGuid)
						};
						complexVars.Add(cv);

						Dictionary<string, List<VarDeclaration>> _complexDic = GetComplexVarRef(complexVars, gvlMos.Name, Utilities.AppGuid, gvlMos.ObjectGuid, varRefs);

						foreach (var item in _complexDic)
						{
								foreach (var dec in item.Value)
								{
										dec.Name = tmp + '.' + dec.Name;
										gvlList.Add(dec);
								}
						}
				}

				/// <summary>
				/// For a referenced-library variable the name is the identifier name minus the
				/// "gvlName." prefix; otherwise it is the variable's OrgName. It is resolved
				/// through GetSimpleVarRef, and the declaration is recorded under the full
				/// identifier name.
				/// </summary>
				private static void GetReferencedSimpleVarRef(ICollection<VarDeclaration> gvlList, string gvlName, IIdentifierInfo curVar, Queue<IVarRef> varRefs)
				{
						var tmpSimpleVarNames = new List<string>();
						var tmpVarName = curVar.Signature.POUType == Operator.REFERENCED_LIBRARY_OBJECT
								? curVar.Name.Remove(0, gvlName.Length + 1)
								: curVar.Variable.OrgName;
						tmpSimpleVarNames.Add(tmpVarName);
						GetSimpleVarRef(tmpSimpleVarNames, gvlName, Utilities.AppGuid, varRefs);
						var gvlVarDec = new VarDeclaration
						{
								Name = curVar.Name,
								Type = curVar.Type.ToString()
						};
						gvlList.Add(gvlVarDec);
				}

		}
}
