/*
 * Adds a device version report to the test report's testee versions. Execute reads the device
 * path, regex filter, tree depth and alternatives flag, then requires a loaded primary project and
 * an object manager that implements IObjectManager8. It locates the device object and its
 * project-structure node and writes an HTML header list with project, device and filter.
 * PrintDeviceVersionTreeRecursively then appends a nested list of the subtree, calling PrintDevice
 * and optionally PrintDeviceAlternatives for each device node. Each level records the
 * StringBuilder length before writing and truncates back to it when nothing below matched, so only
 * branches leading to a matching device remain.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverShared.TestReport;
using PELTELOR.ElreVia.TestDriverTestreport.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverTestreport
{
	internal class TestActionAddDeviceVersionInformation : TestActionBase
	{
		public const string VERB = "AddDeviceVersionInformation";

        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions { get { return _configDescriptions; } }

		public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new ITestCaseConfiguratorPage[]
			{
                new AddDeviceVersionInformationPage(action)
			};
		}

		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			string devicepath = Helpers.Configuration.GetStringParameterValue(action, CFG_PATH, true, inputArgs);
			string regexFilter = Helpers.Configuration.GetStringParameterValue(action, CFG_REGEX, false, inputArgs);
			int treeDepth = Helpers.Configuration.GetIntParameterValue(action, CFG_DEPTH, true, false, inputArgs);
			bool showAlternatives = Helpers.Configuration.GetBoolParameterValue(action, CFG_ALTERNATIVES, inputArgs);

			IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
				throw new TestPreconditionsException(Strings.NO_PRIMARY_PROJECT_LOADED);

			IObjectManager8 objmgr = SystemInstances.ObjectMgr as IObjectManager8;
			if (objmgr == null)
				throw new TestPreconditionsException(Strings.OBJECT_MANAGER_8_NEEDED);

			// The project name is the file name of the project path without its extension, so
			// "Plant.project" becomes "Plant".
			string projectname = System.IO.Path.GetFileNameWithoutExtension(primaryProject.Path);

			// Only objects of type IDeviceObject are looked up, and a miss is reported against the
			// CFG_PATH entry so the error points at the path setting.
			IMetaObject devicemo = Helpers.Execution.GetObjectByName(primaryProject.Handle, devicepath, false, typeof(IDeviceObject));
			if (devicemo == null)
				throw new TestActionConfigurationEntryException(string.Format(Strings.NO_DEVICE_PATH, devicepath), CFG_PATH);

			var deviceobject = devicemo.Object as IDeviceObject;
			// The project-structure node is found by the device's object GUID; the tree is walked
			// from this node, not from the meta object.
			var deviceNode = objmgr.GetProjectStructure(primaryProject.Handle).FindNode(((IObject)deviceobject).MetaObject.ObjectGuid, true);
			var matcher = Helper.CreateMatcher(regexFilter);

			// version info
			var deviceInformation = Strings.VERSION_INFO_DEVICE_INFORMATION;

			var details = new StringBuilder();

			details.AppendLine(@"<dl>");
            details.AppendLine(DefinitionList(Strings.VERSION_INFO_PROJECT, projectname));
            details.AppendLine(DefinitionList(Strings.VERSION_INFO_DEVICE, objmgr.GetDottedFullName(deviceNode.ProjectHandle, deviceNode.ObjectGuid)));
            details.AppendLine(DefinitionList(Strings.VERSION_INFO_FILTER, GetRegExPrettyPrinted(regexFilter)));
			details.AppendLine(@"</dl>");

			// If no node in the tree matches, the length is reset to this point, which removes the
			// "<br/>" and opening "<ul>" and leaves only the header list.
			int prePrintLength = details.Length;
			details.AppendLine("<br/>");
			details.AppendLine("<ul>");
			if (PrintDeviceVersionTreeRecursively(deviceNode, treeDepth, matcher, details, showAlternatives))
			{
				details.AppendLine("</ul>");
			}
			else
			{
				details.Length = prePrintLength;
			}

			context.ReportHelper.TesteeVersions.Add(deviceInformation, details.ToString());
		}

		/// <summary>
		/// Returns true when this node or any descendant within depth matches the filter; otherwise
		/// the node's output is removed. Depth counts levels below the node: with depth 1 the
		/// children are visited with depth 0 and print themselves only, so grandchildren are never
		/// reached.
		/// </summary>
		private bool PrintDeviceVersionTreeRecursively(IPSNode node, int depth, Predicate<string> matcher, StringBuilder destination, bool showAlternatives)
		{
			// This length is the rollback point for everything this call appends, including its
			// children.
			int preNodeLength = destination.Length;
			destination.AppendLine("<li>");
			bool nodeMatches = false;
			bool childMatches = false;

			// Only nodes whose object is an IDeviceObject can set nodeMatches; other nodes are
			// kept only as parents of matching descendants.
			var referredDevice = SystemInstances.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid).Object as IDeviceObject;
			if (referredDevice != null)
			{
				// show details only if regex matches
				nodeMatches = matcher(node.GetName(false));
				// The device name is always written, and its details only when it matches. A
				// non-matching device therefore appears as a bare name when it lies on the path to
				// a matching descendant.
				PrintDevice(node, referredDevice, nodeMatches, destination);
				// Alternatives are written even for non-matching devices; they are dropped with
				// the rest of the node if nothing below matches.
				if(showAlternatives)
				{
					PrintDeviceAlternatives(node, referredDevice, destination);
				}
			}
			else
			{
				// Non-device nodes get only their quoted name, in bold and underlined.
				destination.AppendLine("<strong><u>" + Quote(node.GetName(false)) + "</u></strong>");
			}

			if (depth > 0)
			{
				var children = node.GetNodes();
				if (children.Length > 0)
				{
					int preChildLength = destination.Length;
					destination.AppendLine("<ul>");
					foreach (var child in children)
					{
						// The right-hand call always runs, so every child is visited and prints or
						// rolls itself back, even after an earlier child matched.
						childMatches |= PrintDeviceVersionTreeRecursively(child, depth - 1, matcher, destination, showAlternatives);
					}
					if (childMatches)
					{
						destination.AppendLine("</ul>");
					}
					else
					{
						// Every child has already rolled itself back, so this removes the leftover
						// "<ul>" and leaves no empty list.
						destination.Length = preChildLength;
					}
				}
			}

			if (nodeMatches || childMatches)
			{
				destination.AppendLine("</li>");
			}
			else
			{
				destination.Length = preNodeLength;
			}

			return nodeMatches || childMatches;
		}

		/// <summary>
		/// Scans every device description in every repository source and lists those that the
		/// matcher from CreateIdMatcher accepts for this device. The header is always written, and
		/// the list is opened only on the first hit, so no empty "&lt;ul&gt;" is produced.
		/// </summary>
		private void PrintDeviceAlternatives(IPSNode node, IDeviceObject device, StringBuilder destination)
		{
			destination.AppendLine(@"<strong>" + Strings.VERSION_INFO_DEVICE_ALTERNATIVE_HEADER + @"</strong><br/>");

			var equalDeviceMatcher = CreateIdMatcher(device);
			var sources = DeviceRepository.Sources;
			bool listOpen = false;

			foreach (IRepositorySource src in sources)
			{
				var devices = DeviceRepository.GetAllDevices(src);
				foreach (IDeviceDescription dd in devices)
				{
					if (equalDeviceMatcher(dd.DeviceIdentification))
					{
						if (!listOpen)
						{
							destination.AppendLine(@"<ul>");
							listOpen = true;
						}
						destination.AppendLine(@"<li><dl>");
						destination.AppendLine(DefinitionList(Strings.VERSION_INFO_REPOSITORY, src.RepositoryName));
						destination.AppendLine(DefinitionList(Strings.VERSION_INFO_VENDOR, dd.DeviceInfo.Vendor));
						destination.AppendLine(DefinitionList(Strings.VERSION_INFO_NAME, dd.DeviceInfo.Name));
						destination.AppendLine(DefinitionList(Strings.VERSION_INFO_TYPE, dd.DeviceIdentification.Type));
						destination.AppendLine(DefinitionList(Strings.VERSION_INFO_ID, dd.DeviceIdentification.Id));
						// The module ID row is added only when the identification implements
						// IModuleIdentification.
						if (dd.DeviceIdentification is IModuleIdentification)
						{
							destination.AppendLine(DefinitionList(Strings.VERSION_INFO_MODULEID, (dd.DeviceIdentification as IModuleIdentification).ModuleId));
						}
						destination.AppendLine(DefinitionList(Strings.VERSION_INFO_VERSION, dd.DeviceIdentification.Version));
						destination.AppendLine(@"</dl></li>");
					}
				}
			}
			if (listOpen)
			{
				destination.AppendLine(@"</ul>");
			}
		}

		/// <summary>
		/// Writes the quoted node name in bold and underlined. When bDetailed is set, it follows
		/// the name with a definition list of vendor, name, type, ID, the module ID if present, and
		/// version.
		/// </summary>
		private void PrintDevice(IPSNode node, IDeviceObject device, bool bDetailed, StringBuilder destination)
		{
			var deviceName = node.GetName(false);

			destination.AppendLine("<strong><u>" + Quote(deviceName) + "</u></strong>");
			if(bDetailed)
			{
				destination.AppendLine("<dl>");
				destination.AppendLine(DefinitionList(Strings.VERSION_INFO_VENDOR, device.DeviceInfo.Vendor));
				destination.AppendLine(DefinitionList(Strings.VERSION_INFO_NAME, device.DeviceInfo.Name));
				destination.AppendLine(DefinitionList(Strings.VERSION_INFO_TYPE, device.DeviceIdentification.Type));
				destination.AppendLine(DefinitionList(Strings.VERSION_INFO_ID, device.DeviceIdentification.Id));
				if (device.DeviceIdentification is IModuleIdentification)
				{
					destination.AppendLine(DefinitionList(Strings.VERSION_INFO_MODULEID, (device.DeviceIdentification as IModuleIdentification).ModuleId));
				}
				destination.AppendLine(DefinitionList(Strings.VERSION_INFO_VERSION, device.DeviceIdentification.Version));
				destination.AppendLine("</dl>");
			}
		}

		/// <summary>
		/// Lists the four configuration entries that Execute reads, in the same order that
		/// ValidateConfiguration checks them.
		/// </summary>
		private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
		{
			Factories.ConfigEntry.CreateDescription(CFG_PATH, Strings.Description_CFG_PATH),
			Factories.ConfigEntry.CreateDescription(CFG_REGEX, Strings.Description_CFG_REGEX),
			Factories.ConfigEntry.CreateDescription(CFG_DEPTH, Strings.Description_CFG_DEPTH),
			Factories.ConfigEntry.CreateDescription(CFG_ALTERNATIVES, Strings.Description_CFG_ALTERNATIVES)
		};

        /// <summary>
        /// Runs each check independently, so all invalid entries are reported together. The
        /// required and optional flags match the ones Execute uses when reading the values.
        /// </summary>
        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            var validationHelper = Helpers.Configuration as ITestConfigurationHelper2;

            var messageList = new List<IMessage>();

            IConfigurationMessage configMsg;
            if (!validationHelper.ValidateStringParameterValue(action, CFG_PATH, true, out configMsg))
                messageList.Add(configMsg);

            if (!validationHelper.ValidateStringParameterValue(action, CFG_REGEX, false, out configMsg))
                messageList.Add(configMsg);

            if (!validationHelper.ValidateIntParameterValue(action, CFG_DEPTH, true, false, out configMsg))
                messageList.Add(configMsg);

            if (!validationHelper.ValidateBoolParameterValue(action, CFG_ALTERNATIVES, out configMsg))
                messageList.Add(configMsg);

            return messageList;
        }

    }
}
