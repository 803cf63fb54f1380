using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.External;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{ 
    /// <summary>
    /// VisuHelper 
    /// </summary>
    public static partial class VH
    {
        /// <summary>
        /// Gets the application name path.
        /// </summary>
        /// <param name="nProj">The handle of the project.</param>
        /// <param name="gdApp">The application guid.</param>
        /// <returns>Name and path of the application</returns>
        public static string GetAppNamePath(int nProj, Guid gdApp)
        {
            // Only application and device names go into the path; folders and other objects along
            // the way are skipped.
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdApp);
            IList<string> names = new List<string>();
            while (mos != null)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) || typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                {
                    names.Add(mos.Name);
                }
                if (mos.ParentObjectGuid != Guid.Empty)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, mos.ParentObjectGuid);
                }
                else
                {
                    mos = null;
                }
            }
            // The names are gathered from leaf up to root and then reversed, so for device D
            // holding application A the path lists D before A.
            return new DPath(Fun.Reversed<string>(names)).ToString();
        }
        
        /// <summary>
        /// Gets the qualified visualization name.
        /// </summary>
        /// <param name="nProj">The handle of the project.</param>
        /// <param name="gdApp">The application guid.</param>
        /// <param name="mos">The meta object stub of the visualization.</param>
        /// <returns>The qualified visualization name.</returns>
        internal static string GetQualifiedVisuName(int nProj, Guid gdApp, IMetaObjectStub mos)
        {
            // The name is formed in the context of nProj and gdApp, so a visualization from a
            // library can be named differently than one in the project.
            return APEnvironment.CreateVisualizationAlgorithmHelper().GetVisualizationPathWithContext(mos.ProjectHandle, mos.ObjectGuid, nProj, gdApp);
        }

        /// <summary>
        /// Finds all alarm visu templates of the specified project and application.
        /// </summary>
        /// <param name="nProj">The handle of the project.</param>
        /// <param name="gdApp">The application guid.</param>
        /// <returns>The alarm visu templates of the project.</returns>
        internal static IEnumerable<IMetaObjectStub> FindAlarmVisuTemplates(int nProj, Guid gdApp)
        {
            // Project and library visualizations are both checked, and each one is parsed in turn
            // while the result is enumerated.
            return Fun.Filter<IMetaObjectStub>(IsAlarmVisuTemplate, GetAvailableVisus(nProj, gdApp));
        }

        /// <summary>
        /// Returns true if the Visual Object has the necessary Placeholder.
        /// </summary>
        /// <param name="vo">The visu object.</param>
        /// <returns></returns>
        internal static bool IsEmbeddedAlarmVisuTemplate(IVisualObject vo)
        {
            return HasNecessaryPlaceholder(vo);
        }

        /// <summary>
        /// Returns true, if the visualization based on the meta object stub is a visualization with an alarm placeholder.
        /// </summary>
        /// <param name="mosVisu">The meta object stub of the visualization to test.</param>
        /// <returns>True, if the visualization is an alarm visualization.</returns>
        private static bool IsAlarmVisuTemplate(IMetaObjectStub mosVisu)
        {
            IVisualObject vo = GH.Resolve<IVisualObject>(mosVisu.ProjectHandle, mosVisu.ObjectGuid);
            IVisualInterfaceErrorMessage[] errors;

            // Parse errors are ignored here; a declaration with errors only counts when the
            // variables it does produce pass the check.
            var vars = ParseDeclaration(vo, out errors);

            // check if visu has necessary vars
            if (HasNecesarryVars(vars) == false)
            {
                return false;
            }

            // Check if Visu has necessary placeholder
            if (HasNecessaryPlaceholder(vo))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Check if the visu has the necessary placeholder.
        /// </summary>
        /// <param name="vo">The IVisualObject.</param>
        /// <returns>True, if the visu has the necessary placeholder.</returns>
        private static bool HasNecessaryPlaceholder(IVisualObject vo)
        {
            foreach (IVisualElem visuElem in vo.VisualElemList)
            {
                // The placeholder is identified by the element's instance name alone, compared
                // without regard to case.
                if (GH.StrEqIC(visuElem.InstanceName, VisuCreator.STR_ALARMTABLEPLACEHOLDER))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if the visu has the necessary variables.
        /// </summary>
        /// <param name="vars"></param>
        /// <returns>True, if the visu has the necessary variables.</returns>
        private static bool HasNecesarryVars(IList<IVisualInterfaceVariable2> vars)
        {
            // Check if Interface contains necessary vars.
            if (HasVar(VisuCreator.STR_VAR_ACK_ALL, "BOOL", Operator.Input, vars) &&
                HasVar(VisuCreator.STR_VAR_ACK_SELECTED, "BOOL", Operator.Input, vars) &&
                HasVar(VisuCreator.STR_VAR_ACK_HISTORY, "BOOL", Operator.Input, vars) &&
                HasVar(VisuCreator.STR_VAR_ACK_FREEZE, "BOOL", Operator.Input, vars))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if the list with variables contains a variable with specified data.
        /// </summary>
        /// <param name="stName">The name of the variable.</param>
        /// <param name="stType">The data type of the variable.</param>
        /// <param name="VariableType">The variable type.</param>
        /// <param name="vars">The variable list.</param>
        /// <returns>True, if the variable list contains the var.</returns>
        private static bool HasVar(string stName, string stType, Operator VariableType, IList<IVisualInterfaceVariable2> vars)
        {
            foreach (IVisualInterfaceVariable var in vars)
            {
                // Name and type compare case-insensitively, while the variable kind has to match
                // exactly.
                if (GH.StrEqIC(stName, var.Name) && GH.StrEqIC(stType, var.Type) && VariableType == var.VariableType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the name of the vis u element by.
        /// </summary>
        /// <param name="visualObject">The visual object.</param>
        /// <param name="stElemName">Name of the ELEM.</param>
        /// <returns></returns>
        internal static IVisualElem GetVisuElemByName(IVisualObject visualObject, string stElemName)
        {
            foreach (IVisualElem vo in visualObject.VisualElemList)
            {
                if (GH.StrEqIC(vo.InstanceName, stElemName))
                {
                    return vo;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the available visus.
        /// </summary>
        /// <param name="nProj">The handle of the project.</param>
        /// <param name="gdApp">The application guid.</param>
        /// <returns>MOS of the available visus.</returns>
        private static IEnumerable<IMetaObjectStub> GetAvailableVisus(int nProj, Guid gdApp)
        {
            IInputAssistantCategory iac = APEnvironment.CreateAvailableVisualizationsInProjectInputAssistantCategory();
            IInputAssistantCategory iacLib = APEnvironment.CreateAvailableVisualizationsInLibrariesInputAssistantCategory();

            Guid deviceGuid = Guid.Empty;
            // Without an application the device guid stays empty. Otherwise it is the first child
            // of the application, whatever kind of object that child is.
            if (gdApp != Guid.Empty)
            {
                foreach (IMetaObjectStub mos in EnumChildren(APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdApp)))
                {
                    deviceGuid = mos.ObjectGuid;
                    break;
                }
            }

            IInputAssistantItem[] items = iac.GetItems(false, nProj, deviceGuid);
            IInputAssistantItem[] itemsLib = iacLib.GetItems(false, nProj, deviceGuid);

            // Project items are yielded before library items, and one visualization can be yielded
            // twice if both categories list it.
            foreach (IInputAssistantItem item in Fun.Join(items, itemsLib))
            {
                IVisualObject visu = FindVisu(nProj, gdApp, item.QualifiedName);
                if (visu != null)
                {
                    // The stub is read from the visualization's own project, which may be a
                    // library project rather than nProj.
                    IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(((IObject)visu).MetaObject.ProjectHandle, ((IObject)visu).MetaObject.ObjectGuid);
                    if (mosVisu != null)
                    {
                        yield return mosVisu;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the visu.
        /// </summary>
        /// <param name="nProj">The handle of the project.</param>
        /// <param name="gdApp">The application guid.</param>
        /// <param name="stPath">The visu path.</param>
        /// <returns>The visu.</returns>
        public static IVisualObject FindVisu(int nProj, Guid gdApp, string stPath)
        {
            int iProj;
            Guid guid;
            // The path is resolved in the context of nProj and gdApp, and it may resolve into
            // another project such as a library.
            if (APEnvironment.CreateVisualizationAlgorithmHelper().FindVisualization(stPath, nProj, gdApp, out iProj, out guid))
            {
                return GH.Resolve<IVisualObject>(iProj, guid);
            }
            return null;
        }

        /// <summary>
        /// Parses the declaration of the specified visualization.
        /// </summary>
        /// <param name="vo">The IVisualObject.</param>
        /// <param name="errors">The resulting error messages.</param>
        /// <returns>The parsed variables.</returns>
        internal static IList<IVisualInterfaceVariable2> ParseDeclaration(IVisualObject vo, out IVisualInterfaceErrorMessage[] errors)
        {
            IVisualInterfaceService3 IVIS = APEnvironment.CreateVisualInterfaceService();
            IVIS.Initialize(vo);
            IVisualInterfaceVariable[] vars = IVIS.GetVariables(GetVariablesRequest.Local);
            errors = IVIS.GetErrorMessages();
            // The cast to IList assumes Fun.Cast gives back a list; it throws when the result is
            // only an enumerable.
            return (IList<IVisualInterfaceVariable2>)Fun.Cast<IVisualInterfaceVariable2>(vars);
        }

        /// <summary>
        /// Returns the composer data struct of a module instance
        /// </summary>
        /// <param name="mi">The module instance</param>
        /// <returns>the composer data struct of a module instance</returns>
        internal static IInstanceData GetVisuData(IModuleInstance mi)
        {
            return mi.GetInstanceData("std", "VisuInfo");
        }

        /// <summary>
        /// Returns "std.visu" IExtensionDecl object of a module
        /// </summary>
        /// <param name="md">The module</param>
        /// <returns>"std.visu" IExtensionDecl object of a module</returns>
        internal static IExtensionDecl VisuDecl(IModule md)
        {
            return md.GetExtensionDecl("std.visu");
        }

        /// <summary>
        /// Returns the visualization name of a module instance, which got the visu tab page.
        /// If it is not defined in the instance data, it gets the first item of PageVisus from module declaration.
        /// </summary>
        /// <param name="mi">The module instance</param>
        /// <returns>the visualization name of a module instance, which got the visu tab page</returns>
        internal static string GetPageVisu(IModuleInstance mi)
        {
            IInstanceData id = GetVisuData(mi);
            // PageVisu is read through reflection, and only as a string property; if the instance
            // data type lacks it, the module's declaration is used.
            PropertyInfo piPageVisu = id.GetType().GetProperty("PageVisu", typeof(string));
            if (piPageVisu != null)
            {
                string stVisu = (string)piPageVisu.GetValue(id, null);
                // Null means no visualization is assigned, while an empty string is returned as it
                // stands.
                if (stVisu != null) //so there is an assigned visu
                {
                    return stVisu;
                }
            }

            IExtensionDecl visuDecl = VisuDecl(ACH.MH.GetModuleRepository().Find(mi.ModulePath));
            // The declaration's page visualizations are used only when no instance value is set,
            // and the first entry is the default.
            PropertyInfo piPageVisus = visuDecl.GetType().GetProperty("PageVisus", typeof(ICollection<string>));
            if (piPageVisus != null)
            {
                ICollection<string> col = (ICollection<string>)piPageVisus.GetValue(visuDecl, null);
                // An empty collection leads to null, the same result as when the property is
                // missing.
                if (col.Count > 0)
                {
                    return col.First();
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Used for initializing Visual Elements.
    /// </summary>
    public class VisualElemInitData : IVisualElemInitData3, IVisualElemInitData4, IVisualElemInitData5
    {
        /// <summary>
        /// Visual Interface type name.
        /// </summary>
        private string m_stType;

        /// <summary>
        /// Element Id.
        /// </summary>
        private int m_nId;

        /// <summary>
        /// Hotkeys provider.
        /// </summary>
        private IAvailableHotkeysProvider m_hotkeysProvider;

        /// <summary>
        /// Hotkeys-Configuration.
        /// </summary>
        private IHotkeysConfiguration m_hotkeysConfig;

        /// <summary>
        /// POU-signature.
        /// </summary>
        private ISignature m_signature;

        /// <summary>
        /// Instance name.
        /// </summary>
        private string m_stIdentifier;

        /// <summary>
        /// Guid of Owner.
        /// </summary>
        private Guid m_owningObjectGuid;

        /// <summary>
        /// Init by default.
        /// </summary>
        private bool m_bInitByDefault;

        /// <summary>
        /// Subelement-Type.
        /// </summary>
        private ISubElementType m_subElementType;

        /// <summary>
        /// Project-Handle.
        /// </summary>
        private int m_iProjectHandle;
        
        /// <summary>
        /// Constructor of VisualElemInitData.
        /// </summary>
        public VisualElemInitData(ISignature signature, string stType, string stIdentifier, int nId, Guid owningObjectGuid, bool bInitByDefault, ISubElementType subElementType, 
            IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig, int iProjectHandle)
        {
            m_signature = signature;
            m_stIdentifier = stIdentifier;
            m_owningObjectGuid = owningObjectGuid; 
            m_bInitByDefault = bInitByDefault;
            m_subElementType = subElementType;
            m_stType = stType;
            m_nId = nId;
            m_hotkeysProvider = hotkeysProvider;
            m_hotkeysConfig = hotkeysConfig;
            m_iProjectHandle = iProjectHandle;
        }

        #region IVisualElemInitData Members

        /// <summary>
        /// POU-signature.
        /// </summary>
        public ISignature Signature
        {
            get { return m_signature; }
        }

        /// <summary>
        /// Instance name.
        /// </summary>
        public string Identifier
        {
            get { return m_stIdentifier; }
        }

        /// <summary>
        /// Guid of Owner.
        /// </summary>
        public Guid OwningObjectGuid
        {
            get { return m_owningObjectGuid; }
        }

        /// <summary>
        /// Init by default.
        /// </summary>
        public bool InitByDefault
        {
            get { return m_bInitByDefault; }
        }

        /// <summary>
        /// Subelement-Type.
        /// </summary>
        public ISubElementType SubElementType
        {
            get { return m_subElementType; }
        }

        /// <summary>
        /// Visual Interface type name.
        /// </summary>
        public string TypeName
        {
            get { return m_stType; }
        }

        /// <summary>
        /// Element Id.
        /// </summary>
        public int Id
        {
            get { return m_nId; }
        }

        /// <summary>
        /// Hotkeys provider.
        /// </summary>
        public object AvailableHotkeysProvider
        {
            get { return m_hotkeysProvider; }
        }

        /// <summary>
        /// Hotkeys-Configuration.
        /// </summary>
        public object HotkeysConfiguration
        {
            get { return m_hotkeysConfig; }
        }

        /// <summary>
        /// Project-Handle
        /// </summary>
        public int ProjectHandle
        {
            get { return m_iProjectHandle; }
        }
        #endregion
    }

}
