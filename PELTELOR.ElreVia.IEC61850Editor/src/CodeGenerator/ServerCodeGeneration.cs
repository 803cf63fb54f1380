// Written for this build: the code generation that 170's generate command and its connector editor run (the halves
// of both that called it were not shipped): the generator the program's customization names (else the standard
// one) writes the code of the configured server into the application, then the editor's event tells other plug-ins.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorIEC61850;
using PELTELOR.ElreVia.IEC61850Editor.Customization;
using PELTELOR.ElreVia.IEC61850Editor.ElreVia;
using PELTELOR.ElreVia.IEC61850Editor.Events;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
    internal static class ServerCodeGeneration
    {
        /// <summary>The code generator (a plug-in, by its type guid) that the customization names; without one the standard generator.</summary>
        internal static CBaseCodeGenerator CreateCodeGenerator()
        {
            IIEC61850Customization customization = CustomizationHelper.GetCustomizationInstance();
            Guid generator = customization != null ? customization.CodeGenerator : CGlobal.STANDARD_CODE_GENERATOR;
            return (CBaseCodeGenerator)ComponentManager.Singleton.CreateInstance(generator);
        }

        /// <summary>
        /// Generates the code of the server at the top of the editor's tree (with the data sets, reports and GOOSE
        /// blocks the editor holds) into the I/O application of the device's controller (the active application when
        /// it has none).
        /// </summary>
        internal static void Generate(TreeView serverTree, Guid deviceGuid)
        {
            if (serverTree.Nodes.Count == 0 || !(serverTree.Nodes[0] is CServer))
                throw new InvalidOperationException("The editor holds no IEC 61850 server.");
            CBaseCodeGenerator generator = CreateCodeGenerator();
            generator.SetApplicationGUID(CObjHelper.GetIoApplicationGuid(CObjHelper.GetPLCDevice(deviceGuid)));
            generator.GenerateCode(serverTree.Nodes[0]);
            var events = ComponentManager.Singleton.GetSystemInstance<IIEC61850EventManager>() as IEC61850EventManager;
            if (events != null)
                events.RaiseFinishedCodeGeneration();
        }
    }
}
