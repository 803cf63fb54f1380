using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis.Tests
{
    /// <summary>The stand-in host with a primary project that a test fills with devices, declarations, visualizations and a diagnosis instance.</summary>
    internal sealed class Host : IDisposable
    {
        internal const string DIAG_LIBRARY = @"library-management\placeholder-libraries\CAA Device Diagnosis";
        internal const string DDI_INTERFACE = "VAR_IN_OUT\n\tddi : AC_DD.DeviceDiagnosisInfo;\nEND_VAR\n";

        static Host()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        public Host()
        {
            Project = SystemInstances.Engine.Projects.CreateProject("003test_" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
        }

        public int Project { get; }

        public IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        public void Dispose()
        {
            SystemInstances.Engine.Projects.GetProjectByHandle(Project)?.Close();
        }

        public Guid Add(Guid parent, IObject obj, string stName)
        {
            return ObjectMgr.AddObject(Project, parent, Guid.NewGuid(), obj, stName, -1);
        }

        public T Get<T>(Guid guid) where T : class
        {
            return ObjectMgr.GetObjectToRead(Project, guid).Object as T;
        }

        /// <summary>The children of the object; of the project's root when Guid.Empty.</summary>
        public IEnumerable<Guid> ChildGuids(Guid parent)
        {
            return parent == Guid.Empty
                ? ObjectMgr.GetAllObjects(Project).Where(g => ObjectMgr.GetMetaObjectStub(Project, g).ParentObjectGuid == Guid.Empty)
                : ObjectMgr.GetMetaObjectStub(Project, parent).SubObjectGuids;
        }

        /// <summary>The child of the object with that name (ignoring case); Guid.Empty when none.</summary>
        public Guid Child(Guid parent, string stName)
        {
            return ChildGuids(parent).FirstOrDefault(g => string.Equals(ObjectMgr.GetMetaObjectStub(Project, g).Name, stName, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerable<T> Children<T>(Guid parent) where T : class
        {
            return ChildGuids(parent).Select(g => Get<T>(g)).Where(o => o != null);
        }

        /// <summary>
        /// A device of the device object plug-in (028) whose driver names the function block that diagnoses it: by the
        /// instance variable (the device's name) and, when given, the block's name (else the block is the variable's type).
        /// </summary>
        public Guid Device(Guid parent, string stName, string stFbNameDiag, bool bEnableDiagnosis = true)
        {
            var device = new PELTELOR.ElreVia.DeviceObject.DeviceObject(new Identification { Type = 4096, Id = "DEV_" + stName, Version = "1.0.0.0" });
            var driver = (IDriverInfo8)device.DriverInfo;
            driver.EnableDiagnosis = bEnableDiagnosis;
            driver.RequiredLibs.Add(new RequiredLib(new FbInstance("IoDrv" + stName, stFbNameDiag, stName)));
            return Add(parent, device, stName);
        }

        /// <summary>The device's target settings name the placeholder library of the device diagnosis.</summary>
        public void DiagnosisLibrary(Guid device)
        {
            var targetSettings = (TargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager>();
            targetSettings.GetOrAddTargetSettings(Get<IDeviceObject5>(device).DeviceIdentificationNoSimulation).SetValue(DIAG_LIBRARY, "CAA Device Diagnosis");
        }

        /// <summary>The PLC logic under the device and an application in it.</summary>
        public Guid Application(Guid plc, string stName = "App")
        {
            Guid logic = Add(plc, new PELTELOR.ElreVia.StandIn.PlcLogicObject(), "Plc Logic");
            return Add(logic, new PELTELOR.ElreVia.StandIn.ApplicationObject(), stName);
        }

        /// <summary>A POU (function block, interface) of the declaration.</summary>
        public Guid Pou(Guid parent, string stDeclaration)
        {
            var pou = new PELTELOR.ElreVia.StandIn.POUObject();
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            string stName = stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1];
            return Add(parent, pou, stName);
        }

        /// <summary>A global variable list of the declaration.</summary>
        public Guid GlobalVariables(Guid parent, string stName, string stDeclaration)
        {
            var gvl = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.GVLObject.IGVLObject>(new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}"));
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)gvl.Interface).TextDocument.Text = stDeclaration;
            return Add(parent, gvl, stName);
        }

        public Guid Module(string stDeclaration)
        {
            var module = new ModuleDeclObject { DeclarationText = stDeclaration };
            string stName = stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1];
            return Add(Guid.Empty, module, stName);
        }

        /// <summary>A toplevel instance of the module that generates into the application.</summary>
        public Guid Toplevel(string stName, string stModule, Guid app)
        {
            return Add(Guid.Empty, new ModuleInstanceObject { ModulePath = stModule, Application = app }, stName);
        }

        /// <summary>A visualization of the size with its interface and elements (by name).</summary>
        public Guid Visualization(string stName, string stInterface, int nWidth, int nHeight, params string[] elements)
        {
            var visu = new Visualization { InterfaceDeclaration = stInterface, Width = nWidth, Height = nHeight };
            int nId = 1;
            foreach (string stElement in elements)
            {
                var elem = new PELTELOR.ElreVia.VisualElem.GenericVisualElem("Rectangle", null) { InstanceName = stElement, Id = nId++ };
                elem.SetRect(0, 0, 10, 10);
                visu.Elements.Add(elem);
            }
            return Add(Guid.Empty, visu, stName);
        }

        /// <summary>
        /// A controller PLC with a coupler (a bus), a module under it and an I/O module under that; the first three diagnosed
        /// by function blocks of the project that implement the interfaces IDevice and IBus (the instances in
        /// IoConfig_Globals of the application), the I/O module by none;
        /// the templates of the diagnosis visualization; the module DeviceDiagnosis and its instance DDG1 in the application.
        /// </summary>
        public Guid DiagnosedPlc(out Guid app)
        {
            Guid plc = Device(Guid.Empty, "PLC", "DiagPlc");
            DiagnosisLibrary(plc);
            app = Application(plc);
            Guid coupler = Device(plc, "Coupler", "DiagBus");
            Guid module1 = Device(coupler, "Module1", null);
            Device(module1, "IoModule", null);

            Pou(Guid.Empty, "INTERFACE IDevice\n");
            Pou(Guid.Empty, "INTERFACE IBus\n");
            Pou(Guid.Empty, "FUNCTION_BLOCK DiagPlc IMPLEMENTS IDevice\n");
            Pou(Guid.Empty, "FUNCTION_BLOCK DiagBus IMPLEMENTS IBus\n");
            Pou(Guid.Empty, "FUNCTION_BLOCK DiagModule IMPLEMENTS IDevice\n");
            Pou(Guid.Empty, "FUNCTION_BLOCK DeviceDiagnosisFB\nVAR_INPUT\n\tpDDIs : POINTER TO AC_DD.DeviceDiagnosisInfo;\n\tuiNumDDIs : UINT;\nEND_VAR\n");
            GlobalVariables(app, "IoConfig_Globals", "VAR_GLOBAL\n\tPLC : DiagPlc;\n\tCoupler : DiagBus;\n\tModule1 : DiagModule;\nEND_VAR\n");

            Visualization("DDGVisuTemp", "", 800, 600, "DDG_Background", "DDG_Line");
            Visualization("PLCTemp", DDI_INTERFACE, 100, 200);
            Visualization("BusTemp", DDI_INTERFACE, 80, 120);
            Visualization("StackTemp", DDI_INTERFACE, 80, 120);
            Visualization("ParentDevTemp", DDI_INTERFACE, 60, 120);
            Visualization("ChildDevTemp", DDI_INTERFACE, 40, 120);
            Visualization("DetailsTemp", DDI_INTERFACE, 20, 20);

            Module("MODULE DeviceDiagnosis IMPLEMENTED_BY DeviceDiagnosisFB\nSEC std.Toplevel\nEND_SEC\n");
            Toplevel("DDG1", "DeviceDiagnosis", app);
            return plc;
        }

        /// <summary>A generation run over the project (the generator's default settings unless set).</summary>
        public GenerationRun Run()
        {
            return new GenerationRun(Project);
        }

        public static string[] Errors(GenerationRun run)
        {
            return run.Logger.Messages.Where(m => m.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Error).Select(m => m.Text).ToArray();
        }
    }

    class Identification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }
    }

    /// <summary>A library that the driver of a device needs (as its device description names it).</summary>
    class RequiredLib : IRequiredLib
    {
        public RequiredLib(params IFbInstance[] instances)
        {
            FbInstances = new FbInstanceList(instances);
        }

        public string LibName => "IoDrvLibrary";
        public string Vendor => "Company";
        public string Version => "1.0.0.0";
        public IFbInstanceList FbInstances { get; }
    }

    class FbInstanceList : IFbInstanceList
    {
        readonly IFbInstance[] _instances;

        public FbInstanceList(IFbInstance[] instances)
        {
            _instances = instances;
        }

        public int Count => _instances.Length;
        public IFbInstance this[int nIndex] => _instances[nIndex];
        public IEnumerator GetEnumerator() => _instances.GetEnumerator();
    }

    class FbInstance : IFbInstance3
    {
        public FbInstance(string stFbName, string stFbNameDiag, string stVariable)
        {
            FbName = stFbName;
            FbNameDiag = stFbNameDiag;
            Instance = new FbInstanceVariable { Variable = stVariable };
        }

        public string FbName { get; }
        public string FbNameDiag { get; }
        public IFbInstanceVariable Instance { get; }
        public IList CyclicCalls { get; } = new ArrayList();
    }

    class FbInstanceVariable : IFbInstanceVariable
    {
        public string Variable { get; set; }
    }
}
