/*
 * Builds an HTML fragment describing the device tree under a configured path and adds it to the
 * report's testee versions under a device-information title. The constructor loads the model from
 * the action and input arguments. Execute validates the model, requires a primary project,
 * resolves the device and its project-structure node, writes a header definition list, then walks
 * the node tree down to the configured depth. The walk writes opening tags first and, whenever
 * nothing under a branch passes the name filter, truncates the StringBuilder back to a saved
 * length, so empty items and lists never appear. When the model asks for alternatives, matching
 * entries from the device repository are listed under each printed device.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport
{
    internal class AddDeviceVersionInformationExecutor {
		private IExecutionContext _context;

		private AddDeviceVersionInformationModel _model;

		/// <summary>
		/// The model is only loaded here; it is validated in Execute, so a bad configuration
		/// surfaces when Execute runs, not at construction.
		/// </summary>
		internal AddDeviceVersionInformationExecutor(ITestAction action, ITestCaseInputArguments inputArgs, IExecutionContext context) {
			_context = context;
            _model = new AddDeviceVersionInformationModel();
			_model.Load(TestReportHelper.CreateDataWrapper(action), inputArgs);
        }

        internal void Execute() {
			string modelError = _model.Validate();
			if (!string.IsNullOrEmpty(modelError)) {
				throw new TestPreconditionsException(modelError);
			}

			// The primary project supplies both the project name for the header and the project
			// structure used to find the device's node.
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null) {
				throw new TestPreconditionsException(Strings.NO_PRIMARY_PROJECT_LOADED);
			}
			// Only the bare file name is shown, e.g. a project path C:\work\Line1.proj gives
			// Line1.
			string projectName = System.IO.Path.GetFileNameWithoutExtension(primaryProject.Path);

			// find device
			IDeviceObject device = Common.GetDeviceFromPath(_model.Path);
			if (device == null) {
				throw new TestActionConfigurationEntryException(string.Format(Strings.NO_DEVICE_PATH, _model.Path), "Path");
			}
			IPSNode node = APEnvironment.ObjectMgr.GetProjectStructure(primaryProject.Handle).FindNode(device.MetaObject.ObjectGuid, true);

			// One matcher is built from the model's expression and shared by the whole walk; it is
			// tested against each device node's short name.
			var matcher = Common.CreateMatcher(_model.RegEx);
			String title = Strings.VERSION_INFO_DEVICE_INFORMATION;
			string deviceFullName = APEnvironment.ObjectMgr.GetDottedFullName(node.ProjectHandle, node.ObjectGuid);
			StringBuilder messageBuilder = new StringBuilder();
			messageBuilder.AppendLine("<dl>");
				messageBuilder.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_PROJECT, projectName));
				messageBuilder.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_DEVICE, deviceFullName));
				messageBuilder.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_FILTER, _model.RegExPrettyPrinted));
			messageBuilder.AppendLine("</dl>");

			// Saving the length lets the whole tree section be dropped: if no node passes the
			// filter, the <br/> and the opening <ul> are cut off and only the header list is
			// reported.
			int jumpBack = messageBuilder.Length;
			messageBuilder.AppendLine("<br/>");
			messageBuilder.AppendLine("<ul>");
			if (PrintDeviceVersionTreeRecursively(node, _model.Depth, matcher, messageBuilder)) {
				messageBuilder.AppendLine("</ul>");
			} else {
				messageBuilder.Length = jumpBack;
			}
			_context.ReportHelper.TesteeVersions.Add(title, messageBuilder.ToString());
        }

		/// <summary>
		/// Returns true when this node's name passed the filter or any descendant was kept; on
		/// false, everything it wrote is removed, so a branch survives only if it contains a match.
		/// </summary>
		private bool PrintDeviceVersionTreeRecursively(IPSNode node, int depth, Predicate<string> matcher, StringBuilder destination) {
			int jumpBack = destination.Length;
			destination.AppendLine("<li>");
			bool bAtLeastOneChild = false;
			bool bNamePrinted = false;
			IDeviceObject deviceObj = Common.GetDevice(node.ProjectHandle, node.ObjectGuid);
			if (deviceObj != null) {
				// Only a device whose short name passes the filter counts as a hit and gets the
				// detailed block; a non-matching device still writes its name, which stays only if
				// a descendant matches.
				bNamePrinted = matcher(node.GetName(false));
				PrintDevice(node, deviceObj, bNamePrinted, destination);
				if (_model.Alternatives) {
					PrintDeviceAlternatives(node, deviceObj, destination);
				}
			} else {
				// Nodes that are not devices print just their name and never count as a hit
				// themselves, so they appear only as parents of matching devices.
				destination.AppendLine("<strong><u>" + Common.Quote(node.GetName(false)) + "</u></strong>");
			}
			// depth counts the levels still allowed: 0 prints this node alone, and each child call
			// gets depth - 1, so depth 2 reaches grandchildren.
			if (depth > 0) {
				var children = node.GetNodes();
				if (children.Length > 0) {
					int childJumpBack = destination.Length;
					destination.AppendLine("<ul>");
					foreach (var child in children) {
						bAtLeastOneChild |= PrintDeviceVersionTreeRecursively(child, depth - 1, matcher, destination);
					}
					if (bAtLeastOneChild) {
						destination.AppendLine("</ul>");
					} else {
						// No child was kept, so the opening <ul> written above is removed rather
						// than left empty.
						destination.Length = childJumpBack;
					}
				}
			}
			if (bAtLeastOneChild || bNamePrinted) {
				destination.AppendLine("</li>");
			} else {
				destination.Length = jumpBack;
			}
			return bAtLeastOneChild || bNamePrinted;
		}

		/// <summary>
		/// The header is always written; the &lt;ul&gt; is opened lazily on the first match, so a
		/// device with no alternatives gets the header with no list. The repository label is the
		/// fixed default-repository string for every entry.
		/// </summary>
		private void PrintDeviceAlternatives(IPSNode node, IDeviceObject device, StringBuilder destination) {
			var repo = APEnvironment.DeviceRepository;
			var allDevices = repo.GetAllDevices();

			destination.AppendLine("<strong>" + Strings.VERSION_INFO_DEVICE_ALTERNATIVE_HEADER + "</strong>" + "<br/>");
			var matchesId = CreateIdMatcher(device);
			bool bAtLeastOneAlternative = false;
			foreach (IDeviceDescription entry in allDevices) {
				if (matchesId(entry.DeviceIdentification)) {
					if (!bAtLeastOneAlternative) {
						destination.AppendLine("<ul>");
						bAtLeastOneAlternative = true;
					}
					destination.AppendLine("<li><dl>");
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_REPOSITORY, Strings.DEFAULT_DEVICE_REPOSITORY));
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_VENDOR, entry.DeviceInfo.Vendor));
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_NAME, entry.DeviceInfo.Name));
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_TYPE, entry.DeviceIdentification.Type));
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_ID, entry.DeviceIdentification.Id));
					if (entry.DeviceIdentification is IModuleIdentification) {
						destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_MODULEID, (entry.DeviceIdentification as IModuleIdentification).ModuleId));
					}
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_VERSION, entry.DeviceIdentification.Version));
					destination.AppendLine("</dl></li>");
				}
			}
			if (bAtLeastOneAlternative) {
				destination.AppendLine("</ul>");
			}
		}

		/// <summary>
		/// Builds the predicate once per device so the wanted type, id and module id are captured
		/// instead of re-read for every repository entry.
		/// </summary>
		private static Predicate<IDeviceIdentification> CreateIdMatcher(IDeviceObject device) {
			int wantedType = device.DeviceIdentification.Type;
			string wantedId = device.DeviceIdentification.Id;
			if (device.DeviceIdentification is IModuleIdentification) {
				String wantedModule = (device.DeviceIdentification as IModuleIdentification).ModuleId;
				// For module identifications, matching type and id is not enough: the repository
				// is queried again with the candidate identification, and it matches only if a
				// returned description has the same type, id and module id.
				return id => {
					if (id.Type == wantedType && id.Id == wantedId) {
						var alternativeRecord = APEnvironment.DeviceRepository.GetAllDevices(id);
						foreach (IDeviceDescription alternative in alternativeRecord) {
							if (alternative.DeviceIdentification.Id == wantedId && alternative.DeviceIdentification.Type == wantedType && alternative.DeviceIdentification is IModuleIdentification && (alternative.DeviceIdentification as IModuleIdentification).ModuleId == wantedModule) {
								return true;
							}
						}
					}
					return false;
				};
			}
			// Version is not compared, so every version with the same type and id is listed as an
			// alternative, including the device's own.
			return id => id.Type == wantedType && id.Id == wantedId;
        }

		/// <summary>
		/// The name is always written; the vendor, name, type, id and version rows appear only when
		/// bDetailed is set, which the walk passes as the filter result. The module id row is added
		/// only for module identifications.
		/// </summary>
		private void PrintDevice(IPSNode node, IDeviceObject device, bool bDetailed, StringBuilder destination) {
			string shortName = node.GetName(false);
			destination.AppendLine("<strong><u>" + Common.Quote(shortName) + "</u></strong>");
			if (bDetailed) {
				destination.AppendLine("<dl>");
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_VENDOR, device.DeviceInfo.Vendor));
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_NAME, device.DeviceInfo.Name));
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_TYPE, device.DeviceIdentification.Type));
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_ID, device.DeviceIdentification.Id));
					if (device.DeviceIdentification is IModuleIdentification) {
						destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_MODULEID, (device.DeviceIdentification as IModuleIdentification).ModuleId));
					}
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_VERSION, device.DeviceIdentification.Version));
				destination.AppendLine("</dl>");
			}
		}
	}
}
