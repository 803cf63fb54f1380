/*
 * Regenerates the IEC 61850 objects of the primary project's application from a CServer. It
 * resolves the application and project handle, removes the previously generated GVL, folder and
 * IEC61850Task1 to IEC61850Task4, and stops there when the server has no child nodes. Otherwise it
 * runs the base-class helpers in a fixed order on the first logical device only, writing the
 * parameter list last so it reads counters filled while the node POUs were generated.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using PELTELOR.ElreVia.IEC61850Editor.ElreVia;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
    [TypeGuid("{8AD410CB-E50D-4B43-8751-8FEEB280C24F}")]
    class CCodeGenerator : CBaseCodeGenerator
    {
        #region Constructors
        public CCodeGenerator()
        {
        }
        #endregion

        #region Public Methods
        public override void GenerateCode(CServer cServer)
        {
            // The active application is only used when no GUID was set through SetApplicationGUID.
            if (_guidAppl.Equals(Guid.Empty))
            {
                _guidAppl = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            }

            _hProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid pouIEC61850Folder = Guid.Empty;
            CObjHelper.DeleteGVL(_hProjectHandle, _guidAppl, "IEC61850_Generated_GVL");
            CObjHelper.DeleteObjectFolder(_hProjectHandle, _guidAppl, "IEC61850 Generated POUs");
            Guid pouTaskConfiguration = CObjHelper.FindTaskConfig(_hProjectHandle, _guidAppl);

            if (pouTaskConfiguration == Guid.Empty)
            {
                pouTaskConfiguration = CObjHelper.CreateTaskConfig(_hProjectHandle, _guidAppl);
            }

            CObjHelper.DeleteObjectTask(_hProjectHandle, pouTaskConfiguration, "IEC61850Task1");
            CObjHelper.DeleteObjectTask(_hProjectHandle, pouTaskConfiguration, "IEC61850Task2");
            CObjHelper.DeleteObjectTask(_hProjectHandle, pouTaskConfiguration, "IEC61850Task3");
            CObjHelper.DeleteObjectTask(_hProjectHandle, pouTaskConfiguration, "IEC61850Task4");

            // With no nodes the old generated objects are removed and nothing new is created.
            if (cServer.Nodes.Count == 0)
            {
                return;
            }

            CiecClassProperty sClientMaxProperty = cServer.lProperties.Find(((CiecClassProperty x) => x.gtyXMLSave.sName == "sMaxClients"));
            if (sClientMaxProperty != null)
            {
                // Negative values become 0, a missing property keeps the previous
                // CGlobal.gnMaxClients, and a non-numeric value throws.
                CGlobal.gnMaxClients = Math.Max(Convert.ToInt32(sClientMaxProperty.gtyValue.sValue), 0);
            }

            pouIEC61850Folder = CObjHelper.CreateFolder(_hProjectHandle, "IEC61850 Generated POUs", _guidAppl);
            // Only Nodes[0] is generated; the cast throws if it is not a ClogicalDevice.
            this.Generate_LogicalNodeFolder(pouIEC61850Folder, (ClogicalDevice)cServer.Nodes[0]);
            this.Generate_ToolFolder(pouIEC61850Folder, (ClogicalDevice)cServer.Nodes[0]);
            this.Generate_LogicalDevice(pouIEC61850Folder, (ClogicalDevice)cServer.Nodes[0]);
            this.Generate_Server(pouIEC61850Folder, (ClogicalDevice)cServer.Nodes[0]);
            this.Generate_Tasks(cServer);
            this.Generate_GVL(pouIEC61850Folder, cServer);
            this.Imports_Libs();
            this.ParameterlistChanged(cServer);
            CObjHelper.CollapseFolder(pouIEC61850Folder);
        }
        #endregion
    }
}
