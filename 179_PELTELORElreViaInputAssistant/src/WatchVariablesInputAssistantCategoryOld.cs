using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Category that lists global and configuration variables of every application, grouped under
    /// the device that owns the application.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{0095C675-7D75-4f5d-B81A-451748602C74}")]
    public class WatchVariablesInputAssistantCategoryOld: ElreVia.InputAssistant.IInputAssistantCategory2, ISelector
    {
        /// <summary>
        /// Stays -1 until IsEmpty or GetItems has been called; both overwrite it with the handle
        /// they are passed.
        /// </summary>
        int             _nProjectHandle = -1;    // handle of current project
        Guid            _objectGuid = Guid.Empty;// guid of currently displayed object

        #region IInputAssistantCategory Members

        // part of interface ISelector
        private PreCompileContextWalker _walker;
        public PreCompileContextWalker Walker
        {
            get { return _walker; }
            set { _walker = value; }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WatchVariablesInputAssistantCategory"); }
            // The setter ignores its value, so the name always comes from the resource string.
            set{}
        }

        public IInputAssistantCategory2 Category
        {
            get { return this; }
        }

        /// <summary>
        /// None of the category or selector flags are supported: getters always return false and
        /// setters do nothing.
        /// </summary>
        public bool GetFlag(CategoryFlags cfFlag)
        { 
            return false; 
        }

        public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
        {}

        public bool GetFlag(SelectorFlags sfFlag)
        { 
            return false; 
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {}

        /// <summary>
        /// No callbacks are supplied, so nothing is filtered by signature or variable here.
        /// </summary>
        public Common.CollectSignaturesCallback signatureCallback
        {
            get { return null; }
        }
        
        public Common.CollectVariablesCallback variableCallback
        {
            get { return null; }
        }

        public Common.CollectSubSignaturesCallback subSignatureCallback
        {
            get { return null; }
        }

        public int nProjectHandle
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

        public bool EnableStructuredView
        {
            get { return true; }
        }

        public bool Sorted
        {
            get { return true; }
        }

        /// <summary>
        /// Also records the project and object, so later reads of nProjectHandle and objectGuid see
        /// the latest query.
        /// </summary>
        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            // store currently active project and object (as member fields)
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;

            // as empty list indication does not work with this general category
            // we always want it to be visible
            return false;
        }

        /// <summary>
        /// Builds a device &gt; application &gt; global variable list &gt; variable tree, or a flat
        /// list of fully qualified names when bStructuredView is false. Both lists are filled on
        /// every call, and only one is returned.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            // store currently active project and object (as member fields)
            _nProjectHandle = nProjectHandle;
            _objectGuid     = objectGuid;

            // a list to store all device objects to be displayed
            SortedList deviceItemList = new SortedList();
            // Keyed by item name, so only the first item of a name is kept in this flat list; a
            // later item of the same name is still attached to the tree.
            SortedList itemsToFill = new SortedList();
            
            // Each compile context stands for one application; the cast assumes the language model
            // manager implements ILanguageModelManager21.
            ICompileContext[] pccs = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CompileContexts;
            if (pccs != null)
            {
                foreach (ICompileContext pcc in pccs)
                {
                    try
                    {
                        Guid guidApplicationObject = pcc.ApplicationGuid;

                        // get the appropriate application object from the pcc
                        IMetaObjectStub theMetaObject =
                            APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApplicationObject);
                        System.Diagnostics.Debug.Assert(theMetaObject != null);

                        string deviceName       = null;
                        string applicationName  = null;

                        // move on until we meet an instance of IDeviceObject
                        // which is then considered it's device

                        if (typeof(IApplicationObject).IsAssignableFrom(theMetaObject.ObjectType))
                        {
                            applicationName = theMetaObject.Name;

                            while (theMetaObject != null)
                            {
                                // get the parent of the current object
                                // if it is a device, we're there

                                if (typeof(IDeviceObject).IsAssignableFrom(theMetaObject.ObjectType))
                                {
                                    deviceName = theMetaObject.Name;
                                    break;
                                }
                                else
                                {
                                    if (theMetaObject.ParentObjectGuid != Guid.Empty)
                                    {
                                        theMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, theMetaObject.ParentObjectGuid);
                                        System.Diagnostics.Debug.Assert(theMetaObject != null);
                                    }
                                    else
                                    {
                                        theMetaObject = null;
                                    }
                                }
                            }
                        }

                        // Contexts whose object is not an application, or that have no owning
                        // device, contribute nothing.
                        if (deviceName == null || applicationName == null)
                            continue;

                        // create input assistant items for devices as root nodes

                        DeviceInputAssistantItem    deviceItem = null;

                        // try to retrieve a device item by this name.

                        foreach (IInputAssistantItem item in deviceItemList.Values)
                        {
                            if ((item.Name == deviceName) && (item is DeviceInputAssistantItem))
                            {
                                deviceItem = (DeviceInputAssistantItem)item;
                                break;
                            }
                        }

                        // as this device item was not there before, create it now
                        // and add it to the list  of root items.

                        if (deviceItem == null)
                        {
                            deviceItem = new DeviceInputAssistantItem(deviceName, deviceName);
                            // The device name is also the sort key, so root nodes appear in
                            // alphabetical order.
                            deviceItemList.Add(deviceName, deviceItem);
                        }

                        // create input assistant items for applications as subnode of devices

                        ApplicationInputAssistantItem   appItem = null;

                        // try to retrieve an application item by this name in the device item.

                        IInputAssistantItem[] devSubItems = deviceItem.GetItems();
                        foreach (IInputAssistantItem item in devSubItems)
                        {
                            if ((item.Name == applicationName) && (item is ApplicationInputAssistantItem))
                            {
                                appItem = (ApplicationInputAssistantItem)item;
                                break;
                            }
                        }

                        // as this application item was not there before, create it now
                        // and add it to the item list of the parent device.

                        if (appItem == null)
                        {
                            // The qualified name "Device.Application" is the prefix for every name
                            // below it, e.g. "PLC1.App.GVL.x".
                            appItem = new ApplicationInputAssistantItem(applicationName, deviceName + @"." + applicationName);
                            deviceItem.AddItem(appItem);
                        }

                        // do the actual creation of sub items below applications

                        ISignature[] allSignatures = ((ICompileContextCommon)pcc).AllSignatures;
                        
                        if (allSignatures != null)
                        {
                            foreach (ISignature signature in allSignatures)
                            {
                                // wrap creation in try-catch
                                try
                                {
                                    // recursively create items
                                    WalkSignature(nProjectHandle, signature, appItem, itemsToFill, bStructuredView);
                                }
                                catch
                                {}
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            
            if (bStructuredView)
            {
                IInputAssistantItem[] items = new IInputAssistantItem[deviceItemList.Count];
                deviceItemList.Values.CopyTo(items, 0);
                return items;                
            }
            else
            {
                IInputAssistantItem[] items = new IInputAssistantItem[itemsToFill.Count];
                itemsToFill.Values.CopyTo(items, 0);
                return items;         
            }
        }

        /// <summary>
        /// Adds one global or configuration variable list under the application item. The list is
        /// added to the tree only after at least one of its variables has been added, so empty or
        /// fully hidden lists never show.
        /// </summary>
        private void WalkSignature(int nProjectHandle, ISignature signature, ApplicationInputAssistantItem parentItem, SortedList itemsToFill, bool bStructuredView)
        {
            System.Diagnostics.Debug.Assert(signature != null);

            if ((signature.POUType != Operator.VAR_GLOBAL) && (signature.POUType != Operator.VAR_CONFIG))
                return;

            // if a global variable list is hidden
            // we skip the whole list

            if (VisibilityUtil.IsHiddenSignature(signature, GUIHidingFlags.InputAssistant))
                return;

            // some tests whether the object really exists
            // it could be that for subcomponents of a device
            // we have no fitting ICompileContext anymore
            // these have been deleted upon device.Updata()

            // this is the final test! if the signature object or the message object
            // do not exist anymore we do not want to display this signature
            // because we would not be able to do anything with it

            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, signature.ObjectGuid)
             && !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, signature.MessageGuid))
            {
                return;
            }

            // now find the corresponding precompile context for this signature
            IPreCompileContext          pcc;

            ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).FindSignature(signature.ObjectGuid, out pcc);

            // Built before the null check on pcc, so it is created even when pcc is null and the
            // method then returns.
            IAPreCompileContext     iapcc = new IAPreCompileContext(pcc, pcc.Namespace, false);

            // precompile context may be null if signature was invalidated
            if (pcc == null)
                return;

            string qualifikation = parentItem.QualifiedName + @"." + signature.OrgName;
            // The structured view shows the short name; the flat view shows the fully qualified
            // name as the label.
            string structViewName = (bStructuredView) ? signature.OrgName : qualifikation;

            // create a new input assistant item for the signature
            SignatureInputAssistantItem item = new SignatureInputAssistantItem(null, iapcc, signature, null, structViewName, qualifikation, true);

            IVariable[] variables = signature.All;
            bool        bAdded = false;

            if (variables != null)
            {
                foreach (IVariable variable in variables)
                {
                    try
                    {
                        bool childAdded;

                        childAdded = WalkVariable(iapcc, variable, item, itemsToFill, bStructuredView);

                        // bAdded makes sure the signature item is attached and registered only
                        // once, on its first visible variable.
                        if (childAdded && !bAdded)
                        {
                            parentItem.AddItem(item);
                            bAdded = true;

                            // The flat list gets the signature item as well as its variables.
                            itemsToFill.Add(item.Name, item);

                        }
                    }
                    catch
                    {}
                }
            }
        }

        /// <summary>
        /// Adds one variable and recurses into the members of a user-defined type. Returns false
        /// only when the variable is hidden; then the whole branch is skipped.
        /// </summary>
        private bool WalkVariable(IAPreCompileContext iapcc, IVariable variable, IInputAssistantItem parentItem, SortedList itemsToFill, bool bStructuredView)
        {
            System.Diagnostics.Debug.Assert(iapcc != null);
            System.Diagnostics.Debug.Assert(variable != null);
            System.Diagnostics.Debug.Assert(parentItem != null);

            // do the same thing for hidden variables as for hidden signatures
            // we skip this (sub-)branch

            if (VisibilityUtil.IsHiddenVariable(null, variable, GUIHidingFlags.InputAssistant 
                                                              | GUIHidingFlags.HideNodeInChildrenTreeIfVariableHidden))
                return false;

            string              qualifikation = parentItem.QualifiedName + @"." + variable.OrgName;
            string              structViewName = (bStructuredView) ? variable.OrgName : qualifikation;

            VariableInputAssistantItem  item = new VariableInputAssistantItem(iapcc,
                                                        variable,
                                                        structViewName,
                                                        qualifikation,
                                                        true,
                                                        null,
                                                        this,
                                                        false);

            // Registered before it is attached to the tree. If the name already exists, the first
            // item keeps the entry and this one is still attached to its parent.
            if (!itemsToFill.ContainsKey(item.Name))
                itemsToFill.Add(item.Name, item);

            if (parentItem is SignatureInputAssistantItem)
            {
                ((SignatureInputAssistantItem) parentItem).AddItem(item);
            }
            else if (parentItem is VariableInputAssistantItem)
            {
                ((VariableInputAssistantItem) parentItem).AddItem(item);
            }
            else
            {
                System.Diagnostics.Debug.Fail(String.Empty);
            }
        
            // if variable is of structured type, walk through it's components
            // and add subitems accordingly

            IUserdefType    userDefType = variable.CompiledType as IUserdefType;

            // Members of user-defined types are added recursively. The only stop is the type's
            // signature; nothing guards against a type that contains itself.
            if (userDefType != null)
            {
                ISignature  signature = GetSignature(userDefType.SignatureId);
                IVariable[] variables = (signature != null) ? signature.All : null;

                if (variables != null)
                {
                    foreach (IVariable v in variables)
                    {
                        try
                        {
                            WalkVariable(iapcc, v, item, itemsToFill, bStructuredView);
                        }
                        catch
                        {}
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Linear search over all precompiled signatures on every call, so each structured variable
        /// costs one full scan.
        /// </summary>
        public static ISignature GetSignature(int nSignatureId)
        {
            ISignature[] sigs = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).AllPrecompiledSignatures(true, true);

            if (sigs != null)
            {
                foreach (ISignature sig in sigs)
                {
                    if (sig.Id == nSignatureId)
                        return sig;
                }
            }

            return null;
        }

        #endregion
    }
}
