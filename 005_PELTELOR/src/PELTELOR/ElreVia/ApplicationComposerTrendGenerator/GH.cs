using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.TargetSystem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Properties;

using ACH = PELTELOR.ElreVia.ApplicationComposer.Helpers;


namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator {
	/// <summary>
	/// Provides various helper methods to avoid code duplication.
	/// </summary>
	public class GH {
		/// <summary>
		/// The Guid that identifies the device structured view.
		/// </summary>
		public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");


		/// <summary>
		/// Callers must allow for a null result. CreateAndAddFolder and AddObjToFolder dereference
		/// it directly.
		/// </summary>
		public static IStructuredView SVDevices(int nProj) {
			// result can be null in case of an upgraded project with a corrupted structured view!
			return APEnvironment.ObjectMgr.GetStructuredView(nProj, GUID_SVDEVICES);
		}


		public static int PrimaryProjectHandle {
			get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
		}



		/// <summary>
		/// Compare strings without regard to case
		/// </summary>
		/// <param name="st1"></param>
		/// <param name="st2"></param>
		/// <returns></returns>
		public static bool StrEqCI(string st1, string st2) {
			// The comparison is culture-invariant, so name matching does not vary with the UI
			// language. Two nulls compare equal, and a null never equals a non-null string.
			return String.Compare(st1, st2, StringComparison.InvariantCultureIgnoreCase) == 0;
		}


		public static bool TryParseWarningLimit(string stLimit, out float fLimit) {
			// NOTE: use US culture so the parsing success does not depend on the current UI language!!!
			if (float.TryParse(stLimit, NumberStyles.Any, new CultureInfo("en-US"), out fLimit))
				return true;
			// float.TryParse already sets the out value to 0 on failure; this line restates that.
			fLimit = 0.0f;
			return false;
		}

		/// <summary>
		/// Try to parse a color IEC constant
		/// </summary>
		/// <param name="stColor">The IEC text</param>
		/// <param name="iColor">Result integer</param>
		/// <returns></returns>
		public static bool TryParseColor(string stColor, out int iColor) {
			return ParseIECToInt(stColor, out iColor);
		}

		/// <summary>
		/// Attempt to parse a value from an IEC string
		/// </summary>
		/// <param name="str"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		public static bool ParseIECToInt(string str, out int val) {
			val = 0;
			IConverterFromIEC convIEC;	// convert IEC (literals) into values
			convIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			if (convIEC != null && str != null) {
				TypeClass tc;
				object o;
				try {
					convIEC.GetInteger(str, out o, out tc);
				}
				catch {
					return false;
				}
				// GetInteger may produce a long or a ulong. Both are narrowed to int by an
				// unchecked cast, so values outside the int range wrap instead of failing.
				if (o is long) {
					val = (int) (long) o;
					return true;
				} else if (o is ulong) {
					val = (int) (ulong) o;
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Resolves a given object guid read-only, returns null if unsuccessful.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="nProj"></param>
		/// <param name="gd"></param>
		/// <returns></returns>
		public static T Resolve<T>(int nProj, Guid gd) {
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gd);
			// Returns default(T) (null for reference types) both when the object is not found and
			// when it has another type, so callers cannot tell the two cases apart.
			if (mo == null || !(mo.Object is T))
				return default(T);
			return (T) mo.Object;
		}

		/// <summary>
		/// Resolves a given object guid read-only, returns null if unsuccessful.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="mos"></param>
		/// <returns></returns>
		public static T Resolve<T>(IMetaObjectStub mos) {
			return Resolve<T>(mos.ProjectHandle, mos.ObjectGuid);
		}


		/// <summary>
		/// Resolves a given object guid read-write, returns null if unsuccessful.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="nProj"></param>
		/// <param name="gd"></param>
		/// <returns></returns>
		public static T ResolveW<T>(int nProj, Guid gd)	{
			// This opens the object for modification. Changes are written back only through
			// Commit, for example by disposing a ModifyObjectWrapper.
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(nProj, gd);
			if (mo == null || !(mo.Object is T))
				return default(T);
			return (T) mo.Object;
		}


		/// <summary>
		/// Explicitly commit the object to the repository.
		/// </summary>
		/// <param name="o"></param>
		public static void Commit(IObject o) {
			// Writes the object's metaobject back to the object manager.
			APEnvironment.ObjectMgr.SetObject(o.MetaObject, true, null);
		}


		/// <summary>
		/// Get the first instance up the chain from any instance that has toplevel info, or the
		/// topmost instance if none in its parent chain has.
		/// </summary>
		/// <param name="mi"></param>
		/// <returns></returns>
		public static IModuleInstance GetToplevelInst(IModuleInstance mi) {
			// The instance itself counts if it has ToplevelInfo. The root is returned even if it
			// has none.
			IModuleInstance curMI = mi;
			// IMPORTANT: we cant use plain GetToplevelInstance(), since it checks against the λtopmodule attribute
			//            of the decoupled fbs as well!
			while (curMI.Parent != null) {
				if (curMI.ToplevelInfo != null)
					break;
				curMI = curMI.Parent;
			}
			return curMI;
		}

		/// <summary>
		/// Get the topmost instance of the parent chain
		/// (the search does not stop at decoupled instances)
		/// </summary>
		/// <param name="mi"></param>
		/// <returns></returns>
		public static IModuleInstance GetNotDecoupledToplevelInst(IModuleInstance mi) {
			IModuleInstance curMI = mi;
			while (curMI.Parent != null) {
				curMI = curMI.Parent;
			}
			return curMI;
		}


		/// <summary>
		/// Find the first child object of the given object that is of a given type T.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="nProj"></param>
		/// <param name="gdParent"></param>
		/// <returns></returns>
		public static Guid FindSubObjectGuidOfType<T>(int nProj, Guid gdParent) {
			IMetaObjectStub moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdParent);
			// Returns the first matching child in SubObjectGuids order. Guid.Empty means no child
			// matched.
			foreach (Guid gdChild in moParent.SubObjectGuids) {
				IMetaObjectStub moChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdChild);
				if (typeof(T).IsAssignableFrom(moChild.ObjectType))
					return moChild.ObjectGuid;
			}
			return Guid.Empty;
		}


		/// <summary>
		/// Find the trend recording manager object (if any) that is a child of the given object.
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="gdParent"></param>
		/// <returns></returns>
		public static ITrendRecordingManagerObject FindTrendRecordingManager(int nProj, Guid gdParent) {
			Guid gdTRM = FindSubObjectGuidOfType<ITrendRecordingManagerObject>(nProj, gdParent);
			if (gdTRM == Guid.Empty)
				return null;	// none!
			return Resolve<ITrendRecordingManagerObject>(nProj, gdTRM);
		}


		/// <summary>
		/// Collect all contained trend recordings in the given composer object.
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="gdParent"></param>
		/// <returns></returns>
		public static IList<ITrendRecordingObject2> GetAllTrendRecordings(int nProj, Guid gdParent) {
			ITrendRecordingManagerObject trm = FindTrendRecordingManager(nProj, gdParent);
			if (trm == null)
				return new List<ITrendRecordingObject2>();
			// The list is materialized so the caller is not left holding a lazy enumeration over
			// live project children.
			return new List<ITrendRecordingObject2>(EnumChildrenT<ITrendRecordingObject2>(trm));
		}
		
		
		public static void AddAutoGenProperty(int nProj, Guid gdObj) {
			IObject obj = ResolveW<IObject>(nProj, gdObj);
			IObjectProperty prop = APEnvironment.CreateAutoGenProperty();
			// Disposing the wrapper commits the object, so the property is stored when the using
			// block ends.
			using (ModifyObjectWrapper<IObject> wrap = new ModifyObjectWrapper<IObject>(obj)) {
				wrap.Obj.MetaObject.AddProperty(prop);
			}
		}


		public static string GetTrendRecordingName(IModuleInstance mi, ITrendRecording trendRecording) {
			// Joins the root-first instance path and the recording name with "_". For example,
			// path A.B and recording T give "A_B_T".
			return GetInstancePath(mi).ToString("_") + "_" + trendRecording.Name;
		}


		/// <summary>
		/// Add a λTrendRecording property to the given object (folder or other object), using the instance
		/// path from the given instance to the trend recording variable as a property value.
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="gdObj"></param>
		/// <param name="gdMi"></param>
		/// <param name="stTarget"></param>
		public static void AddTrendRecordingProperty(int nProj, Guid gdObj, Guid gdMi, string stTarget) {
			IObject obj = ResolveW<IObject>(nProj, gdObj);
			IObjectProperty prop = new TrendRecordingProperty(gdMi, stTarget);
			using (ModifyObjectWrapper<IObject> wrap = new ModifyObjectWrapper<IObject>(obj)) {
				wrap.Obj.MetaObject.AddProperty(prop);
			}
		}

		public static void AddObjectProperty(int nProj, Guid gdObj, IObjectProperty prop) {
			IObject obj = ResolveW<IObject>(nProj, gdObj);
			using (ModifyObjectWrapper<IObject> wrap = new ModifyObjectWrapper<IObject>(obj)) {
				wrap.Obj.MetaObject.AddProperty(prop);
			}
		}


		/// <summary>
		/// Get a DPath representation of the hierarchy path of the given module instance, without
		/// the link variable name (but end of chain marker).
		/// </summary>
		/// <param name="mi"></param>
		/// <returns></returns>
		public static DPath GetInstancePath(IModuleInstance mi) {
			// Ancestors yields the instance first and the root last. The sequence is reversed so
			// the path runs from the root down to the instance.
			return new DPath(Fun.Map<IModuleInstance,string>(GetInstName, "", Fun.Reversed(Ancestors(mi, false))));
		}

		/// <summary>
		/// Return an enumerable that begins with the given module instance and keeps
		/// enumerating the parents until null is reached. If bStopAtDecouples is given
		/// true, the enumeration ends when a decoupled complex is reached.
		/// </summary>
		/// <param name="mi"></param>
		/// <param name="bStopAtDecouples"></param>
		/// <returns></returns>
		public static IEnumerable<IModuleInstance> Ancestors(IModuleInstance mi, bool bStopAtDecouples) {
			IModuleInstance curMI = mi;
			while (curMI != null) {
				// The instance that stops the walk is itself yielded before the break.
				yield return curMI;
				if (bStopAtDecouples && curMI.ToplevelInfo != null)
					break;
				curMI = curMI.Parent;
			}
		}

		private static string GetInstName(IModuleInstance mi) { return mi.InstanceName; }


		/// <summary>
		/// Get an enumerable with all sub metaobjects.
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="gdObj"></param>
		/// <returns></returns>
		public static IEnumerable<IMetaObjectStub> EnumChildren(int nProj, Guid gdObj) {
			return EnumChildren(GetStub(nProj, gdObj));
		}


		/// <summary>
		/// Get an enumerable containing the stub of each child object
		/// </summary>
		/// <param name="mos"></param>
		/// <returns></returns>
		public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObjectStub mos) {
			return EnumFromGuids(mos.ProjectHandle, mos.SubObjectGuids);
		}


		/// <summary>
		/// Enumerate a sequence of stubs for a sequence of guids from the given project.
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="gds"></param>
		/// <returns></returns>
		public static IEnumerable<IMetaObjectStub> EnumFromGuids(int nProj, IEnumerable<Guid> gds) {
			return Fun.Map<Guid,IMetaObjectStub>(Fun.Bind1st<int,Guid,IMetaObjectStub>(GetStub, nProj), gds);
		}


		/// <summary>
		/// Get an enumerable for all resolvable child objects of the given type
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="o"></param>
		/// <returns></returns>
		public static IEnumerable<T> EnumChildrenT<T>(IObject o) {
			return FilterAndResolve<T>(EnumChildren(o.MetaObject));
		}

		/// <summary>
		/// Get an enumerable containing the stub of each child object.
		/// </summary>
		/// <param name="mo"></param>
		/// <returns></returns>
		public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObject mo) {
			return EnumFromGuids(mo.ProjectHandle, mo.SubObjectGuids);
		}

		public static IEnumerable<T> FilterAndResolve<T>(IEnumerable<IMetaObjectStub> e) {
			// Filtering by stub type before resolving keeps Resolve from returning defaults for
			// non-matching children.
			return Fun.Map<IMetaObjectStub,T>(GH.Resolve<T>, Fun.Filter(GH.HasObjType<T>, e));
		}

		/// <summary>
		/// Get an enumerable for all root level objects in the given project.
		/// </summary>
		/// <param name="nProj"></param>
		/// <returns></returns>
		public static IEnumerable<IMetaObjectStub> EnumRoots<T>(int nProj) {
			// Root objects are those with no parent GUID.
			return Fun.Filter(Fun.And<IMetaObjectStub>(IsRoot, HasObjType<T>), EnumAll(nProj));
		}

		public static bool IsRoot(IMetaObjectStub mos) { return !HasParent(mos); }

		public static bool HasParent(IMetaObjectStub mos) {
			return mos.ParentObjectGuid != Guid.Empty;
		}


		/// <summary>
		/// Enumerate all object in the given project.
		/// </summary>
		/// <param name="nProjHandle"></param>
		/// <returns></returns>
		public static IEnumerable<IMetaObjectStub> EnumAll(int nProjHandle) {
			return EnumFromGuids(nProjHandle, APEnvironment.ObjectMgr.GetAllObjects(nProjHandle));
		}


		/// <summary>
		/// Returns true if the given metaobject stub has an object that is assingable to type T
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="mos"></param>
		/// <returns></returns>
		public static bool HasObjType<T>(IMetaObjectStub mos) {
			return typeof(T).IsAssignableFrom(mos.ObjectType);
		}


		/// <summary>
		/// Get a stub of an object by guid.
		/// </summary>
		/// <param name="nProjHandle"></param>
		/// <param name="gdObj"></param>
		/// <returns></returns>
		public static IMetaObjectStub GetStub(int nProjHandle, Guid gdObj) {
			return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, gdObj);
		}


		public static string AddInstancePath(string stInstAcc, IModuleInstance mi) {
			// An empty or whitespace accessor yields an empty string, not a bare instance path.
			if (string.IsNullOrWhiteSpace(stInstAcc))
				return string.Empty;
			string stInstancePath = ACH.GeneratorHelpers.GetInstFBPath(ACH.ModuleHelpers.GetModuleRepository(), mi, true);
			// If no instance path is found, the accessor is returned unchanged.
			if (stInstancePath == null)
				return stInstAcc;
			else
				return stInstancePath + "." + stInstAcc;
		}
		

		public static ITextListRow GetTextListRow(
				int nProj,
				ITextRef textRef,
				out ITextListObject tlo
		) {
			// use different project if the text ref specifies a namespace
			if (textRef is ITextRef2 && !String.IsNullOrEmpty(((ITextRef2) textRef).ProjectNamespacePath))
			{
			    // If the namespace cannot be resolved, the search falls back to the original
			    // project.
			    IProject textProject = ((IPreCompileUtilities3)APEnvironment.LanguageModelUtilities.PreCompileUtils).
			        GetProjectByLibNamespacePath(nProj, ((ITextRef2) textRef).ProjectNamespacePath);
			    nProj = textProject != null ? textProject.Handle : nProj;
			}
			
			// This scans every object in the project. The text list name and the row ID are both
			// matched case-insensitively, and the first hit wins.
			foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProj)) {
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd);
				if (!typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
					continue;
				if (!StrEqCI(mos.Name, textRef.TextlistName))
					continue;
				tlo = GH.Resolve<ITextListObject>(nProj, gd);
				for (int i = 0; i < tlo.Count; ++i) {
					ITextListRow tlr = tlo.GetTextListRowAt(i);
					if (!StrEqCI(tlr.ID, textRef.Id))
						continue;
					return tlr;
				}
			}			
			// tlo is set to null only when no row is found. The loop can also pass over a text
			// list whose name matches but which holds no matching row.
			tlo = null;
			return null;
		}

		public static string MakeNameUnique(int nProj, Guid gdApp, string stName) {
			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdApp);
			IList<string> astNames = new List<string>();
			foreach (Guid gd in mosApp.SubObjectGuids) {
				IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd);
				// Names are upper-cased so the uniqueness check ignores case, matching StrEqCI
				// lookups.
				astNames.Add(mosSub.Name.ToUpperInvariant());	// canonicalize
			}
			int i = 1;
			string stBaseName = stName;
			// Suffixes are tried starting at _1. For example, if "T" and "T_1" are taken, the
			// result is "T_2". The suffix always goes onto the original base name.
			while (astNames.Contains(stName.ToUpperInvariant())) {
				stName = stBaseName + "_" + i.ToString();
				++i;
			}
			return stName;
		}

		public static Guid CreateAndAddFolder(int nProj, Guid gdParent, string stName) {
			ISVNode parent = SVDevices(nProj).GetNode(gdParent);
			if (parent == null)
				return Guid.Empty;
			IFolderObject folder = APEnvironment.CreateFolderObject();
			Guid gdFolder = Guid.NewGuid();
			// Any failure while adding the folder or its auto-gen property returns Guid.Empty. If
			// the property step fails, the folder may already have been added.
			try {
				parent.AddObject(gdFolder, folder, stName, -1);
				AddAutoGenProperty(nProj, gdFolder);
			}
			catch {
				gdFolder = Guid.Empty;
			}
			return gdFolder;
		}

		public static T AddObjToFolder<T>(int nProj, Guid gdParent, string stName, T o) {
			// Only types assignable to IObject can be added. Anything else returns default(T)
			// without side effects.
			if (!typeof(IObject).IsAssignableFrom(typeof(T)))
				return default(T);
			ISVNode parent = SVDevices(nProj).GetNode(gdParent);
			if (parent == null)
				return default(T);
			T result = default(T);
			try {
				Guid gd = Guid.NewGuid();
				parent.AddObject(gd, (IObject) (object) o, stName, -1);
				AddAutoGenProperty(nProj, gd);
				result = Resolve<T>(nProj, gd);
			}
			catch { }
			return result;
		}


		/// <summary>
		/// Starting from the given mi which is located in any of the toplevel instances in the toplevel module,
		/// follow the given (relative) path and return either the resulting module instance, or null if the path
		/// could not be resolved.
		/// </summary>
		/// <param name="toplevel"></param>
		/// <param name="mi"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static IModuleInstance FollowRelativePath(IEnumerable<IModuleInstance> toplevel, IModuleInstance mi, DPath path) {
			IModuleInstance cur = mi;
			bool bFail = false;
			// A "..' component moves to the parent. Stepping above a root leaves cur null, and the
			// next name is then looked up among the toplevel instances. The loop stops at the
			// first failure.
			for (int i = 0; !bFail && i != path.NumComponents; ++i) {
				if (path[i] == "..") {
					if (cur == null)
						bFail = true;
					else
						cur = cur.Parent;
					continue;
				}
				if (cur == null) {
					cur = GetToplevelInstByName(toplevel, path[i]);
					if (cur == null)
						bFail = true;
					continue;
				}
				cur = GetSubmoduleByName(cur, path[i]);
				if (cur == null)
					bFail = true;
			}
			// On failure, cur is null, except that a path ending with ".." at a root also returns
			// null. The result is null whenever resolution fails.
			return cur;
		}

		public static IModuleInstance GetToplevelInstByName(IEnumerable<IModuleInstance> toplevel, string stName) {
			return Fun.Find<IModuleInstance>(tl => StrEqCI(stName, tl.InstanceName), toplevel);
		}

		private static IModuleInstance GetSubmoduleByName(IModuleInstance mi, string stName) {
			return Fun.Find<IModuleInstance>(mi_ => StrEqCI(stName, mi_.InstanceName), Submodules(mi, false));
		}

		/// <summary>
		/// Get an enumerbale for all direct static submodule instances of the given instance.
		/// Isysconly modules excluded, λdecouple-dectoupled modules included.
		/// </summary>
		/// <param name="mi"></param>
		/// <returns></returns>
		public static IEnumerable<IModuleInstance> Submodules(IModuleInstance mi, bool bStopAtDecouples) {
			return Fun.Map(
				(IModuleConnection cm) => cm.Target,
				Fun.Join(
					Fun.Map(
						(ISlotInstance c) => Fun.Filter(
								Fun.Bind2nd<IModuleConnection,bool,bool>(
									(cm,_bStopAtDecouples) => IsSubmodule(cm, _bStopAtDecouples),
									bStopAtDecouples),
								c.Modules),
						mi.Slots
					)
				)
			);
		}

		/// <summary>
		/// With bStopAtDecouples set, only static connections count. Otherwise decoupled-view
		/// connections are included as well.
		/// </summary>
		private static bool IsSubmodule(IModuleConnection cm, bool bStopAtDecouples) {
			if (bStopAtDecouples)
				return cm.Ownership == ESlotOwnership.Static;
			return cm.Ownership == ESlotOwnership.Static || cm.Ownership == ESlotOwnership.DecoupledView;
		}
	} // GH
}
