/*
 * Static helpers over the environment's object manager that navigate a project's object tree,
 * addressed by a project handle and an object Guid. Most calls fetch metadata stubs via GetStub
 * and compose them with the Fun combinators into parent chains, child lists, whole-tree walks and
 * dotted name paths, with a type filter applied on the stub before any object is loaded. Resolve
 * fetches an object for reading, while ResolveW fetches it for modifying, after which Commit
 * writes it back through SetObject. Slot helpers locate connections inside a module instance's
 * ordered children: a multi-slot holds its connections as children, and a single slot takes the
 * sibling just before it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	// An extension to the composer editors.
	// Deals with manipulating objects via the object manager.
	//
	// The types are:
	// mos, IMetaObjectStub
	// MO, IMetaObject, no declarations other than the type itself
	// o,  IObject

	internal static class OH
	{

		public static IMetaObjectStub FindRoot(IMetaObjectStub mos)
		{
			// Ancestors yields mos first and the root last, so the last element is the top of the
			// chain; a root stub is returned as itself.
			return Fun.Last<IMetaObjectStub>(Ancestors(mos));
		}
				
		public static int NumChildren(int nProj, Guid gdObj)
		{
			var mos = GetStub(nProj, gdObj);
			// Counts direct children only, read from the stub's Guid array without loading any
			// child.
			return mos.SubObjectGuids.Length;
		}

		public static IUndoManager GetUndoManager(int nProj)
		{
			IObjectManager om = APEnvironment.ObjectMgr;
			IUndoManager um = om.GetUndoManager(nProj);
			return um;
		}

		public static bool Exists(int nProjHandl, Guid gdObj)
		{
			var om = APEnvironment.ObjectMgr;
			return om.ExistsObject(nProjHandl, gdObj);
		}

		public static IMetaObjectStub GetParent(IMetaObjectStub mos)
		{
			// A root's ParentObjectGuid is Guid.Empty, and this passes it on unchanged; Ancestors
			// and GetParentInstance test HasParent before calling.
			return GetStub(mos.ProjectHandle, mos.ParentObjectGuid);
		}

		public static IMetaObjectStub GetParent(IMetaObject mo)
		{
			return GetStub(mo.ProjectHandle, mo.ParentObjectGuid);
		}

		public static IMetaObjectStub GetParent(IObject o)
		{
			return GetParent(o.MetaObject);
		}

		public static bool HasParent(IMetaObjectStub mos)
		{
			// Guid.Empty is the only marker of a root; any other Guid counts as a parent.
			return mos.ParentObjectGuid != Guid.Empty;
		}

		public static bool HasParent(IMetaObject mo)
		{
			return mo.ParentObjectGuid != Guid.Empty;
		}

		public static bool HasParent(IObject o)
		{
			return HasParent(o.MetaObject);
		}

		public static bool IsRoot(IMetaObjectStub mos)
		{
			return !HasParent(mos);
		}

		public static string GetFullName(IObject o)
		{
			return GetFullName(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}

		public static string GetFullName(int nProjHandle, Guid gdObj)
		{
			return APEnvironment.ObjectMgr.GetFullName(nProjHandle, gdObj);
		}

		public static string GetObjName(int nProjHandle, Guid gdObj)
		{
			var mos = GetStub(nProjHandle, gdObj);
			return mos.Name;
		}

		public static string GetObjName(IMetaObject mo)
		{
			return mo.Name;
		}
		
		public static string GetObjName(IMetaObjectStub mos)
		{
			return mos.Name;
		}

		public static string GetObjName(IObject o)
		{
			return GetObjName(o.MetaObject);
		}
		
		/// <summary>
		/// Stands in for dots inside object names so that a name containing "." is not split as a
		/// path separator; UnEscapeName reverses it for each component.
		/// </summary>
		static readonly string DOT_STRING = "___:DOT:___";
		
		static string GetEscapedName(IMetaObjectStub mos)
		{
			return mos.Name.Replace(".", DOT_STRING);
		}
		
		static string UnEscapeName(string stName)
		{
			return stName.Replace(DOT_STRING, ".");
		}
		
		public static string GetObjPath(int nProj, Guid gdObj)
		{
			string result;

			// An empty Guid gives an empty path instead of a stub lookup.
			if (gdObj == Guid.Empty)
			{
				result = "";
				return result;
			}

			var mos = GetStub(nProj, gdObj);

			// Ancestors runs from the object up to the root, so reversing puts the root first;
			// each name is then escaped. For a root "A", a child "B.C" and a leaf "D" the names
			// are A, B___:DOT:___C and D.
			var enames = Fun.Map<IMetaObjectStub, string>(GetEscapedName, "", Fun.Reversed<IMetaObjectStub>(Ancestors(mos)));
			// Folds the escaped names together with Intersperse("."), so the example becomes
			// "A.B___:DOT:___C.D".
			result = Fun.Foldl1<string>(enames, GenH.Intersperse("."));
			return result;
		}
		
		public static string GetObjPath(IObject o)
		{
			return GetObjPath(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}
		
		public static Guid FindObjByPath<T>(int nProj, DPath path)
		{
			IEnumerable<IMetaObjectStub> foundItems = FindObjectsByPath<T>(nProj, path);
			// Only the first match is used; Guid.Empty means no match, which an empty path also
			// produces.
			if (!Fun.IsEmpty<IMetaObjectStub>(foundItems))
			{
				return Fun.First<IMetaObjectStub>(foundItems).ObjectGuid;
			}
			return Guid.Empty;
		}

		public static IEnumerable<IMetaObjectStub> FindObjectsByPath<T>(int nProj, DPath path)
		{
			// Each entry pairs the candidate stubs of one tree level with the part of the path
			// still to be matched against them.
			var work
				= new Stack<Pair<IEnumerable<IMetaObjectStub>, DPath>>();

			// An empty path pushes nothing, so the loop never runs and nothing is yielded.
			if (path.NumComponents != 0)
			{
				// all root objects are to do
				work.Push(Fun.Pair<IEnumerable<IMetaObjectStub>, DPath>(EnumRoots(nProj), path));
			}

			while (work.Count > 0)
			{
				var p = work.Pop();
				// Component 0 is the name wanted at this level; unescaping lets an escaped dot
				// match a real dot in an object name.
				var stNameCur = UnEscapeName(p.second[0]);
				foreach (IMetaObjectStub obj in p.first)
				{
					// The comparison ignores case, and every sibling with a matching name is
					// explored, so one path can yield several objects, in stack order.
					if (GenH.StrEqCI(stNameCur, obj.Name))
					{
						// Intermediate components need only a name match; type T is tested only on
						// the object matched by the last component.
						if (p.second.NumComponents > 1)
						{
							work.Push(
								Fun.Pair<IEnumerable<IMetaObjectStub>, DPath>(
									EnumChildren(obj), DPath.SubPath(p.second, 1)));
						}
						else if (HasObjType<T>(obj))
						{
							yield return obj;
						}
					}
				}
			}
		}
		


		// lists all the ancestors including the currently inspected
		// object, i.e. mos itself is contained in the output
		public static IEnumerable<IMetaObjectStub> Ancestors(IMetaObjectStub mos)
		{
			// Steps upward one parent at a time; returning null at a root ends the sequence.
			return Fun.IterateNull<IMetaObjectStub>(mos, (IMetaObjectStub mos_) => {if (!HasParent(mos_)) {return null;} else return GetParent(mos_);} );
		}

		public static bool HasChildren(IMetaObjectStub mos)
		{
			return mos.SubObjectGuids.Length > 0;
		}

		public static bool HasChildren(IMetaObject mo)
		{
			return mo.SubObjectGuids.Length > 0;
		}

		public static bool HasChildren(IObject o)
		{
			return HasChildren(o.MetaObject);
		}

		public static IEnumerable<IMetaObjectStub> EnumRoots(int nProj)
		{
			// Scans every object in the project and keeps those without a parent, so the cost
			// grows with the project's size.
			return Fun.Filter<IMetaObjectStub>(new Fun1<IMetaObjectStub, bool>(IsRoot), EnumAll(nProj));
		}

		public static IEnumerable<IMetaObjectStub> EnumRoots<T>(int nProj)
		{
			return Fun.Filter<IMetaObjectStub>(Fun.And<IMetaObjectStub>(IsRoot, HasObjType<T>), EnumAll(nProj));
		}
		
		public static IEnumerable<IMetaObjectStub> EnumChildren(int nProj, Guid gdObj)
		{
			return EnumChildren(GetStub(nProj, gdObj));
		}

		public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObjectStub mos)
		{
			return EnumFromGuids(mos.ProjectHandle, mos.SubObjectGuids);
		}

		public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObject mo)
		{
			return EnumFromGuids(mo.ProjectHandle, mo.SubObjectGuids);
		}
		
		public static IEnumerable<T> EnumChildrenT<T>(IMetaObjectStub mos)
		{
			return FilterAndResolve<T>(EnumChildren(mos));
		}
		
		public static IEnumerable<T> EnumChildrenT<T>(IMetaObject mo)
		{
			return FilterAndResolve<T>(EnumChildren(mo));
		}
		
		public static IEnumerable<T> EnumChildrenT<T>(IObject o)
		{
			return FilterAndResolve<T>(EnumChildren(o.MetaObject));
		}

		public static IEnumerable<IMetaObjectStub> EnumChildrenTS<T>(IMetaObjectStub mos)
		{
			return Fun.Filter<IMetaObjectStub>(HasObjType<T>, EnumChildren(mos));
		}

		public static IEnumerable<IMetaObjectStub> EnumChildrenTS<T>(int nProj, Guid gdObj)
		{
			return EnumChildrenTS<T>(GetStub(nProj, gdObj));
		}
		
		public static IEnumerable<IMetaObjectStub> EnumChildrenOrdered(IMetaObjectStub mos)
		{
			return EnumChildrenOrdered(Resolve<IObject>(mos));
		}

		public static IEnumerable<IMetaObjectStub> EnumChildrenOrdered(IObject o)
		{
			// The explicit cast throws InvalidCastException when o does not implement
			// IOrderedSubObjects.
			var oos = (IOrderedSubObjects)o;
			var	ch = o.MetaObject.SubObjectGuids;
			var enums = new Guid[ch.Length];

			// Puts each child Guid at the index the object reports; an index outside 0 to n-1
			// throws, and two children with one index leave another slot as Guid.Empty.
			foreach (var ci in ch)
			{
				enums[oos.GetChildIndex(ci)] = ci;
			}
			return EnumFromGuids(o.MetaObject.ProjectHandle, enums);
		}
		
		public static IEnumerable<T> EnumChildrenOrderedT<T>(IMetaObjectStub mos)
		{
			return FilterAndResolve<T>(EnumChildrenOrdered(mos));
		}
		
		public static IEnumerable<IMetaObjectStub> EnumChildrenOrderedTS<T>(IObject o)
		{
			return Fun.Filter<IMetaObjectStub>(HasObjType<T>, EnumChildrenOrdered(o));
		}
		
		public static IEnumerable<T> FilterAndResolve<T>(IEnumerable<IMetaObjectStub> e)
		{
			// Filters by type on the stubs first, so only matching objects are resolved.
			return Fun.Map<IMetaObjectStub, T>(Resolve<T>, Fun.Filter<IMetaObjectStub>(HasObjType<T>, e));
		}

		public static IEnumerable<IMetaObjectStub> EnumFromGuids(int nProj, IEnumerable<Guid> gds)
		{
			// Bind1st fixes nProj as GetStub's first argument, so each Guid maps to its stub.
			return Fun.Map<Guid, IMetaObjectStub>(Fun.Bind1st<int, Guid, IMetaObjectStub>(GetStub, nProj), gds);
		}

		public static IEnumerable<T> EnumFromGuidsT<T>(int nProj, IEnumerable<Guid> gds)
		{
			return Fun.Map<IMetaObjectStub, T>(Resolve<T>, EnumFromGuids(nProj, gds));
		}
	
		// returns all MOs in some depth-first order
		// that is: pre-order traversal (subtrees left-to-right, parent left)
		public static IEnumerable<IMetaObjectStub> EnumTree(IMetaObjectStub root)
		{
			// Checked here because the walk would otherwise start from a null root.
			if (root == null)
			{
				throw new ArgumentNullException("EnumTree");
			}
			else
			{
				// Preorder puts each parent before its children, which follow in SubObjectGuids
				// order rather than in ordered-child index order.
				return Fun.DFS<IMetaObjectStub>(root, (IMetaObjectStub mos) => EnumChildren(mos),
					Fun.DFSOrder.Preorder);
			}
		}

		public static IEnumerable<T> EnumTreeT<T>(IMetaObjectStub root)
		{
			return FilterAndResolve<T>(EnumTree(root));
		}
		
		public static IEnumerable<IMetaObjectStub> EnumTreeTS<T>(IMetaObjectStub root)
		{
			return Fun.Filter<IMetaObjectStub>(HasObjType<T>, EnumTree(root));
		}
		
		public static IEnumerable<IMetaObjectStub> EnumAll(int nProjHandle)
		{
			IObjectManager om = APEnvironment.ObjectMgr;
			var gds = om.GetAllObjects(nProjHandle);
			var mos = EnumFromGuids(nProjHandle, gds);
			return mos;
		}

		public static IEnumerable<T> EnumAllT<T>(int nProjHandle)
		{
			return FilterAndResolve<T>(EnumAll(nProjHandle));
		}

		public static IEnumerable<IMetaObjectStub> EnumAllTS<T>(int nProjHandle)
		{
			return Fun.Filter<IMetaObjectStub>(HasObjType<T>, EnumAll(nProjHandle));
		}
		
		public static bool HasObjType<T>(int nProjHandle, Guid gdObj)
		{
			return HasObjType<T>(GetStub(nProjHandle, gdObj));
		}
		
		public static bool HasObjType<T>(IMetaObjectStub mos)
		{
			// Tests the stub's ObjectType, so the object is not loaded; the IObject overload tests
			// the runtime type instead.
			return typeof(T).IsAssignableFrom(mos.ObjectType);
		}
		
		public static bool HasObjType<T>(IMetaObject mo)
		{
			return HasObjType<T>(mo.Object);
		}

		public static bool HasObjType<T>(IObject o)
		{
			return typeof(T).IsAssignableFrom(o.GetType());
		}

		public static T Resolve<T>(IMetaObjectStub mos)
		{
			return Resolve<T>(mos.ProjectHandle, mos.ObjectGuid);
		}
		
		public static T Resolve<T>(int nProj, Guid gdObj)
		{
			// Fetches for reading; the cast throws when the object is not a T.
			return (T)APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj).Object;
		}

		public static T Resolve<T>(T obj)
		{
			// obj must implement IObject; a fresh read copy is fetched by its project handle and
			// Guid.
			var o = (IObject)obj;
			return Resolve<T>(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}
		
		// resolve to be modified
		public static T ResolveW<T>(int nProj, Guid gdObj)
		{
			// When the manager returns no modifiable object the result is default(T), which is
			// null for reference types.
			var o = APEnvironment.ObjectMgr.GetObjectToModify(nProj, gdObj);
			if (o != null)
			{
				return (T)o.Object;
			}
			return default(T);
		}
		
		public static T ResolveW<T>(IMetaObjectStub mos)
		{
			return ResolveW<T>(mos.ProjectHandle, mos.ObjectGuid);
		}
		
		public static T ResolveW<T>(T obj)
		{
			var o = (IObject)obj;
			return ResolveW<T>(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}

		public static void Commit(IObject o)
		{
			Commit(o, true);
		}

		public static void Commit(IObject o, bool bWriteChanges)
		{
			Commit(o, bWriteChanges, null);
		}

		public static void Commit(IObject o, bool bWriteChanges, IEditor e)
		{
			Commit(o.MetaObject, bWriteChanges, e);
		}

		public static void Commit(IMetaObject mo, bool bWriteChanges, IEditor e)
		{
			IObjectManager om = APEnvironment.ObjectMgr;
			// Writes the metaobject back; this pairs with ResolveW. The shorter overloads pass
			// bWriteChanges as true and the editor as null.
			om.SetObject(mo, bWriteChanges, e);
		}

		// shortcut that combines well with EnumChildren
		public static IMetaObjectStub GetStub(int nProjHandle, Guid gdObj)
		{
			return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, gdObj);
		}

		public static IMetaObjectStub GetStub(IMetaObject o)
		{
			return GetStub(o.ProjectHandle, o.ObjectGuid);
		}
		
		public static IMetaObjectStub GetStub(IObject o)
		{
			return GetStub(o.MetaObject);
		}

		public static void Remove(int nProj, Guid gdObj)
		{
			APEnvironment.ObjectMgr.RemoveObject(nProj, gdObj);
		}
		
		public static void Remove(IMetaObjectStub mos)
		{
			Remove(mos.ProjectHandle, mos.ObjectGuid);
		}
		
		public static void Remove(IMetaObject mo)
		{
			Remove(mo.ProjectHandle, mo.ObjectGuid);
		}

		public static void Remove(IObject o)
		{
			Remove(o.MetaObject);
		}

		// returns null, or the slot for some connection object
		public static IModuleSlotObject GetSlot(IObject obj)
		{
			IModuleSlotObject mso = null;
			// The parent is either the slot itself, when obj is a multi-slot's child, or a module
			// instance in which the slot follows obj among its siblings.
			var p = GetParent(obj);
			if (HasObjType<IModuleSlotObject>(p))
			{
				mso = Resolve<IModuleSlotObject>(p);
			}
			else
			{
				// Any parent that is not a slot is resolved as a module instance, and the cast
				// throws if it is not one.
				var mio = Resolve<IModuleInstanceObject>(p);
				var idx = ((IOrderedSubObjects)mio).GetChildIndex(obj.MetaObject.ObjectGuid);
				var n = ((IObject)mio).MetaObject.SubObjectGuids.Length;
				var nProj = obj.MetaObject.ProjectHandle;
			
				// Scans the siblings after obj in order and keeps the first slot. With children
				// [X, S1, S2] and obj X at index 0, j = 1 finds S1; with no later slot the result
				// stays null.
				for (int j = idx + 1; j < n; ++j)
				{
					var guid = mio.GetChildAt(j);
					var msos = GetStub(nProj, guid);
					if (HasObjType<IModuleSlotObject>(msos))
					{
						mso = Resolve<IModuleSlotObject>(msos);
						break;
					}
				}
			}
			return mso;
		}

		public static IModuleInstanceObject GetParentInstance(IObject obj)
		{
			// Looks at most two levels up; the grandparent is resolved as a module instance
			// without a type check.
			if (!HasParent(obj))
			{
				return null;
			}

			var p = GetParent(obj);
			if (HasObjType<IModuleInstanceObject>(p))
			{
				return Resolve<IModuleInstanceObject>(p);
			}
			
			if (HasParent(p))
			{
				return Resolve<IModuleInstanceObject>(GetParent(p));
			}

			return null;
		}

		// returns the number of connections of some slot
		public static int NumConnections(IModuleSlotObject mso)
		{
			return Fun.Count<IMetaObjectStub>(ConnectedObjs(mso));
		}

		//  finds the object that is connected left to the slot
		// that is, any children, or an object that is connected via
		// a single-slot
		// findings is arbitrary in case multiple connectors are assigned
		public static IEnumerable<IMetaObjectStub> ConnectedObjs(IModuleSlotObject mso)
		{
			// A slot with children is treated as a multi-slot whose connections are its ordered
			// children; otherwise the single-slot rule is tried.
			if (HasChildren((IObject)mso))
			{
				return EnumChildrenOrdered((IObject)mso);
			}
			
			var target = GetConnectedObjSingleSlot(mso);
			if (target != null)
			{
				// Returns a one-element sequence holding the connected object; an empty sequence
				// follows when nothing is connected.
				return Fun.Tuple<IMetaObjectStub>(target);
			}
			
			return Fun.Tuple<IMetaObjectStub>();
		}

		public static IMetaObjectStub GetConnectedObjSingleSlot(IModuleSlotObject mso)
		{
			var nProj = ((IObject)mso).MetaObject.ProjectHandle;
			var mio = Resolve<IModuleInstanceObject>(GetParent((IObject)mso)); 
			// Subtracting one selects the sibling just before the slot; a slot at index 0 gives
			// -1, and null is returned.
			var idx = ((IOrderedSubObjects)mio).GetChildIndex(((IObject)mso).MetaObject.ObjectGuid) - 1;
			
			if (idx >= 0)
			{
				var msos = GetStub(nProj, mio.GetChildAt(idx));
				// When the previous sibling is another slot, nothing is connected to this one.
				if (!HasObjType<IModuleSlotObject>(msos))
				{
					return msos;
				}
			}

			return null;
		}

		// checks whether a slot needs "slot-treatment", i.e.,
		// expects children
		public static bool IsMultiSlot(IModuleSlotObject mso)
		{
			// Any MaxConnections other than 1 marks a multi-slot; a null slot or a missing
			// declaration counts as not multi.
			return (mso != null) && 
				mso.Declaration != null &&				
				(mso.Declaration.MaxConnections != 1);
		}

		public static bool IsMultiSlot(IMetaObjectStub mos)
		{
			return (mos != null) && HasObjType<IModuleSlotObject>(mos) &&
				IsMultiSlot(Resolve<IModuleSlotObject>(mos));
		}
		
		public static bool HasSlotDeclaration(IMetaObjectStub mos)
		{
			// Resolves the stub as a slot, so a stub of another type throws on the cast.
			return Resolve<IModuleSlotObject>(mos).Declaration != null;
		}

		public static Guid TypeGuid(Type t)
		{
			Type attr = typeof(TypeGuidAttribute);
			// Passing false means the attribute must be on t itself, not inherited; a missing
			// attribute throws ArgumentException.
			object[] a1s = t.GetCustomAttributes(attr, false);
			if (a1s.Length == 0)
			{
				throw new ArgumentException("TypeGuid");
			}
			else
			{
				return ((TypeGuidAttribute)a1s[0]).Guid;
			}
		}
		
		public static Guid TypeGuid(object v)
		{
			return TypeGuid(v.GetType());
		}
		
		public static Guid TypeGuid<T>()
		{
			return TypeGuid(typeof(T));
		}
				
		// returns a name for a module instance that is guaranteed to be
		// unique among a set of module instance objects
		// the MIs need to have the same parent
		public static string GetUniqueMIName(int nProj, Guid gdParentMIO, string stBaseName)
		{
			IMetaObjectStub mosParent = null;
			// An empty parent Guid leaves the parent null, so the name is checked against the
			// top-level instances.
			if (gdParentMIO != Guid.Empty)
			{
				mosParent = GetStub(nProj, gdParentMIO);
			}
			return GetUniqueMIName(nProj, mosParent, stBaseName);
		}
		
		public static string GetUniqueMIName(int nProj, IMetaObjectStub mosParentMIO, string stBaseName)
		{
			IEnumerable<IModuleInstance> mis = null;
			if (mosParentMIO != null)
			{
				mis = GenH.Submodules(Resolve<IModuleInstanceObject>(mosParentMIO));
			}
			else
			{
				mis = GenH.GetToplevelU(nProj);
			}
			
			// Collects the instance names of the siblings the new name must not clash with.
			var names = Fun.Map<IModuleInstance, string>(GetMIName, "", mis);
			return MakeUnique(stBaseName, names);
		}
		
		static string GetMIName(IModuleInstance mi)
		{
			return mi.InstanceName;
		}
		
		public static string MakeUnique(string stBaseName, IEnumerable<string> eNames)
		{
			string stResult;
			
			// Used as a case-insensitive set, so "Motor" and "motor" collide.
			var s = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			foreach (var stCur in eNames)
			{
				s[stCur] = true;
			}

			stResult = stBaseName;
			int i = 0;
			// Tries the base name, then base_1, base_2 and so on, and keeps the first free one.
			// With names {Axis, axis_1} and base "Axis", the result is "Axis_2".
			while (s.ContainsKey(stResult))
			{
				i = i + 1;
				stResult = stBaseName + "_" + i.ToString();
			}

			return stResult;
		}

		public static bool IsUniqueMIName(int nProj, Guid gdParentMIO, string stName)
		{
			// A name is unique when MakeUnique returns it unchanged; the clash test inside
			// MakeUnique ignores case.
			return (GetUniqueMIName(nProj, gdParentMIO, stName) == stName);
		}
		
		public static IModuleInstanceObject GetTarget(IObject o)
		{
			IModuleInstanceObject mio;
			// A module instance is returned as it is; any other o must be a module reference, and
			// the casts throw otherwise.
			mio = o as IModuleInstanceObject;
			if (mio != null)
			{
				return mio;
			}
			return (IModuleInstanceObject)((IModuleReferenceObject)o).Target;
		}
		
		public static IModuleInstanceObject GetTarget(IMetaObjectStub mos)
		{
			// Loads the object for reading before taking its target.
			IObject o = Resolve<IObject>(mos);
			return GetTarget(o);
		}
		
		public static bool IsToModify(IMetaObject mo)
		{
			return (APEnvironment.ObjectMgr.IsObjectToModify(mo));
		}
		
		public static bool IsToModify(IObject o)
		{
			// A missing MetaObject gives false without asking the object manager.
			return (o.MetaObject != null && IsToModify(o.MetaObject));
		}
	}
}
