/*
 * Regenerates the IEC 61850 server code in the active application of the primary project.
 * GenerateCode first removes previously generated output and the four IEC61850 tasks, then stops
 * if the server has no nodes. Otherwise it creates a folder holding one POU per logical node, a
 * logical-device POU and a server program, followed by the task, the GVL and the library imports.
 * The project handle and application GUID are stored in fields that the Generate_ helpers read, so
 * GenerateCode must set them before calling any of those helpers.
 */
namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
    using System;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
    using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
    using PELTELOR.ElreVia.IEC61850Editor.ElreVia;

    /// <summary>   A CCustomer code generator. </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{3B3A54BC-322C-4700-BB0B-19862C411C89}")]
    class CCustomerCodeGenerator : CBaseCodeGenerator
    {
        /// <summary>	Generate code. </summary>
        ///
        /// <param name="cServer">	The server. </param>
        public override void GenerateCode(CServer cServer)
        {
            int hProjectHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid guidAppl;

            guidAppl = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            this._guidAppl = guidAppl;
            this._hProjectHandle = hProjectHandle;

            Guid guidOutputFolder = Guid.Empty;

            // Delete old things
            CObjHelper.DeleteGVL(hProjectHandle, guidAppl, "IEC61850_Generated_GVL");            
            CObjHelper.DeleteObjectFolder(hProjectHandle, guidAppl, "IEC61850 Generated POUs");

            // Tasks can only be deleted from a task configuration, so one is created when the
            // application has none.
            Guid _guidTaskConfig = CObjHelper.FindTaskConfig(hProjectHandle, guidAppl);
            if (_guidTaskConfig == Guid.Empty)
                _guidTaskConfig = CObjHelper.CreateTaskConfig(hProjectHandle, guidAppl);
           
            CObjHelper.DeleteObjectTask(hProjectHandle, _guidTaskConfig, "IEC61850Task1");
            CObjHelper.DeleteObjectTask(hProjectHandle, _guidTaskConfig, "IEC61850Task2");
            CObjHelper.DeleteObjectTask(hProjectHandle, _guidTaskConfig, "IEC61850Task3");
            CObjHelper.DeleteObjectTask(hProjectHandle, _guidTaskConfig, "IEC61850Task4");



            // Cleanup runs before this check, so a server with no nodes leaves the application
            // with no generated output at all.
            if (cServer.Nodes.Count == 0)
                return;

            // Set global max clients value
            CiecClassProperty p = cServer.lProperties.Find(x => x.gtyXMLSave.sName == "sMaxClients");

            if (p != null)
            {
                // Negative values are clamped to zero: "-3" gives 0 and "8" gives 8.
                CGlobal.gnMaxClients = Math.Max(Convert.ToInt32(p.gtyValue.sValue), 0);
            }

            guidOutputFolder = CObjHelper.CreateFolder(hProjectHandle, "IEC61850 Generated POUs", guidAppl);

            // Only the first node is used, and it is treated as the logical device by all three
            // generators.
            Generate_LogicalNodeFolder(guidOutputFolder, (ClogicalDevice)cServer.Nodes[0]);
            Generate_LogicalDevice(guidOutputFolder, (ClogicalDevice)cServer.Nodes[0]);
            Generate_Server(guidOutputFolder, (ClogicalDevice)cServer.Nodes[0]);

            Generate_Tasks(cServer);
            Generate_GVL(guidOutputFolder, cServer);
            Imports_Libs();
            CObjHelper.CollapseFolder(guidOutputFolder);
        }

        /// <summary>	Generates a logical node folder. </summary>
        /// 
        /// <param name="guidParent">	 	Unique identifier of the parent. </param>
        /// <param name="cDevice">		 	The device. </param>
        protected void Generate_LogicalNodeFolder(
            Guid guidParent,
            ClogicalDevice cDevice)
        {
            CCodeGenerator_LNode generator;
            
            // Logical-node POUs go in a "Logical Nodes" subfolder, each named "IEC61850_" plus the
            // node's text; for example, "XCBR1" gives "IEC61850_XCBR1".
            Guid guidOutputFolder = CObjHelper.CreateFolder(_hProjectHandle, "Logical Nodes", guidParent);

            generator = new CCodeGenerator_LNode();
            foreach (ClogicalNode clnode in cDevice.Nodes)
            {
                CObjHelper.CreatePOU(
                    _hProjectHandle, 
                    _guidAppl, 
                    guidOutputFolder, 
                    "IEC61850_" + clnode.Text, 
                    generator.Create_Declaration(clnode), 
                    generator.Create_NodePRG(clnode, true));
            }

			CObjHelper.CollapseFolder(guidOutputFolder);
        }

        /// <summary>	Generates a logical device. </summary>
        /// 
        /// <param name="guidParent">	 	Unique identifier of the parent. </param>
        /// <param name="cDevice">		 	The device. </param>
        protected void Generate_LogicalDevice(Guid guidParent, ClogicalDevice cDevice)
        {
            string pouDeclaration = "";
            string pouImplementation = "";

            CCodeGenerator_LDevice generatorPRG = new CCodeGenerator_LDevice(cDevice);
            pouDeclaration = generatorPRG.Create_Declaration(cDevice);
            pouImplementation = generatorPRG.Create_MainPRG(cDevice);

            // Unlike the node POUs, this POU is placed directly in the parent folder.
            CObjHelper.CreatePOU(_hProjectHandle, _guidAppl, guidParent, "IEC61850_LogicalDeviceFB", pouDeclaration, pouImplementation);

        }

        /// <summary>	Generates a server. </summary>
        /// 
        /// <param name="guidParent">		Unique identifier of the parent. </param>
        /// <param name="cDevice">			The device. </param>
        protected void Generate_Server(Guid guidParent, ClogicalDevice cDevice)
        {
            CCodeGenerator_Server generator = new CCodeGenerator_Server();
            string pouName = "IEC61850_ServerPRG";

            // This POU name must match the program that the task created in Generate_Tasks calls.
            CObjHelper.CreatePOU(_hProjectHandle, _guidAppl, guidParent, pouName, generator.Create_Declaration(), generator.Create_MainPRG(cDevice, false, true, true, false));
        }

        /// <summary>	Generates the tasks. </summary>
        ///
        /// <param name="cServer">	The server. </param>
        protected void Generate_Tasks(CServer cServer)
        {
            Guid guidTaskConfig;
            guidTaskConfig = CObjHelper.FindTaskConfig(_hProjectHandle, _guidAppl);
            if (guidTaskConfig == Guid.Empty)
                guidTaskConfig = CObjHelper.CreateTaskConfig(_hProjectHandle, _guidAppl);

            List<CiecClassProperty> lProperties = new List<CiecClassProperty>();
            foreach (CiecClassProperty item in cServer.lProperties)
            {
                lProperties.Add(item);
            }

            CiecClassProperty p = lProperties.Find(x => x.gtyXMLSave.sName == "sTask1_Prio");
            CiecClassProperty pInterval = lProperties.Find(x => x.gtyXMLSave.sName == "sTask1_Interval");
            CObjHelper.DeleteObjectTask(_hProjectHandle, guidTaskConfig, "IEC61850Task1");
            // The task is deleted again right before creation, so it is not duplicated. The
            // priority is parsed as a byte, and values outside 0 to 255 make Convert.ToByte throw.
            // The interval is taken as milliseconds, so "20" gives a 20 ms cycle.
            CObjHelper.CreateTask(_hProjectHandle, _guidAppl, "IEC61850Task1", Convert.ToByte(p.gtyValue.sValue), new TimeSpan(0, 0, 0, 0, Convert.ToInt32(pInterval.gtyValue.sValue)), "IEC61850_ServerPRG", "", "");
        }
    }
}
