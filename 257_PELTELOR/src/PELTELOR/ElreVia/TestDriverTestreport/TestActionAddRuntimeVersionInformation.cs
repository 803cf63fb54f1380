/*
 * Connects to the online device behind a configured device object in the primary project, reads
 * the runtime's logger entries and writes an HTML section to the test report listing the modules
 * and versions logged by the component named "CM". Execute holds a shared connection for the whole
 * run and releases it in a finally block. PrintDeviceHeader writes the identification data, and
 * PrintModuleVersions issues two asynchronous logger-service requests. Each request is awaited on
 * the calling thread by pumping Windows messages in WaitForAsyncResult, while the completion
 * callback queues an empty call on the primary thread so the waiting loop receives a message. The
 * print helpers read _devicePath and _regEx, which Execute sets first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;

using PELTELOR.ElreVia.TestDriverShared.TestReport;

using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

using PELTELOR.ElreVia.TestDriverTestreport.ConfigPages;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDriverTestreport
{
	class TestActionAddRuntimeVersionInformation : TestActionBase
	{
		public const string VERB = "AddRuntimeVersionInformation";

		private ITestConfigurationEntryDescription[] _configDescriptions = new[]
		{
			Factories.ConfigEntry.CreateDescription(CFG_PATH , Strings.Description_CFG_PATH),
			Factories.ConfigEntry.CreateDescription(CFG_REGEX, Strings.Description_CFG_REGEX),
		};

		#region - Execution -

		/// <summary>
		/// WaitMessage blocks until a new message arrives in the calling thread's queue.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		static extern bool WaitMessage();

		/// <summary>
		/// These are set on every Execute and read by PrintDeviceHeader, so that method relies on
		/// Execute having run first.
		/// </summary>
		private string _devicePath;
		private string _regEx;

		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			#region Parameters

			_devicePath = Helpers.Configuration.GetStringParameterValue(action, CFG_PATH , true , inputArgs);
			_regEx      = Helpers.Configuration.GetStringParameterValue(action, CFG_REGEX, false, inputArgs);

			#endregion

			IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
			{
				throw new TestPreconditionsException(Strings.NO_PRIMARY_PROJECT_LOADED);
			}

			IMetaObject deviceMetaObject = Helpers.Execution.GetObjectByName(primaryProject.Handle, _devicePath, false, typeof (IDeviceObject));
			if (deviceMetaObject == null)
			{
				throw new TestActionConfigurationEntryException(string.Format(Strings.NO_DEVICE_PATH, _devicePath), CFG_PATH);
			}
			
			IDeviceObject deviceObject= deviceMetaObject.Object as IDeviceObject;
			// Only the IOnlineDevice11 interface is accepted. Any other online device, or none,
			// aborts as a precondition failure before connecting.
			var onlineDevice = SystemInstances.OnlineMgr.GetOnlineDevice(deviceMetaObject.ObjectGuid) as IOnlineDevice11;
			if(onlineDevice == null)
			{
				throw new TestPreconditionsException(Strings.DEVICE_IS_NOT_ONLINEDEVICE11);
			}

			Predicate<string> matcher = PELTELOR.ElreVia.TestDriverShared.TestReport.Helper.CreateMatcher(_regEx);

			try
			{
				// The same instance is passed to SharedDisconnect in the finally block, so the
				// connection is released even when reading or parsing throws.
				onlineDevice.SharedConnect(this);

				string stVersionInfoCategory = Strings.RUNTIME_MODULES_HEADER;
				StringBuilder sbData = new StringBuilder();

				// The report entry is added only after both the header and the module list were
				// written without an exception.
				PrintDeviceHeader(onlineDevice, deviceObject, sbData);

				// print information about plc modules
				sbData.AppendLine("<br/>");
				sbData.AppendLine("<strong>" + Strings.RUNTIME_MODULES_MODULES + "</strong><br/>");
				PrintModuleVersions(matcher, onlineDevice, sbData);

				context.ReportHelper.TesteeVersions.Add(stVersionInfoCategory, sbData.ToString());
			}
			finally
			{
				onlineDevice.SharedDisconnect(this);
			}
		}

		private void PrintDeviceHeader(IOnlineDevice11 onlineDevice, IDeviceObject deviceObject, StringBuilder destination)
		{
			IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
			{
				throw new TestPreconditionsException(Strings.NO_PRIMARY_PROJECT_LOADED);
			}
			String stProjectName = System.IO.Path.GetFileNameWithoutExtension(primaryProject.Path);

			string stTargetName, stVendorName;
			string id;
			// Target name, vendor and id come back through out parameters, and the returned
			// identification supplies the type, id and version rows.
			IDeviceIdentification sysInfo = onlineDevice.GetTargetIdent(out stTargetName, out stVendorName, out id);

			string address = deviceObject.CommunicationSettings.Address.ToString();

			destination.AppendLine("<dl>");
			destination.AppendLine(DefinitionList(Strings.VERSION_INFO_PROJECT        , stProjectName                      ));
			destination.AppendLine(DefinitionList(Strings.RUNTIME_MODULES_DEVICE      , _devicePath                        ));
			// Combines the target id and the device's communication address into a single "id
			// [address]" value.
			destination.AppendLine(DefinitionList(Strings.RUNTIME_MODULES_NODE        , "{0} [{1}]", id                , address));
			destination.AppendLine(DefinitionList(Strings.RUNTIME_MODULES_VENDOR      , stVendorName                      ));
			destination.AppendLine(DefinitionList(Strings.RUNTIME_MODULES_TARGETNAME  , stTargetName                      ));
			destination.AppendLine(DefinitionList(Strings.RUNTIME_MODULES_TARGETTYPE  , sysInfo.Type       .ToString()    ));
			destination.AppendLine(DefinitionList(Strings.RUNTIME_MODULES_TARGETID    , sysInfo.Id                         ));
			destination.AppendLine(DefinitionList(Strings.RUNTIME_MODULES_TARGETVERSION, sysInfo.Version                    ));
			destination.AppendLine(DefinitionList(Strings.VERSION_INFO_FILTER         , GetRegExPrettyPrinted(_regEx)      ));
			destination.AppendLine("</dl>");
		}

		/// <summary>
		/// Finds the id of the component named "CM" by collecting the component ids of all logger
		/// entries and asking the device for their names. It then parses only that component's
		/// entries into name and version rows.
		/// </summary>
		private void PrintModuleVersions(Predicate<string> matcher, IOnlineDevice3 onlineDevice, StringBuilder destination)
		{
			var loggerHandler = onlineDevice.CreateLoggerServiceHandler();

			// first, we need to determine which of the components is the component manager
			// so we search for all modules listed on the target (so all components)
			IAsyncResult asyncResult;

			if (loggerHandler is ILoggerServiceHandler2)
			{
				// The ILoggerServiceHandler2 overload is used when available. Otherwise the base
				// overload is called, with DateTime.MinValue in the same argument position.
				asyncResult = (loggerHandler as ILoggerServiceHandler2).BeginGetLoggerEntries(delegate(IAsyncResult ar) { WakeUpMainEventQueue(ar); }, null, 0, 0, "");
			}
			else
			{
				asyncResult = loggerHandler.BeginGetLoggerEntries(delegate(IAsyncResult ar) { WakeUpMainEventQueue(ar); }, null, 0, DateTime.MinValue, "");
			}
			WaitForAsyncResult(asyncResult);

			var allLoggerEntries = loggerHandler.EndGetLoggerEntries(asyncResult);

			if (allLoggerEntries == null)
			{
				throw new TestExecutionInternalException(Strings.NoLoggerEntriesReceived);
			}

			// define a list of the cmp-ids that we found in the logger entries and retrieve the actual names for each id.
			// the id with the name "CM" is the one we are looking for.
			Set<uint> componentIds = new Set<uint>();
			foreach (ILoggerEntries entry in allLoggerEntries)
			{
				componentIds.Add(entry.CmpID);
			}

			// The names are requested for exactly the ids seen in the logger entries.
			asyncResult = loggerHandler.BeginGetComponentName(delegate(IAsyncResult ar) { WakeUpMainEventQueue(ar); }, null, componentIds.ToArray());

			WaitForAsyncResult(asyncResult);

			Hashtable idToName = loggerHandler.EndGetComponentName(asyncResult);

			uint? cmpId = null;
			// Hashtable order is unspecified, so if several ids map to "CM", any one of them may
			// be chosen. Non-string values never equal "CM".
			foreach(DictionaryEntry entry in idToName)
			{
				if ("CM".Equals(entry.Value))
				{
					cmpId = (uint)entry.Key;
					break;
				}
			}

			if (cmpId == null)
			{
				throw new TestExecutionInternalException(Strings.ComponentManagerNotFoundOnTargetDevice);
			}


			// now extract the names and versions for each module
			destination.AppendLine("<ul>");

			if (allLoggerEntries != null)
			{
				bool bFound = false;
				foreach (ILoggerEntries entry in allLoggerEntries)
				{
					// Lines from other components are skipped.
					if (entry.CmpID != cmpId.Value)
					{
						continue;
					}

					// take lines of the form "<name><cmp>CmpElrevia</cmp></name> [0][0], <version>3.5.6.10-1534</version> [2014.02.26-09:50], <id>CmpElrevia</id> [1:1:0000:0000]"
					string stInfo = entry.Info.Trim();

					// ignore stuff like "Call Libmain..."
					if (stInfo.StartsWith("Call ") && stInfo.EndsWith("..."))
					{
						continue;
					}

					// ignore stuff like "... done" and "... ready"
					if (stInfo.EndsWith(" done") || stInfo.EndsWith(" ready"))
					{
						continue;
					}

					// parse useful output
					string[] pieces = stInfo.Split(new[] { ',' }, 2, StringSplitOptions.RemoveEmptyEntries);
					if (pieces.Length == 0)
					{
						continue;
					}

					// Any parsable line counts as found, even if the filter later rejects it, so
					// the exception below means that CM logged no usable lines, not that the
					// filter matched nothing.
					bFound = true;

					string stName = pieces[0] ?? "";
					string stVersion     = (pieces.Length == 1) ? "" : (pieces[1] ?? "");

					// Only the tags are stripped, so bracketed suffixes remain. In the sample
					// above, the name part becomes "CmpElrevia [0][0]".
					stName = stName.Replace("<name>", "").Replace("</name>", "").Replace("<cmp>", "").Replace("</cmp>", "").Trim();
					stVersion = stVersion.Replace("<version>", "").Replace("</version>", "").Replace("<id>", "").Replace("</id>", "").Trim();

					if(string.IsNullOrEmpty(stName))
					{
						stName = "???";
					}
					if(string.IsNullOrEmpty(stVersion))
					{
						// An empty version becomes two non-breaking space entities, which keeps
						// the definition cell from being empty.
						stVersion = "&#x00A0;&#x00A0;";
					}
					else
					{
						stVersion = Quote(stVersion);
					}

					// The filter is applied to the stripped name before quoting.
					if(matcher(stName))
					{
						destination.AppendLine(string.Format("<li><dl><dt>{0}</dt><dd>{1}</dd></dl></li>", Quote(stName), stVersion));
					}
				}

				if(!bFound)
				{
					throw new TestExecutionInternalException(Strings.NoLoggerEntriesFromComponentManagerFound);
				}
			}

			destination.AppendLine("</ul>");
		}

		/// <summary>
		/// There is no timeout: the loop returns only once IsCompleted is true, and it keeps
		/// dispatching messages meanwhile so that work marshalled to this thread can still run.
		/// </summary>
		private static void WaitForAsyncResult(IAsyncResult asyncResult)
		{
			// this is quite ugly, but i didnt find any other better alternative :(

			// first we have to wake up the UI thread if the command is running in the background
			Application.DoEvents();

			while (!asyncResult.IsCompleted)
			{
				// if the command has not yet completed we wait until the queue is re-filled with messages
				WaitMessage();
				// and once the queue has messages we process them
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Runs as the completion callback. The empty action queued on the primary thread gives
		/// that thread a message, so WaitMessage returns and IsCompleted is checked again.
		/// </summary>
		private void WakeUpMainEventQueue(IAsyncResult asyncResult)
		{
			SystemInstances.Engine.InvokeInPrimaryThread(new Action(delegate { }), new object[0], true);
		}

		#endregion

		#region > Configuration storage <

		public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
		{
			get { return _configDescriptions; }
		}

		public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new ITestCaseConfiguratorPage[] { new AddRuntimeVersionInformationPage(action) };
		}

		/// <summary>
		/// Both entries are checked independently and every failure message is returned. An empty
		/// list means the configuration is accepted.
		/// </summary>
		public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			ITestConfigurationHelper2 cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
			List<IMessage> messages = new List<IMessage>();
			IConfigurationMessage cfgMessage;

			if (!cfgHelper.ValidateStringParameterValue(action, CFG_PATH, true, out cfgMessage))
			{
				messages.Add(cfgMessage);
			}
			if (!cfgHelper.ValidateStringParameterValue(action, CFG_REGEX, false, out cfgMessage))
			{
				messages.Add(cfgMessage);
			}

			return messages;
		}

		#endregion
	}
}
