/*
 * Creates, finds and deletes objects in the project's object tree (POUs, methods, properties with
 * accessors, folders, GVLs, task configurations and tasks) and edits library parameter values.
 * Creation always starts with CreateInstance, which builds an object from its type Guid through
 * the component manager. The object then goes either through AddObj, which places it under a
 * parent object and always requests an AutoGenProperty, or through AddObjToFolder, which places it
 * into a structured-view node of either the POU view or the device view. Lookups map object Guids
 * to stubs with Fun helpers and filter them by name and type. The Commit overloads and AddProperty
 * hand checked-out meta objects back to the object manager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.CodeGenerator;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Reflection;




namespace PELTELOR.ElreVia.IEC61850Editor.ElreVia {
	internal static partial class CObjHelper {
		/// <summary>
		/// Type Guids that CreateInstance turns into new objects of each kind.
		/// </summary>
		static Guid GUID_STIMPL_OBJ = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");		
		static	Guid GUID_TASK_CONFIG_OBJ = new Guid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}");
		static Guid GUID_APPL_OBJ = new Guid("{639B491F-5557-464c-AF91-1471BAC9F549}");
		static Guid GUID_TASK_OBJ = new Guid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}");
		static Guid GUID_POU_OBJ = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
		static Guid GUID_DUT_OBJ = new Guid("{2DB5746D-D284-4425-9F7F-2663A34B0EBC}");
		static Guid GUID_METHOD_OBJ = new Guid("{F8A58466-D7F6-439f-BBB8-D4600E41D099}");
		static Guid GUID_PROPERTY_OBJ = new Guid("{5a3b8626-d3e9-4f37-98b5-66420063d91e}");
		static Guid GUID_PROPERTY_ACCESSOR_OBJ = new Guid("{792f2eb6-721e-4e64-ba20-bc98351056db}");
		static Guid GUID_UNDO_MANAGER = new Guid("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}");
		
		/// <summary>
		/// GetSVGuid chooses between these two structured views: GUID_SVPOUS when its flag is true,
		/// GUID_SVDEVICES otherwise.
		/// </summary>
		static Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		static Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

		static Guid GUID_FOLDER = new Guid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}");
		
		static Guid GUID_LIBMANOBJECT = new Guid("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}");
		static Guid GUID_GVLOBJECT = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");
						
		/// <summary>
		/// Key under which GetFolderProperty reads the ISVFoldersProperty of a stub.
		/// </summary>
		static Guid SVFOLDERSPROPERTY_GUID = new Guid("{829a18f2-c514-4f6e-9634-1df173429203}");

		/// <summary>
		/// Takes the first sub-object of the application that is an ILibManObject and opens it for
		/// modification. It then finds the library whose lowercased namespace equals sLibName as
		/// given, so only a lower-case sLibName can match. Finally it parses sItemValue and stores
		/// the result under the parameter key that matches sItemName. Every exception is caught, so
		/// the method returns true on every path.
		/// </summary>
		public static bool ParameterList_ItemChange(int projectHandle, Guid appGuid, String sLibName, String sListName, String sItemName, String sItemValue) 
		{
			ILibManObject lib_man = null;
			IMetaObjectStub appStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, appGuid);
			ILibManItem lib = null; 
			IMetaObject metaObject = null; 
			try
			{
				foreach (Guid g in appStub.SubObjectGuids) 
				{ 
					IMetaObjectStub ms = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, g);
					if (typeof (ILibManObject).IsAssignableFrom(ms.ObjectType)) 
					{ 
						// The finally block returns this checked-out object through SetObject
						// while it is still marked to modify, including after a caught exception.
						metaObject = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, g);
						lib_man = (metaObject.Object as ILibManObject); 
						break; 
					}
				} 
				if (lib_man != null)
				{
					// search for lib
					foreach (ILibManItem item in lib_man.GetAllLibraries(false))
					{
						if (item.Namespace.ToLower() == sLibName)
						{	
							lib = item; 
							break; 
						}
					}
				}
				try
				{
					ILibManItem3 lib3 = null;
					string sRet = "";

					if (lib is ILibManItem3)
					{
						lib3 = (lib as ILibManItem3);
					}
					Dictionary<string, IExpression> list = lib3.GetParameterValues();

					// sItemValue is scanned and parsed as a single operand, so the stored value is
					// an IExpression rather than the raw text.
					IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(sItemValue, false, false, false, false);
					IParser parser = SystemInstances.LanguageModelMgr.CreateParser(scanner);
					IExpression text_result = parser.ParseOperand();

					// The key comparison ignores case and the loop does not break. For example,
					// sItemName "MaxCount" matches key "maxcount", and if several keys differ only
					// in case, the last one visited wins.
					foreach (KeyValuePair<String, IExpression> pair in list)
					{
						if (pair.Key.ToLower() == sItemName.ToLower())
						{
							sRet = pair.Key;
						}
					}
					// An empty sRet means no key matched, and the parameter list is left as it
					// was.
					if (sRet != "")
					{
						list[sRet] = text_result;
					}
				}
				catch (Exception)
				{
					
				}
			}
			catch
			{
			}
			finally 
			{ 
				if (metaObject != null && metaObject.IsToModify) 
					SystemInstances.ObjectMgr.SetObject (metaObject, true, null); 
			}
			
			return true;
		}

		/// <summary>
		/// Fills the declaration and the ST body before insertion, so the POU is added already
		/// complete. When gdApp is empty, the POU goes into the POU view; otherwise it goes into
		/// the device view. In both cases it is added with the read-only flag set.
		/// </summary>
		public static Guid CreatePOU (int nProj, Guid gdApp, Guid gdFolder, String stName, String stDeclaration, String stImplCode)
		{
			IPOUObject pou  = CreateInstance<IPOUObject>(GUID_POU_OBJ);
			SetVarDecl(pou.Interface, stDeclaration);
			ISTImplementationObject impl = CreateSTImpl();
			pou.Implementation = impl;
			impl.TextDocument.Text = stImplCode;
			return AddObjToFolder (nProj, stName, gdFolder, pou, gdApp == Guid.Empty, true);	
		}

		public static Guid CreatePOUMethod (int nProj, Guid gdFB, String stName, String stDecl, String stImpl)
		{
			IPOUMethodObject method = CreateInstance<IPOUMethodObject>(GUID_METHOD_OBJ);
			SetVarDecl(method.Interface, stDecl);
			ISTImplementationObject impl = CreateSTImpl();
			method.Implementation = impl;
			impl.TextDocument.Text = stImpl;
			return AddObj(nProj, stName, gdFB, method);
		}
		
		/// <summary>
		/// Builds the declaration text from the name and type, for example "Value" and "INT" give
		/// "PROPERTY Value : INT\n". The property must be added first because its Guid becomes the
		/// parent of the accessors named "Get" and "Set". The property's Guid is returned.
		/// </summary>
		public static Guid CreatePOUProperty (int nProj, Guid gdFB, String stName, String stType, bool bAddGetter, bool bAddSetter, String sGetImpl, String sSetImpl = "")
		{
			IPropertyObject prop = CreateInstance<IPropertyObject>(GUID_PROPERTY_OBJ);
			SetVarDecl(prop.Interface, String.Format("PROPERTY {0} : {1}\n", stName, stType));
			Guid gd = AddObj(nProj, stName, gdFB, prop);
			if (bAddGetter)
				AddObj(nProj, "Get", gd, CreatePropertyAccessor(true, sGetImpl));			
			if (bAddSetter)
				AddObj(nProj, "Set", gd, CreatePropertyAccessor(false, sSetImpl));
			return gd;
		}

		/// <summary>
		/// With an empty gdParent, the folder goes to the root of the POU view. Otherwise gdParent
		/// is looked up as a node of the device view. The returned Guid is the one generated here.
		/// </summary>
		public static Guid CreateFolder (int nProj, String stName, Guid gdParent)
		{
			IStructuredView sv = GetSV(nProj, gdParent == Guid.Empty);
			IFolderObject fo = CreateInstance<IFolderObject>(GUID_FOLDER);
			Guid gd = Guid.NewGuid();
			if(gdParent == Guid.Empty)
				sv.AddObject (gd, fo, stName);
			else
				sv.GetNode(gdParent).AddObject (gd, fo, stName, -1);
			return gd;
		}

		
		/// <summary>
		/// The GVL is inserted without the read-only flag. It is then reopened to attach the build
		/// property created from the inline Guid, with LinkAlways set, and committed with
		/// SetObject.
		/// </summary>
		public static Guid CreateGVL (int nProj, Guid gdApp, Guid gdFolder, String stName, String stDecl)
		{
			IGVLObject gvl = CreateInstance<IGVLObject>(GUID_GVLOBJECT);
			((ITextVarDeclObject) gvl.Interface).TextDocument.Text = stDecl;
			Guid u = AddObjToFolder (nProj, stName, gdFolder, gvl, gdApp == Guid.Empty, false);

			// This lookup uses the primary project's handle, not nProj.
			IMetaObject metaOjbect =SystemInstances.ObjectMgr.GetObjectToModify	(SystemInstances.Engine.Projects.PrimaryProject.Handle, u);
			IBuildProperty3	PIP = ComponentManager.Singleton.CreateInstance(new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}")) as IBuildProperty3;
			PIP.LinkAlways = true;
			metaOjbect.AddProperty((IObjectProperty)PIP);
			SystemInstances.ObjectMgr.SetObject(metaOjbect,true, null);
			return u;
		}


		/// <summary>
		/// Throws when the application has no task configuration child. The task is cyclic, and its
		/// priority is stored as decimal text, so 5 becomes "5". Up to three POU calls are added in
		/// order, and empty names are skipped. The in-memory task object is returned, not its Guid.
		/// </summary>
		public static ITaskObject CreateTask(int nProj, Guid gdApp, String stName, byte byPrio, TimeSpan tsInterval, String sPOUName1 = "", String sPOUName2 = "", String sPOUName3 = "")
		{
			Guid gdTaskConfig = FindTaskConfig(nProj, gdApp);
			if (gdTaskConfig == Guid.Empty)
				throw new Exception("Task config not found");
			ITaskObject task = CreateInstance<ITaskObject >(GUID_TASK_OBJ);
			task.KindOf = KindOfTask.Cyclic;
			task.Priority = byPrio.ToString();
			task.Interval = TimespanToMsLiteral(tsInterval);
			task.IntervalUnit = "ms";
			if (sPOUName1 != "")
			{
				IPouObject pou1 = task.CreatePOU(sPOUName1);
				task.POUs.Add(pou1);
			}
			if (sPOUName2 != "")
			{
				IPouObject pou2 = task.CreatePOU(sPOUName2);
				task.POUs.Add(pou2);
			}
			if (sPOUName3 != "")
			{
				IPouObject pou3 = task.CreatePOU(sPOUName3);
				task.POUs.Add(pou3);
			}
			AddObj(nProj, stName, gdTaskConfig, task);
			return task;
		}


		//
		// Delete
		//

		public static void DeleteObjectFolder(int nProj, Guid gdApp, String sObjectName)
		{
			// A folder matches only if it has the given name, is an IFolderObject, and has gdApp
			// as its structured-view parent. The match, if any, is checked for null and then
			// removed.
			IMetaObjectStub mosFolder = Fun.Find(mos => (mos.Name == sObjectName) &&
															HasObjType<IFolderObject>(mos) &&
															GetFolderParent(mos) == gdApp,
															EnumAll(nProj));
			if (mosFolder != null)
			{
				SystemInstances.ObjectMgr.RemoveObject(nProj, mosFolder.ObjectGuid);
			}
		}


		public static void DeleteGVL(int nProj, Guid gdApp, String sObjectName)
		{
			// The search runs over all objects of the project, and gdApp takes no part in the
			// match, so a GVL of that name anywhere in the project qualifies.
			IMetaObjectStub mosFolder = Fun.Find(mos => (mos.Name == sObjectName) &&
				HasObjType<IGVLObject>(mos), EnumAll(nProj));
			if (mosFolder != null)
			{
				SystemInstances.ObjectMgr.RemoveObject(nProj, mosFolder.ObjectGuid);
			}
		}

		public static void DeleteObjectTask(int nProj, Guid gdApp, String sObjectName)
		{
			// Only direct children of the application are searched, so a task nested deeper is not
			// found.
			IMetaObjectStub mosFolder = Fun.Find(mos => (mos.Name == sObjectName) &&
					HasObjType<ITaskObject>(mos), EnumChildren(GetStub(nProj, gdApp)));
			if (mosFolder != null)
			{
				SystemInstances.ObjectMgr.RemoveObject(nProj, mosFolder.ObjectGuid);
			}
		}

		/// <summary>
		/// Returns Guid.Empty when the stub has no folder property. Otherwise it asks that property
		/// for the parent of the folder's structured-view Guid.
		/// </summary>
		static Guid GetFolderParent(IMetaObjectStub mosF)
		{
			ISVFoldersProperty pSV = GetFolderProperty(mosF);
			if (pSV == null)
			{
				return Guid.Empty;
			}
			IFolderObject folder = Resolve<IFolderObject>(mosF);
			return pSV.GetParentObject(folder.StructuredViewGuid);
		}


		public static ISVFoldersProperty GetFolderProperty(IMetaObjectStub mos)
		{
			return (ISVFoldersProperty)mos.GetProperty(SVFOLDERSPROPERTY_GUID);
		}


		/// <summary>
		/// Each Resolve overload reads the object for reading and casts it to T, and the cast
		/// throws when the stored object is not a T.
		/// </summary>
		public static T Resolve<T>(IMetaObjectStub mos)
		{
			return Resolve<T>(mos.ProjectHandle, mos.ObjectGuid);
		}
		public static T Resolve<T>(int nProj, Guid gdObj)
		{
			return (T)(SystemInstances.ObjectMgr.GetObjectToRead(nProj, gdObj)).Object;
		}
		/// <summary>
		/// Uses the object's own MetaObject handle and Guid to fetch the object again from the
		/// object manager.
		/// </summary>
		public static T Resolve<T>(T obj)
		{
			IObject o = (IObject)(Object)obj;
			return Resolve<T>(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}

		/// <summary>
		/// Only generates a new Guid; no object is created or added.
		/// </summary>
		public static Guid CreateLibrary()
		{
			return Guid.NewGuid();
		}
		
		/// <summary>
		/// bIsGet picks getter or setter, and sGetImpl becomes the ST body in either case.
		/// </summary>
		static IPropertyAccessorObject CreatePropertyAccessor(bool bIsGet, String sGetImpl)
		{
			IPropertyAccessorObject pa = CreateInstance<IPropertyAccessorObject>(GUID_PROPERTY_ACCESSOR_OBJ);
			pa.IsGetAccessor = bIsGet;
			ISTImplementationObject impl = CreateSTImpl();
			pa.Implementation = impl;
			impl.TextDocument.Text = sGetImpl;
			return pa;
		}
		#region Impl
		static	ISTImplementationObject CreateSTImpl()
		{
			return CreateInstance<ISTImplementationObject>(GUID_STIMPL_OBJ);
		}

		/// <summary>
		/// vdo must implement ITextVarDeclObject or the cast throws, and stDecl replaces the whole
		/// declaration text.
		/// </summary>
		static void SetVarDecl(object vdo, String stDecl)
		{
			((ITextVarDeclObject)vdo).TextDocument.Text = stDecl;
		}
		#endregion
		#region Misc

		/// <summary>
		/// Invariant formatting keeps the literal free of culture separators, for example 1.5
		/// seconds gives "t#1500ms".
		/// </summary>
		static String TimespanToMsLiteral(TimeSpan ts)
		{
			return String.Format(NumberFormatInfo.InvariantInfo, "t#{0}ms", TimespanToMillis(ts));
		}

		/// <summary>
		/// Half a millisecond of ticks is added before the integer division, which rounds to the
		/// nearest millisecond. For example, 25,000 ticks give (25,000+5,000)/10,000 = 3, and
		/// 24,000 ticks give 29,000/10,000 = 2.
		/// </summary>
		static long TimespanToMillis(TimeSpan ts)
		{
			return (ts.Ticks + TimeSpan.TicksPerMillisecond/2) / TimeSpan.TicksPerMillisecond;
		}


		/// <summary>
		/// Returns the Guid of the application's first child that is an ITaskConfigObject, or
		/// Guid.Empty when there is none.
		/// </summary>
		public static Guid FindTaskConfig(int nProj, Guid gdApp)
		{
			IMetaObjectStub mosTaskConfig = Fun.Find(mos => HasObjType<ITaskConfigObject>(mos), EnumChildren(GetStub(nProj, gdApp)));
			if (mosTaskConfig != null)
				return mosTaskConfig.ObjectGuid;
			return Guid.Empty;
		}

		/// <summary>
		/// Method to enumerate the MetaObjectStubs of all child nodes of the provided MetaObjectStub.
		/// </summary>
		public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObjectStub mos)
		{
			return EnumFromGuids(mos.ProjectHandle, mos.SubObjectGuids);
		}

		/// <summary>
		/// Method to enumerate the MetaObjectStubs of the provided sequence of guids.
		/// </summary>
		/// <param name="nProj">The handle of the project.</param>
		/// <param name="gds">The sequence to enumerate.</param>
		public static IEnumerable<IMetaObjectStub> EnumFromGuids(int nProj, IEnumerable<Guid> gds)
		{
			// Bind1st fixes the project handle so GetStub can be applied to each Guid in gds.
			return Fun.Map(Fun.Bind1st<int, Guid, IMetaObjectStub>(GetStub, nProj), gds);
		}
		/// <summary>
		/// Method to enumerate all IMetaObjectStubs below a project.
		/// </summary>
		public static IEnumerable<IMetaObjectStub> EnumAll(int nProjHandle)
		{
			return EnumFromGuids(nProjHandle, SystemInstances.ObjectMgr.GetAllObjects(nProjHandle));
		}
		
		/// <summary>
		/// Method to get the MetaObjectStub of a node by its handle and object Guid.
		/// </summary>
		/// <param name="nProjHandle">The handle of the project.</param>
		/// <param name="gdObj">The unique <b>Guid</b> of the object.</param>
		/// <returns>The <b>IMetaObjectStub</b>.</returns>
		public static IMetaObjectStub GetStub(int nProjHandle, Guid gdObj)
		{
			return SystemInstances.ObjectMgr.GetMetaObjectStub(nProjHandle, gdObj);
		}

		/// <summary>
		/// The check uses assignability, so derived or implementing object types also match.
		/// </summary>
		public static bool HasObjType<T>(IMetaObjectStub mos)
		{
			return typeof(T).IsAssignableFrom(mos.ObjectType);			
		}
		#endregion
		/// <summary>
		/// Adds a task configuration named "Task Configuration" directly under the application,
		/// through AddObj.
		/// </summary>
		public static Guid CreateTaskConfig(int nProj, Guid gdApp)
		{
			return Cr<ITaskConfigObject>.eate(nProj, gdApp, "Task Configuration", GUID_TASK_CONFIG_OBJ);
		}

		/// <summary>
		/// The IObject constraint lets the created instance be passed to AddObj without a cast.
		/// </summary>
		class Cr<T> where T : IObject
		{
			public static Guid eate(int nProj, Guid gdParent, String stName, Guid gdObjType)
			{
				return AddObj(nProj, stName, gdParent, CreateInstance<T>(gdObjType));
			}
		}

		/// <summary>
		/// Casting through Object allows the conversion to an unconstrained T. It throws when the
		/// created component is not a T.
		/// </summary>
		static T CreateInstance<T>(Guid gd)
		{
			return (T)(Object) ComponentManager.Singleton.CreateInstance(gd);
		}
		
		/// <summary>
		/// Inserts at position -1 under gdParent with a fresh Guid, and always requests the
		/// AutoGenProperty. AddProperty then decides whether that property is actually added.
		/// </summary>
		static Guid AddObj(int nProj, String stName, Guid gdParent, IObject o)
		{
			Guid gd = SystemInstances.ObjectMgr.AddObject(nProj, gdParent, Guid.NewGuid(), o, stName, -1);
			AddAutoGenProperty (nProj, gd);
			return gd;
		}

		/// <summary>
		/// The AutoGenProperty is requested here only when bReadOnly is set and
		/// CGlobal.bCodeEditable is false.
		/// </summary>
		static Guid AddObjToFolder(IStructuredView sv, String stName, Guid gdFolder, IObject o, bool bReadOnly)
		{
			ISVNode node = sv.GetNode(gdFolder);
			Guid gd = Guid.NewGuid();		
			node.AddObject(gd, o, stName, -1);
			if (bReadOnly && !CGlobal.bCodeEditable)
				AddAutoGenProperty(sv.ProjectHandle, gd);
			return gd;
		}
		
		static void AddAutoGenProperty(int nProj, Guid gdObj)
		{
			AddProperty(nProj, gdObj, new AutoGenProperty());
		}

		/// <summary>
		/// The object is always checked out and wrapped in CommitWrapper. When
		/// CGlobal.bCodeEditable is true, the property is skipped but the object still passes
		/// through the wrapper.
		/// </summary>
		public static void AddProperty(int nProj, Guid gdObj, IObjectProperty p)
		{
			IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(nProj, gdObj);
			using (new CommitWrapper(mo))
			{
				if(!CGlobal.bCodeEditable)
				mo.AddProperty(p);
			}
		}

		static Guid AddObjToFolder(int nProj, String stName, Guid gdFolder, IObject o,  bool bInPOUPool, bool bReadOnly)
		{
			return AddObjToFolder(GetSV(nProj, bInPOUPool), stName, gdFolder, o, bReadOnly);
		}

		/// <summary>
		/// When bPOU is true, the POU view is returned; otherwise the device view is returned.
		/// </summary>
		public static IStructuredView GetSV(int nProj, bool bPOU)
		{
			return SystemInstances.ObjectMgr.GetStructuredView(nProj, GetSVGuid(bPOU));
		}
		static Guid GetSVGuid(bool bPOU)
		{
			if (bPOU) return GUID_SVPOUS;
			return GUID_SVDEVICES;
		}

		#region not Used		
		/// <summary>
		/// Asks the object manager for a name derived from stBaseName that is unique within the
		/// application for the inline class Guid. The found Guid is discarded.
		/// </summary>
		static String GetUniquePOUName(int nProj, Guid gdApp, String stBaseName)
		{
			Guid POU_CLASS_GUID = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
			Guid gdFound;

			return	SystemInstances.ObjectMgr.GetUniqueName(nProj, gdApp,
										POU_CLASS_GUID, stBaseName, out gdFound);
		}
		/// <summary>
		/// Uses the dictionary keys as a set, so duplicate items collapse into one key.
		/// </summary>
		static IDictionary<T, bool> SetFromEnum<T>(IEnumerable<T> ts)
		{
			Dictionary<T, bool> d = new Dictionary<T, bool>();
			foreach (T t in ts)
				d[t] = true;
			return d;
		}
	
		#endregion

		
		#region Gui

		/// <summary>
		/// Extends the page appearance with a read-only HasOnlineMode flag.
		/// </summary>
		[ReleasedInterface]
		public interface IEditorPageAppearance2 : IEditorPageAppearance
		{
			bool HasOnlineMode	{
				get;	
			}
		}

		/// <summary>
		/// Adds a list of controls and a write-only IsOnline flag on top of the earlier appearance
		/// interfaces.
		/// </summary>
		[ReleasedInterface]
		public interface IEditorPageAppearance3 : IEditorPageAppearance2, IEditorPageAppearance
		{
			IList<Control> OnlineModeExcludeList	{
				get;	
			}

			bool IsOnline	{
				set;	
			}
		}
		#endregion
		#region UndoManager
		/// <summary>
		/// Casts the object manager to IObjectManager8 on every access, and the cast throws if it
		/// does not implement that interface.
		/// </summary>
		public static IObjectManager8 OM
		{
			get
			{
				return (IObjectManager8)SystemInstances.ObjectMgr;
			}
		}


		public static bool IsToModify(IMetaObject mo)
		{
			return OM.IsObjectToModify(mo);
		}

		/// <summary>
		/// An object without a MetaObject counts as not to modify, and the manager is not queried.
		/// </summary>
		public static bool IsToModify(IObject o)
		{
			return o.MetaObject != null && OM.IsObjectToModify(o.MetaObject);
		}

		/// <summary>
		/// The Commit overloads default to writing changes with no editor, and every overload ends
		/// in OM.SetObject.
		/// </summary>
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
			OM.SetObject(mo, bWriteChanges, e);
		}
		#endregion
		#region GetObjects

		#region GetPLCDevice
		/// <summary>
		/// Gets the corresponding IDeviceObject to the supplied Guid
		/// </summary>
		/// <param name="guiddevice">the Guid of the device</param>
		/// <returns>the DeviceObject</returns>
		public static IDeviceObject GetPLCDevice(Guid guiddevice)
		{
			IDeviceObject devobj = null;
			IMetaObjectStub plcmetaobjstub = GetPLCMetaObjStub(guiddevice);

			if (plcmetaobjstub != null)
			{

				IMetaObject plcmetaobj = null;
				plcmetaobj = SystemInstances.ObjectMgr.GetObjectToRead(plcmetaobjstub.ProjectHandle, plcmetaobjstub.ObjectGuid);
				if (plcmetaobj != null && plcmetaobj.Object != null && plcmetaobj.Object is IDeviceObject)
				{
					devobj = plcmetaobj.Object as IDeviceObject;
				}
			}
			return devobj;
		}

		/// <summary>
		/// Gets the corresponding IMetaObjectStub to the supplied Guid.
		/// It is the topmost IMetaObjectStub of the node)
		/// </summary>
		/// <param name="guiddevice">the Guid of the device</param>
		/// <returns>the IMetaObjectStub</returns>
		public static IMetaObjectStub GetPLCMetaObjStub(Guid guiddevice)
		{
			IMetaObjectStub metaobjstub = null;
			int projhandle = 0;

			if (guiddevice == Guid.Empty)
				return null;

			if (SystemInstances.Engine.Projects.PrimaryProject != null)
				projhandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

			metaobjstub = SystemInstances.ObjectMgr.GetMetaObjectStub(projhandle, guiddevice);
			while (metaobjstub != null && metaobjstub.ParentObjectGuid != Guid.Empty)
			{
				metaobjstub = SystemInstances.ObjectMgr.GetMetaObjectStub(metaobjstub.ProjectHandle, metaobjstub.ParentObjectGuid);
			}
			return metaobjstub;
		}
		#endregion

		#region GetIoApplicationGuid
		/// <summary>
		/// Gets the corresponding IApplication Guid of the supplied IDeviceObject
		/// </summary>
		/// <param name="PLC">the IDeviceObject</param>
		/// <returns>Guid of the corresponding IApplicationObject</returns>
		public static Guid GetIoApplicationGuid(IDeviceObject PLC)
		{
			Guid guidio = Guid.Empty;
			IDeviceObject2 devobj2 = PLC as IDeviceObject2;
			if ((devobj2 != null) && (devobj2.DriverInfo != null) && (devobj2.DriverInfo is IDriverInfo2))
			{
				guidio = (devobj2.DriverInfo as IDriverInfo2).IoApplication;
			}
			return guidio;
		}
		#endregion
		#endregion
	}
}
