/*
 * Helpers for the safety integration, all built on the object manager and engine exposed by
 * APEnvironment. InjectionTracer can record the type of an object passed to it, but only while its
 * flag is set. BaseIntegrationHelper decides whether an editor, project, device or object belongs
 * to safety code. It does so by reading meta object stubs and testing whether their ObjectType is
 * assignable to ISafetyCodeObject, walking up the ParentObjectGuid chain where needed.
 * ReflectionAccess wraps an object so that its fields, properties and methods can be reached by
 * name regardless of visibility.
 */
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.DataModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyIndependence
{
	/// <summary>
	/// Keeps only the most recent trace: each WriteLine replaces s_lastTrace with the runtime type
	/// name and assembly-qualified name. Because s_bActivateTraceList starts false, WriteLine
	/// records nothing until the flag is switched on.
	/// </summary>
	static class InjectionTracer
	{
		internal static void WriteLine(object obj)
		{
			if (IsTraceLastCallActive)
			{
				StoreTrace(obj.GetType().ToString(), obj.GetType().AssemblyQualifiedName);
			}
		}

		static bool IsTraceLastCallActive
		{
			//Activate or Deactivate this tracing via the current value
			//of the 's_bActivateTraceList' boolean variable below.
			get { return s_bActivateTraceList; }
			set
			{
				s_bActivateTraceList = value;
				if (!s_bActivateTraceList)
				{
					//InjectionTracer gets deactivated, so reset items, otherwise not compareable
					s_lastTrace = new Tuple<string, string>(String.Empty, String.Empty);
				}
			}
		}

		static void StoreTrace(string s1, string s2)
		{
			s_lastTrace = new Tuple<string, string>(s1, s2);
		}

		static bool s_bActivateTraceList = false;
		static Tuple<string, string> s_lastTrace = new Tuple<string, string>(String.Empty, String.Empty);
	}

	static class BaseIntegrationHelper
	{
		/// <summary>
		/// Returns true only when all of these hold: a primary project exists, the active view is
		/// the front editor view, and that editor's object still exists. Its type must also be a
		/// safety code object, or a logical device that has one among its ancestors.
		/// </summary>
		internal static bool IsSafetyEditorViewInFront()
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null &&
				APEnvironment.Engine.Frame != null &&
				APEnvironment.Engine.Frame.ActiveView == APEnvironment.Engine.Frame.EditorViewInFront)
			{
				IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
				// Checking ExistsObject before GetMetaObjectStub makes an editor whose object has
				// been removed yield false instead of asking for a missing stub.
				if (view != null &&
					view.Editor != null &&
					APEnvironment.ObjectMgr.ExistsObject(view.Editor.ProjectHandle, view.Editor.ObjectGuid))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(view.Editor.ProjectHandle, view.Editor.ObjectGuid);

					return typeof(ISafetyCodeObject).IsAssignableFrom(mos.ObjectType) || 
						IsSafetyDevice(mos);
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true on the first object of the primary project whose own type is a safety code
		/// object. Parents are not consulted here, and an empty project gives false.
		/// </summary>
		internal static bool ExistsAnySafetyObjectInProject()
		{
			if(APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return false;
			}

			int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			foreach(Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projHandle))
			{
				if(APEnvironment.ObjectMgr.ExistsObject(projHandle, guid))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, guid);
					if(typeof(ISafetyCodeObject).IsAssignableFrom(mos.ObjectType))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Walks upward from a logical device, one parent per loop pass, and returns true at the
		/// first safety code ancestor. For example, device, then folder, then safety object ends
		/// true on the second pass. The walk ends with false at the root (empty ParentObjectGuid)
		/// or at a parent that no longer exists, and any exception also yields false.
		/// </summary>
		public static bool IsSafetyDevice(IMetaObjectStub mos)
		{
			if (mos == null || !typeof(ILogicalDevice).IsAssignableFrom(mos.ObjectType))
			{
				return false;
			}

			try
			{
				while (mos != null && Guid.Empty != mos.ParentObjectGuid)
				{
					if (APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ParentObjectGuid))
					{
						mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);

						if (typeof(ISafetyCodeObject).IsAssignableFrom(mos.ObjectType))
						{
							return true;
						}
					}
					else
					{
						break;
					}
				}
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Same upward walk as IsSafetyDevice, but it accepts any object type and tests the object
		/// itself first. An object that does not exist gives false.
		/// </summary>
		public static bool IsObjectInSafetyApp(int nProjectHandle, Guid objectGuid)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				try
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					if (typeof(ISafetyCodeObject).IsAssignableFrom(mos.ObjectType))
					{
						return true;
					}

					while (mos != null && Guid.Empty != mos.ParentObjectGuid)
					{
						if (APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ParentObjectGuid))
						{
							mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);

							if (typeof(ISafetyCodeObject).IsAssignableFrom(mos.ObjectType))
							{
								return true;
							}
						}
						else
						{
							break;
						}
					}
				}
				catch (Exception)
				{
				}
			}

			return false;
		}
	}

	class ReflectionAccess
	{
		readonly object _inner;

		public ReflectionAccess(object obj)
		{
			_inner = obj;
		}

		public Object Inner
		{
			get
			{
				return _inner;
			}
		}

		public T GetFieldValue<T>(string fieldName)
		{
			var fieldInfo = _inner.GetType().GetField(fieldName,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return (T)fieldInfo.GetValue(_inner);
		}

		public void SetFieldValue(string fieldName, object value)
		{
			var fieldInfo = _inner.GetType().GetField(fieldName,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			fieldInfo.SetValue(_inner, value);
		}

		/// <summary>
		/// GetGetMethod(true) returns non-public getters as well, so private properties can be
		/// read.
		/// </summary>
		public T GetPropertyValue<T>(string stProperty)
		{
			var ppInfo = _inner.GetType().GetProperty(stProperty,
			   BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return (T)ppInfo.GetGetMethod(true).Invoke(_inner, null);
		}

		public void SetPropertyValue(string stProperty, object value)
		{
			var ppInfo = _inner.GetType().GetProperty(stProperty,
				 BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			ppInfo.GetSetMethod(true).Invoke(_inner, new object[] { value });
		}

		/// <summary>
		/// The lookup runs on the wrapped object's runtime type, and passing _inner to Invoke has
		/// no effect because the getter is static.
		/// </summary>
		public T GetStaticPropertyValue<T>(string stProperty)
		{
			var ppInfo = _inner.GetType().GetProperty(stProperty,
				 BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			return (T)ppInfo.GetGetMethod(true).Invoke(_inner, null);
		}

		/// <summary>
		/// A parameterless overload is preferred; the lookup by name alone is the fallback, so a
		/// method that takes parameters can still be reached with args.
		/// </summary>
		public void InvokeVoidMethod(string methodName, object[] args)
		{
			var method = _inner.GetType().GetMethod(methodName, 
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, new Type[0], null);
			if (method == null)
			{
				method = _inner.GetType().GetMethod(methodName,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			AssertNotNull(method, "Reflection: Symbol resolution failed");

			method.Invoke(_inner, args);
		}

		public static void InvokeStaticVoidMethod(Type type, string methodName, object[] args)
		{
			var method = type.GetMethod(methodName,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			AssertNotNull(method, "Reflection: Symbol resolution failed");

			method.Invoke(null, args);
		}

		public static object InvokeStaticMethod(Type type, string methodName, object[] args)
		{
            var method = type.GetMethod(methodName,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			AssertNotNull(method, "Reflection: Symbol resolution failed");

			return method.Invoke(null, args);
		}

		/// <summary>
		/// Targets a method whose single parameter is a by-ref TInput, as in InvokeMethodO&lt;bool,
		/// int&gt;("M", out b) calling int M(out bool). It falls back to a lookup by name alone.
		/// </summary>
		public TOutput InvokeMethodO<TInput, TOutput>(string methodName, out TInput param)
		{
			var method = _inner.GetType().GetMethod(methodName, 
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, new [] { typeof(TInput).MakeByRefType() }, null);
			if(method == null)
			{
				method = _inner.GetType().GetMethod(methodName,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

			}
            AssertNotNull(method, "Reflection: Symbol resolution failed");

			// The one-slot array starts as null; reflection writes the out value back into slot 0
			// during Invoke, and it is read from there afterwards.
			object[] parameters = new object[1];
			var result = (TOutput)method.Invoke(_inner, parameters);
			param = (TInput)parameters[0];
			return result;
		}

		/// <summary>
		/// Turns a failed member lookup into an ArgumentNullException that carries msg.
		/// </summary>
		static void AssertNotNull(object obj, string msg)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj", msg);
			}
		}
	}
}
