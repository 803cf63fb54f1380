/*
 * Keeps the high-speed IO subdevices (SSI encoders, counters, timers, pulse output axes, captures
 * and compares) and their parameters consistent when the built-in IO device is changed.
 * HandleBeforeUpdate copies each such subdevice node into a MemoryStream keyed by object guid, and
 * attaches the matching logical function from the old configuration. HandleAfterUpdate then uses
 * those copies against the new configuration to move, re-paste, version-update and rebind the
 * subdevices, and finally converts their parameters. The two calls share OriginalDeviceUpdateItems
 * and _originalConfigParser, which Reset clears before the copy phase and after the update phase.
 * _currentDeviceUpdate blocks both handlers while an update is running.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
	[TypeGuid("{95322FC7-E2E1-4DEA-9080-9349212ED970}")]
	public class HighSpeedIOUpdater : IDeviceUpdater2
	{
		/// <summary>
		/// Pairs the copied node stream of one subdevice with the logical function it had in the
		/// old configuration; ConfigItem stays null when GetConfigItemsFromBuiltInIONode finds no
		/// function whose instance guid matches.
		/// </summary>
		private class DeviceUpdateItem
		{
			internal DeviceUpdateItem(MemoryStream nodeStream)
			{
				this.NodeStream = nodeStream;
			}

			internal MemoryStream NodeStream { get; }
			internal ILogicalFunction ConfigItem { get; set; }
		}

		/// <summary>
		/// Filled in HandleBeforeUpdate, keyed by the subdevice node's object guid, and read in
		/// HandleAfterUpdate; Reset replaces it with an empty dictionary.
		/// </summary>
		private Dictionary<Guid, DeviceUpdateItem> OriginalDeviceUpdateItems { get; set; }

		public DeviceCategory Category => DeviceCategory.HighSpeedIO;

		/// <summary>
		/// Non-null only while UpdateBuiltInIO runs, so device updates raised by the removing and
		/// pasting it does are ignored by both handlers instead of being processed again.
		/// </summary>
		private IDeviceUpdate _currentDeviceUpdate;
		/// <summary>
		/// Parser of the old configuration; GetUpdateStrategy compares its strategy with the new
		/// parser's and takes the one with higher priority.
		/// </summary>
		private IConfigurationParser2 _originalConfigParser;

		/// <summary>
		/// Resolved from the component manager on every access rather than cached.
		/// </summary>
		private IDeviceConverter DeviceConverter => ComponentManager.Singleton.GetSystemInstance<IDeviceConverter>();
		/// <summary>
		/// Invoked by DranoVel before added a device or changed a device.
		/// </summary>
		/// <param name="deviceUpdateList">Changed device list.</param>
		public void HandleBeforeUpdate(IEnumerable<IDeviceUpdate> deviceUpdateList)
		{
			if (deviceUpdateList == null)
			{
				throw new ArgumentNullException(nameof(deviceUpdateList));
			}

			// A nested notification during UpdateBuiltInIO must not reset the snapshots it is
			// still using.
			if (_currentDeviceUpdate != null)
			{
				return;
			}

			// Before the built-in IO was changed, copy all changed subdevices into MemoryStream.

			Reset();

			IDeviceObject deviceObjectOfHsioCfg = null;
			foreach (var deviceUpdate in deviceUpdateList)
			{
				// Updates whose original object is not an IDeviceObject5 are neither copied nor
				// checked for built-in IO.
				var originalDevice = deviceUpdate.OriginalDeviceObject as IDeviceObject5;
				if (originalDevice == null)
				{
					continue;
				}

				var deviceId = originalDevice.DeviceIdentificationNoSimulation;
				if (Utilities.IsBuiltInIo(deviceId))
				{
					// The object is read before the change is applied, so it still holds the old
					// configuration; if several built-in IO updates are listed, the last one is
					// used.
					deviceObjectOfHsioCfg = APEnvironment.DeviceObjectHelper.GetDeviceObject(deviceUpdate.ObjectGuid, deviceUpdate.Node.ProjectHandle) as IDeviceObject5;
				}

				if (IsTargetSubDevice(deviceId))
				{
					CopyToStream(deviceUpdate);
				}
			}

			// Without a built-in IO device the snapshots keep a null ConfigItem, which makes
			// UpdateExistingDevices and GetTargetConfigItem skip them.
			if (deviceObjectOfHsioCfg == null)
			{
				return;
			}

			if (!GetHSIOConfigFromNode(deviceObjectOfHsioCfg, out var hsioCfg))
			{
				return;
			}

			// Null when the old parser is not an IConfigurationParser2; GetUpdateStrategy then
			// uses only the new parser's strategy.
			_originalConfigParser = hsioCfg.ConfigParser as IConfigurationParser2;

			GetConfigItemsFromBuiltInIONode(hsioCfg);
		}

		/// <summary>
		/// Collects all nested subdevice updates: each level's children are appended first, then
		/// each child is searched, so for children A and B where A has child A1 the list is A, B,
		/// A1.
		/// </summary>
		void GetTotalSubdeviceUpdateList(IDeviceUpdate parentDeviceUpdate, ref List<IDeviceUpdate> totalUpdateList)
		{
			if (!parentDeviceUpdate.SubdeviceUpdateList.Any())
			{
				return;
			}
			totalUpdateList.AddRange(parentDeviceUpdate.SubdeviceUpdateList);
			foreach (var subdeviceUpdate in parentDeviceUpdate.SubdeviceUpdateList)
			{
				GetTotalSubdeviceUpdateList(subdeviceUpdate, ref totalUpdateList);
			}
		}

		/// <summary>
		/// Invoked by DranoVel after added a device or changed a device.
		/// </summary>
		/// <param name="deviceUpdate">Changed device.</param>
		public void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
		{
			if (deviceUpdate == null)
			{
				throw new ArgumentNullException(nameof(deviceUpdate));
			}

			if (_currentDeviceUpdate != null)
			{
				return;
			}

			// Runs for every update, before the check below, so a DIO subdevice gets its
			// parameters converted even when the parent is not built-in IO.
			UpdateDIODifferTypeParam(deviceUpdate);

			// After the built-in IO was changed, update all changed subdevices.
			if (!Utilities.IsBuiltInIo(deviceUpdate.OldDeviceId))
			{
				return;
			}

			// Set before the update and cleared in finally, so an exception does not leave the
			// handlers blocked.
			_currentDeviceUpdate = deviceUpdate;
			try
			{
				UpdateBuiltInIO(deviceUpdate);
			}
			finally
			{
				// The snapshots are used only once and are discarded after the update.
				Reset();
				_currentDeviceUpdate = null;
			}
		}

		private void UpdateDIODifferTypeParam(IDeviceUpdate deviceUpdate)
		{
			var totalSubdeviceUpdateList = new List<IDeviceUpdate>();
			GetTotalSubdeviceUpdateList(deviceUpdate, ref totalSubdeviceUpdateList);
			// Only the first subdevice whose object name contains "DIO" is converted; the match is
			// case-sensitive.
			var diUpdate = totalSubdeviceUpdateList.FirstOrDefault(u => u.ObjectName.Contains("DIO"));

			IDeviceObject5 targetDevice;
			if (diUpdate != null && diUpdate.Node != null)
			{
				// Fetched with the flag true, as each object here that is later stored back
				// through ObjectMgr.SetObject.
				targetDevice = diUpdate.Node.GetObject(true) as IDeviceObject5;
				if (targetDevice == null)
				{
					return;
				}
			}
			else
			{
				return;
			}

			try
			{
				// Converts from the old parent and the old DIO object into the new DIO object.
				DeviceConverter.ParamConverter.ConvertStructureWithEnumDataElement(
					deviceUpdate.OriginalDeviceObject, diUpdate.OriginalDeviceObject, targetDevice);
			}
			catch (Exception ex)
			{
				APEnvironment.LogWrapper.Error(GetType().ToTypeFullName(), ex.Message, null);
			}
			finally
			{
				// The object is stored with true even when the conversion threw and was logged.
				ObjectMgr.SetObject(targetDevice.MetaObject, true, null);
			}
		}

		private void UpdateBuiltInIO(IDeviceUpdate deviceUpdate)
		{
			if (deviceUpdate.Node == null)
			{
				return;
			}
			// Only module identifications go on; other device ids leave the subdevices untouched.
			if (!(deviceUpdate.OldDeviceId is IModuleIdentification))
			{
				return;
			}

			// Bus cycle task settings are copied before the new configuration is read from the
			// node.
			UpdateBusCycleTaskSetting(deviceUpdate);
			var deviceObj = deviceUpdate.Node.GetObject(false) as IDeviceObject;
			if (!GetHSIOConfigFromNode(deviceObj, out var hsioCfg))
			{
				return;
			}

			var totalSubdeviceUpdateList = new List<IDeviceUpdate>();
			GetTotalSubdeviceUpdateList(deviceUpdate, ref totalSubdeviceUpdateList);

			// Stream takes precedence over Existing; with neither flag only the parameter
			// conversion loop below runs.
			if (deviceUpdate.HasUpdateFlags(DeviceUpdateFlags.Stream))
			{
				UpdateFromStream(deviceUpdate, hsioCfg, totalSubdeviceUpdateList);
			}
			else if (deviceUpdate.HasUpdateFlags(DeviceUpdateFlags.Existing))
			{
				UpdateExistingDevices(deviceUpdate, hsioCfg, totalSubdeviceUpdateList);
				// Existing subdevices are matched and moved first, so nodes removed during that
				// step can then be pasted back at their target positions.
				PasteDeletedNodeToTargetPosition(deviceUpdate, hsioCfg, totalSubdeviceUpdateList);
			}

			// Subdevices whose node is no longer found are skipped here; the whole list is passed
			// as context for the conversion.
			foreach (var subdeviceUpdate in totalSubdeviceUpdateList)
			{
				if (subdeviceUpdate.CanFindNode)
				{
					DeviceUpdate.SubdeviceUpdater.ConvertParams(subdeviceUpdate.ObjectGuid, subdeviceUpdate.NewDeviceId, totalSubdeviceUpdateList);
				}
			}
		}

		/// <summary>
		/// Rebuilds subdevices from the copied streams: DIO subdevices have their parameters
		/// converted, each other target subdevice is pasted into the free slot of a matching
		/// logical function, and the parent's parameters and the pasted nodes are updated
		/// afterwards.
		/// </summary>
		private void UpdateFromStream(IDeviceUpdate deviceUpdate, IHighSpeedIOConfig hsioCfg, List<IDeviceUpdate> totalSubdeviceUpdateList)
		{
			// key = old parameter identifier, value = new parameter identifier
			IDictionary<string, string> parameterIdentifiers = new Dictionary<string, string>();

			// key = parameter susceptible identifier, value = new node guid
			IDictionary<string, Guid> pastedNodes = new Dictionary<string, Guid>();

			// Update the subdevices based on the copied nodes
			foreach (var subdeviceUpdate in totalSubdeviceUpdateList)
			{
				if (subdeviceUpdate.NewDeviceId != null && Utilities.IsDigitalIo(subdeviceUpdate.NewDeviceId))
				{
					// DIO subdevices are converted in place and never pasted.
					ConvertDIOParameters(subdeviceUpdate);
				}
				else
				{
					if (!IsTargetSubDevice(subdeviceUpdate.OldDeviceId))
					{
						continue;
					}

					// pastedNodes is passed so that a logical function already filled by an
					// earlier subdevice is not chosen again.
					if (!IsAcceptableDevice(subdeviceUpdate, hsioCfg, pastedNodes))
					{
						continue;
					}
					PasteDevice(subdeviceUpdate, hsioCfg, ref parameterIdentifiers, ref pastedNodes);
				}
			}

			// Convert the bindings
			ConvertParams(deviceUpdate, parameterIdentifiers);

			// Only finds the new ids for pasted nodes
			if (pastedNodes.Any())
			{
				UpdatePastedNodes(hsioCfg, pastedNodes, totalSubdeviceUpdateList);
			}
		}

		/// <summary>
		/// For each target subdevice that has a snapshot and an old logical function, finds the
		/// matching function in the new configuration and removes, moves, version-updates or
		/// rebinds the node accordingly.
		/// </summary>
		private void UpdateExistingDevices(IDeviceUpdate deviceUpdate, IHighSpeedIOConfig hsioCfg, List<IDeviceUpdate> totalSubdeviceUpdateList)
		{
			foreach (var subdeviceUpdate in totalSubdeviceUpdateList)
			{
				if (subdeviceUpdate.OldDeviceId == null || !IsTargetSubDevice(subdeviceUpdate.OldDeviceId))
				{
					continue;
				}
				if (!OriginalDeviceUpdateItems.TryGetValue(subdeviceUpdate.ObjectGuid, out var sourceUpdateItem) || sourceUpdateItem.ConfigItem == null)
				{
					continue;
				}

				// Null pastedNodes means no function is excluded, so the first function the
				// strategy accepts is used.
				var logicFun = GetTargetConfigItem(sourceUpdateItem, hsioCfg, null);
				if (logicFun == null)
				{
					// If the device no longer in the DIO byte, remove the device.
					ProjectTreeService.Instance.RemoveDevice(subdeviceUpdate.ObjectGuid);
					continue;
				}

				if (!IsPositionExpected(logicFun, subdeviceUpdate, out var targetPos))
				{
					// After a move the update's ObjectGuid points at the pasted node, so the steps
					// below work on that node.
					MoveNode(sourceUpdateItem, logicFun, subdeviceUpdate, targetPos);
				}

				// The positions of devices are default by configparser.
				var newDeviceId = hsioCfg?.ConfigParser.GetDeviceIdentification(sourceUpdateItem.ConfigItem.FunctionType);
				// Only a version change triggers the subdevice update; a different device type is
				// left as it is.
				if (IsSameDeviceWithDiffVersion(subdeviceUpdate, newDeviceId))
				{
					DeviceUpdate.SubdeviceUpdater.Update(DeviceConverter, subdeviceUpdate, newDeviceId);
				}

				if (sourceUpdateItem.ConfigItem.FunctionType == LogicalFunctionType.Po)
				{
					// Update the bindings of pulse output axes
					UpdatePulseOutputAxis(hsioCfg, sourceUpdateItem.ConfigItem as IPoAxisConfig);
				}

				if (sourceUpdateItem.ConfigItem is IDeviceBasedLogicalFunction deviceFun)
				{
					// Updates the object ids for the devices that hold their object ids in the configuration
					var idUpdater = new ObjectIdUpdater(hsioCfg);
					// Uses the update's current guid, which MoveNode may have changed.
					idUpdater.Update(deviceFun, subdeviceUpdate.ObjectGuid, null);
				}
			}
		}

		/// <summary>
		/// Subdevice updates whose node cannot be found, for example because UpdateExistingDevices
		/// removed it, are pasted back from their snapshots at the position of a matching logical
		/// function.
		/// </summary>
		private void PasteDeletedNodeToTargetPosition(IDeviceUpdate deviceUpdate, IHighSpeedIOConfig hsioCfg, List<IDeviceUpdate> totalSubdeviceUpdateList)
		{
			IDictionary<string, string> parameterIdentifiers = new Dictionary<string, string>();
			// key = parameter susceptible identifier, value = new node guid
			IDictionary<string, Guid> pastedNodes = new Dictionary<string, Guid>();
			foreach (var subDeviceUpdate in totalSubdeviceUpdateList.Where(d => !d.CanFindNode))
			{
				// The logicFunc has been deleted.
				PasteDevice(subDeviceUpdate, hsioCfg, ref parameterIdentifiers, ref pastedNodes);
			}

			if (parameterIdentifiers.Any())
			{
				ConvertParams(deviceUpdate, parameterIdentifiers);
			}

			if (pastedNodes.Any())
			{
				UpdatePastedNodes(hsioCfg, pastedNodes, totalSubdeviceUpdateList);
			}
		}

		/// <summary>
		/// Returns false with targetPos set only when the function's valid position differs from
		/// the node's index; for example, a node at index 3 whose function's valid position is 5
		/// gives false and 5. An exception is logged and treated as the expected position, so no
		/// move happens.
		/// </summary>
		private bool IsPositionExpected(ILogicalFunction logicFun, IDeviceUpdate currentDeviceUpdate, out int targetPos)
		{
			targetPos = 0;
			try
			{
				var sourcePos = currentDeviceUpdate.Node.Index;
				// Check whether the position of this logical function is the expected one. If it is not expected, 
				// the node in DranoVel Plus need to be deleted and paste a new one in the corresponding position.
				targetPos = logicFun.GetValidPosition(sourcePos);
				if (targetPos != sourcePos)
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				APEnvironment.LogWrapper.Error(GetType().ToTypeFullName(), ex.Message, null);
				return true;
			}

			return true;
		}

		/// <summary>
		/// Removes the node, then pastes its snapshot onto the sibling found at targetPos;
		/// targetPos must be a valid index into the parent's children, or the array access throws.
		/// </summary>
		private void MoveNode(DeviceUpdateItem sourceUpdateItem, ILogicalFunction logicFun, IDeviceUpdate currentDeviceUpdate, int targetPos)
		{
			// Remove the device from the DranoVel Plus tree
			ProjectTreeService.Instance.RemoveDevice(currentDeviceUpdate.ObjectGuid);

			// Find the device guid in this position
			var targetObjectGuid = currentDeviceUpdate.Node.ParentNode.GetNodes()[targetPos].ObjectGuid;

			// Paste the previous created stream
			APEnvironment.MemStreamHelper.PasteFromStream(sourceUpdateItem.NodeStream, targetObjectGuid);
			// Later steps and the configuration both follow the node to its new guid.
			currentDeviceUpdate.ObjectGuid = targetObjectGuid;
			logicFun.DeviceObjectInfo.DeviceInstanceGuid = targetObjectGuid;
		}


		/// <summary>
		/// True when both ids name the same device but the second comparison, with the extra true
		/// argument, reports them different, meaning only the version changed.
		/// </summary>
		private static bool IsSameDeviceWithDiffVersion(IDeviceUpdate currentDeviceUpdate, IDeviceIdentification newDeviceId)
		{
			return APEnvironment.DeviceTypeHelper.IsSameDevice(newDeviceId, currentDeviceUpdate.OldDeviceId) && !APEnvironment.DeviceTypeHelper.IsSameDevice(newDeviceId, currentDeviceUpdate.OldDeviceId, true);
		}

		/// <summary>
		/// Pastes a snapshot onto the slot of a matching logical function; the parameter identifier
		/// pair is recorded even when the slot is occupied or the paste is refused.
		/// </summary>
		private void PasteDevice(IDeviceUpdate deviceUpdate, IHighSpeedIOConfig hsioCfg, ref IDictionary<string, string> parameterIdentifiers, ref IDictionary<string, Guid> pastedNodes)
		{
			if (FindPasteTarget(deviceUpdate, hsioCfg, pastedNodes, out var targetObjectGuid, out var sourceUpdateItem, out var targetConfigItem))
			{
				// Save the info for later update of the parameters of a parent
				AddParameterIdentifiers(parameterIdentifiers, sourceUpdateItem.ConfigItem as IConfigurableComponent, targetConfigItem);

				// Only a placeholder slot is overwritten; an occupied slot keeps its device.
				if (!IsEmptySlot(targetObjectGuid))
				{
					return;
				}
				if (!APEnvironment.MemStreamHelper.CanPasteFromStream(targetObjectGuid, sourceUpdateItem.NodeStream))
				{
					return;
				}
				APEnvironment.MemStreamHelper.PasteFromStream(sourceUpdateItem.NodeStream, targetObjectGuid);

				// Save the pasted configurable component identifier and nodes
				pastedNodes.Add(targetConfigItem.ConfigItemPath, targetObjectGuid);

			}
		}

		/// <summary>
		/// Converts the parameters of a DIO.
		/// </summary>
		/// <param name="deviceUpdate">The deviceUpdate that represents the DIO.</param>
		/// <returns>Whether the conversion succeeded.</returns>
		private bool ConvertDIOParameters(IDeviceUpdate deviceUpdate)
		{
			// Returns false without converting when there is no node, no original object, or the
			// node's object is not an IDeviceObject5; also false when the conversion throws.
			if (deviceUpdate.Node == null || deviceUpdate.OriginalDeviceObject == null)
			{
				return false;
			}
			var targetDeviceObj = deviceUpdate.Node.GetObject(true) as IDeviceObject5;
			if (targetDeviceObj == null)
			{
				return false;
			}

			var converted = false;
			try
			{
				// The parent's original object may be null when there is no parent update.
				DeviceConverter.ParamConverter.ConvertParameter(deviceUpdate.ParentDeviceUpdate?.OriginalDeviceObject, deviceUpdate.OriginalDeviceObject,
					targetDeviceObj, true);
				converted = true;
			}
			catch (Exception ex)
			{
				APEnvironment.LogWrapper.Error(GetType().ToTypeFullName(), ex.Message, null);
			}
			finally
			{
				// The object is stored with the outcome of the conversion.
				ObjectMgr.SetObject(targetDeviceObj.MetaObject, converted, null);
			}
			return converted;
		}

		/// <summary>
		/// For each old-to-new identifier pair, copies the matching sub-elements from the original
		/// parent object into the new one.
		/// </summary>
		private void ConvertParams(IDeviceUpdate deviceUpdate, IDictionary<string, string> parameterIdentifiers)
		{
			var sourceDeviceObj = deviceUpdate.OriginalDeviceObject;
			// Node is non-null here because UpdateBuiltInIO returns early without it.
			var targetDeviceObj = deviceUpdate.Node.GetObject(true) as IDeviceObject5;
			if (targetDeviceObj == null)
			{
				return;
			}
			var converted = false;
			try
			{
				// Returning inside try still runs finally, which stores the object with false.
				if (!parameterIdentifiers.Keys.Any())
				{
					return;
				}

				foreach (var identifier in parameterIdentifiers)
				{
					// An exception in any pair skips the remaining pairs and leaves converted
					// false.
					ConvertBuiltInIOParameter(sourceDeviceObj, targetDeviceObj, identifier);
				}
				converted = true;
			}
			catch (Exception ex)
			{
				APEnvironment.LogWrapper.Error(GetType().ToTypeFullName(), ex.Message, null);
			}
			finally
			{
				ObjectMgr.SetObject(targetDeviceObj.MetaObject, converted, null);
			}
		}

		/// <summary>
		/// For each parameter present in both objects with sub-elements, converts the source
		/// sub-element under the old identifier into the target sub-element under the new one; for
		/// a pair (a, b) that is SubElements[a] into SubElements[b].
		/// </summary>
		private void ConvertBuiltInIOParameter(IDeviceObject5 sourceDeviceObj, IDeviceObject targetDeviceObj, KeyValuePair<string, string> identifier)
		{
			foreach (IParameter targetParam in targetDeviceObj.DeviceParameterSet)
			{
				if (!sourceDeviceObj.DeviceParameterSet.Contains(targetParam.Id))
				{
					continue;
				}
				var sourceParam = sourceDeviceObj.DeviceParameterSet.GetParameter(targetParam.Id);
				if (sourceParam == null || !targetParam.HasSubElements || !sourceParam.HasSubElements)
				{
					continue;
				}

				var sourceElem = sourceParam.SubElements[identifier.Key] as IDataElement7;
				var targetElem = targetParam.SubElements[identifier.Value] as IDataElement7;

				DeviceConverter.ParamConverter.ConvertParameter(sourceElem, targetElem);
			}
		}

		/// <summary>
		/// Stores the target object with whether the copy succeeded; exceptions are logged, not
		/// rethrown.
		/// </summary>
		private void UpdateBusCycleTaskSetting(IDeviceUpdate deviceUpdate)
		{
			var sourceDeviceObj = deviceUpdate.OriginalDeviceObject;
			var targetDeviceObj = deviceUpdate.Node.GetObject(true) as IDeviceObject5;
			if (targetDeviceObj == null)
			{
				return;
			}
			var converted = false;
			try
			{
				UpdateBusCycleTaskSetting(sourceDeviceObj, targetDeviceObj);
				converted = true;
			}
			catch (Exception ex)
			{
				APEnvironment.LogWrapper.Error(GetType().ToTypeFullName(), ex.Message, null);
			}
			finally
			{
				ObjectMgr.SetObject(targetDeviceObj.MetaObject, converted, null);
			}
		}

		private void UpdateBusCycleTaskSetting(IDeviceObject5 sourceDeviceObj, IDeviceObject5 targetDeviceObj)
		{
			DeviceConverter.ParamConverter.UpdateBusCycleTaskSetting(sourceDeviceObj, targetDeviceObj);
		}

		/// <summary>
		/// A function type still has a free slot while fewer pasted nodes start with its type name
		/// than identifiers the parser lists for it; for example 2 pasted and 4 listed gives true,
		/// 4 pasted gives false.
		/// </summary>
		private bool IsValidLogicalFunction(IHighSpeedIOConfig hsioCfg, ILogicalFunction logicalFunc, IDictionary<string, Guid> newNodeInfoList)
		{
			var logicFuncIds = hsioCfg.ConfigParser.GetLogicalFunctionIdentifier().Where(funcId => funcId.StartsWith(logicalFunc.FunctionType.ToString(), StringComparison.InvariantCulture));

			var nodesCount = newNodeInfoList.Keys.Where(funcId => funcId.StartsWith(logicalFunc.FunctionType.ToString(), StringComparison.InvariantCulture)).Count();
			return nodesCount < logicFuncIds.Count();
		}


		/// <summary>
		/// Runs the same checks as FindPasteTarget up to choosing the target function, plus the
		/// free-slot count, without looking at positions.
		/// </summary>
		private bool IsAcceptableDevice(IDeviceUpdate deviceUpdate, IHighSpeedIOConfig hsioCfg, IDictionary<string, Guid> nodesTobeUpdated)
		{
			if (!OriginalDeviceUpdateItems.ContainsKey(deviceUpdate.ObjectGuid))
			{
				return false;
			}

			var updateItem = OriginalDeviceUpdateItems[deviceUpdate.ObjectGuid];

			// Check whether the source subdevice has siblings.
			if (!GetSiblings(deviceUpdate).Any())
			{
				return false;
			}

			var targetConfigItem = GetTargetConfigItem(updateItem, hsioCfg, nodesTobeUpdated);
			if (targetConfigItem == null)
			{
				return false;
			}

			return IsValidLogicalFunction(hsioCfg, targetConfigItem, nodesTobeUpdated);
		}

		/// <summary>
		/// A slot counts as empty only when its node and device object exist and its identification
		/// has type 0 and the id "0000 0000".
		/// </summary>
		private bool IsEmptySlot(Guid objectGuid)
		{
			var pastedNode = APEnvironment.PSHelper.FindNode(objectGuid);
			if (pastedNode == null)
			{
				return false;
			}

			var pastedObj = pastedNode.GetObject(false) as IDeviceObject5;
			if (pastedObj == null)
			{
				return false;
			}

			return pastedObj.DeviceIdentificationNoSimulation.Type == 0 &&
				   pastedObj.DeviceIdentificationNoSimulation.Id.Equals("0000 0000");
		}

		/// <summary>
		/// Returns the children of the parent update's node, which include the subdevice's own
		/// slot; ParentDeviceUpdate must not be null.
		/// </summary>
		private IPSNode[] GetSiblings(IDeviceUpdate deviceUpdate)
		{
			var parentNode = deviceUpdate.ParentDeviceUpdate.Node;
			if (parentNode == null)
			{
				return new IPSNode[0];
			}
			return parentNode.GetNodes();
		}

		/// <summary>
		/// Maps the old function's own position through the new function's GetValidPosition to a
		/// sibling index, and succeeds only if that sibling exists, has a device object and meta
		/// object, and reports the same index; for example, 4 siblings and a target position of 4
		/// fail.
		/// </summary>
		private bool FindPasteTarget(IDeviceUpdate deviceUpdate, IHighSpeedIOConfig hsioCfg, IDictionary<string, Guid> pastedNodes, out Guid targetObjectGuid, out DeviceUpdateItem sourceUpdateItem, out IConfigurableComponent targetConfigItem)
		{
			targetObjectGuid = Guid.Empty;
			sourceUpdateItem = null;
			targetConfigItem = null;
			if (!OriginalDeviceUpdateItems.ContainsKey(deviceUpdate.ObjectGuid))
			{
				return false;
			}

			// Check whether the source subdevice has siblings.
			sourceUpdateItem = OriginalDeviceUpdateItems[deviceUpdate.ObjectGuid];
			var siblings = GetSiblings(deviceUpdate);
			if (!siblings.Any())
			{
				return false;
			}

			var targetConfigItemFun = GetTargetConfigItem(sourceUpdateItem, hsioCfg, pastedNodes);
			if (targetConfigItemFun == null)
			{
				return false;
			}

			// Find the node in the position that the target config item exists.
			var sourcePos = sourceUpdateItem.ConfigItem.GetValidPosition(null);
			var targetPos = targetConfigItemFun.GetValidPosition(sourcePos);
			if (siblings.Length <= targetPos)
			{
				return false;
			}

			var targetNode = GetTargetNode(siblings, targetPos);
			if (targetNode == null)
			{
				return false;
			}

			if (targetPos != targetNode.Index)
			{
				return false;
			}

			targetObjectGuid = targetNode.ObjectGuid;
			targetConfigItem = targetConfigItemFun as IConfigurableComponent;
			return true;
		}

		/// <summary>
		/// Clears both pieces of state shared between the two handlers.
		/// </summary>
		private void Reset()
		{
			OriginalDeviceUpdateItems = new Dictionary<Guid, DeviceUpdateItem>();
			_originalConfigParser = null;
		}

		/// <summary>
		/// A node is usable only when it has an IDeviceObject5 and a meta object stub in its
		/// project.
		/// </summary>
		private static IPSNode GetTargetNode(IPSNode[] nodes, int index)
		{
			var node = nodes[index];
			if (node == null)
			{
				return null;
			}
			if (!(APEnvironment.DeviceObjectHelper.GetDeviceObject(node) is IDeviceObject5))
			{
				return null;
			}
			if (APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid) == null)
			{
				return null;
			}

			return node;
		}

		/// <summary>
		/// Picks the strategy with higher priority; on equal priority the old parser's strategy
		/// wins, so new priority 2 against old 1 gives the new one and 1 against 1 the old one.
		/// </summary>
		private IUpdateStrategy GetUpdateStrategy(IHighSpeedIOConfig hsioCfg, LogicalFunctionType funcType)
		{
			var updateStrategy = (hsioCfg.ConfigParser as IConfigurationParser2).GetUpdateStrategy(funcType);
			if (_originalConfigParser == null)
			{
				return updateStrategy;
			}

			var originalUpdateStrategy = _originalConfigParser.GetUpdateStrategy(funcType);
			return updateStrategy.Priority > originalUpdateStrategy.Priority ? updateStrategy : originalUpdateStrategy;
		}

		/// <summary>
		/// Returns the first function in the new list that the strategy accepts for the old
		/// function and that is not already a key in pastedNodes; null when there is no old
		/// function or no match.
		/// </summary>
		private ILogicalFunction GetTargetConfigItem(DeviceUpdateItem deviceUpdateItem, IHighSpeedIOConfig hsioCfg, IDictionary<string, Guid> pastedNodes)
		{
			if (deviceUpdateItem.ConfigItem == null)
			{
				return null;
			}
			var updateStrategy = GetUpdateStrategy(hsioCfg, deviceUpdateItem.ConfigItem.FunctionType);
			foreach (var configItem in hsioCfg.LogicalFunctionList)
			{
				if (updateStrategy.CanUpdate(deviceUpdateItem.ConfigItem, configItem))
				{
					if (pastedNodes == null || !pastedNodes.ContainsKey(configItem.FunctionIdentifier))
					{
						return configItem;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Only these subdevice kinds are copied and rebuilt; null ids are rejected.
		/// </summary>
		private bool IsTargetSubDevice(IDeviceIdentification deviceId)
		{
			if (deviceId == null)
			{
				return false;
			}
			if (Utilities.IsSsiEncoder(deviceId) || Utilities.IsCounter(deviceId) ||
				Utilities.IsTimer(deviceId) || Utilities.IsPulseOutputAxis(deviceId) ||
				Utilities.IsCapture(deviceId) || Utilities.IsCompare(deviceId))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A second copy of the same node replaces the earlier item, which also clears its
		/// ConfigItem.
		/// </summary>
		private void CopyToStream(IDeviceUpdate deviceUpdate)
		{
			var currentNode = deviceUpdate.Node;
			if (currentNode == null)
			{
				return;
			}

			var nodeStream = APEnvironment.MemStreamHelper.CopyToStream(new List<Guid> { currentNode.ObjectGuid });
			if (OriginalDeviceUpdateItems.ContainsKey(currentNode.ObjectGuid))
			{
				OriginalDeviceUpdateItems[currentNode.ObjectGuid] = new DeviceUpdateItem(nodeStream);
			}
			else
			{
				OriginalDeviceUpdateItems.Add(currentNode.ObjectGuid, new DeviceUpdateItem(nodeStream));
			}
		}

		/// <summary>
		/// Attaches old functions to snapshots by the instance guid they hold; trigger functions
		/// and functions that are not configurable components are left out.
		/// </summary>
		private void GetConfigItemsFromBuiltInIONode(IHighSpeedIOConfig hsioCfg)
		{
			foreach (var configItem in hsioCfg.LogicalFunctionList)
			{
				if (!(configItem is IConfigurableComponent))
				{
					continue;
				}

				if (configItem.FunctionType.Equals(LogicalFunctionType.Trigger))
				{
					continue;
				}

				var instanceGuid = configItem.DeviceObjectInfo.DeviceInstanceGuid;
				if (OriginalDeviceUpdateItems.ContainsKey(instanceGuid))
				{
					OriginalDeviceUpdateItems[instanceGuid].ConfigItem = configItem;
				}
			}
		}

		/// <summary>
		/// Returns true only when a factory, a configuration, a parser and a configurable component
		/// are all present, loading the configuration data as the last step.
		/// </summary>
		private bool GetHSIOConfigFromNode(IDeviceObject deviceObj, out IHighSpeedIOConfig hsioCfg)
		{
			hsioCfg = null;

			var factory = Utilities.CreateConfigFactory(deviceObj);
			if (factory == null)
			{
				return false;
			}

			hsioCfg = factory.CreateHighSpeedIOConfig(deviceObj, null);
			if (hsioCfg == null)
			{
				return false;
			}

			if (hsioCfg.ConfigParser == null)
			{
				return false;
			}

			var configurableComponent = hsioCfg as IConfigurableComponent;
			if (configurableComponent == null)
			{
				return false;
			}

			configurableComponent.LoadConfigData();
			return true;
		}

		/// <summary>
		/// Reloads the configuration so the pasted nodes are seen, then for each pasted node
		/// updates the device when its version differs from the parser's and updates the object ids
		/// it holds.
		/// </summary>
		private void UpdatePastedNodes(IHighSpeedIOConfig hsioCfg, IDictionary<string, Guid> pastedNodes, List<IDeviceUpdate> totalSubdeviceUpdateList)
		{
			// Update the subdevices of the pasted nodes (that is, node children)
			if (!(hsioCfg is IConfigurableComponent configurableComponent))
			{
				return;
			}

			configurableComponent.LoadConfigData();
			foreach (var pastedNode in pastedNodes)
			{
				IDeviceIdentification oldDeviceId = null;
				// The function type is parsed from the config item path used as the key; keys that
				// do not parse are skipped.
				if (hsioCfg.ConfigParser.TryParseLogicalFunctionIdentifier(pastedNode.Key, out var configLogicalFunctionType, out _, out _))
				{
					oldDeviceId = hsioCfg.ConfigParser.GetDeviceIdentification(configLogicalFunctionType);
				}

				if (oldDeviceId == null)
				{
					continue;
				}

				// A node that cannot be read as an IDeviceObject5 counts as a version mismatch;
				// versions are compared ignoring case.
				var isSameVersion = hsioCfg.GetDeviceObjectToRead(pastedNode.Key, false) is IDeviceObject5 dev && dev.DeviceIdentificationNoSimulation.Version.Equals(oldDeviceId.Version, StringComparison.OrdinalIgnoreCase);
				if (!isSameVersion)
				{
					DeviceUpdate.SubdeviceUpdater.Update(DeviceConverter, pastedNode.Value, oldDeviceId);

					DeviceUpdate.SubdeviceUpdater.ConvertParams(pastedNode.Value, oldDeviceId, totalSubdeviceUpdateList);
				}

				// Update the object ids of the pasted nodes (cams, programs etc)
				var idUpdater = new ObjectIdUpdater(hsioCfg);
				idUpdater.Update(pastedNode.Value, null, pastedNodes);
			}
		}

		/// <summary>
		/// Updates the bindings of pulse output axes
		/// </summary>
		private void UpdatePulseOutputAxis(IHighSpeedIOConfig hsioCfg, IPoAxisConfig axisConfig)
		{
			if (!(hsioCfg is IDeviceObjectProvider provider) || !(axisConfig is ILogicalFunction axis))
			{
				return;
			}

			var config = hsioCfg.LogicalFunctionList.OfType<PulseOutputAxis2>().FirstOrDefault(i => i.FunctionIdentifier == axis.FunctionIdentifier);

			if (config == null)
			{
				return;
			}

			config.UpdateChannelBindings();

			provider.ReleaseAll(true);
		}

		private void AddParameterIdentifiers(IDictionary<string, string> parameterIdentifiers, IConfigurableComponent sourceConfigItem, IConfigurableComponent targetConfigItem)
		{
			// The config item paths are always paired; throws if the source path is already a key.
			parameterIdentifiers.Add(sourceConfigItem.ConfigItemPath, targetConfigItem.ConfigItemPath);

			if (!(sourceConfigItem is IComponentIdentifiers sourceComponentIdentifiers))
			{
				return;
			}
			if (!(targetConfigItem is IComponentIdentifiers targetComponentIdentifiers))
			{
				return;
			}

			var sourceIdentifiers = sourceComponentIdentifiers.GetComponentIdentifiers();
			var targetIdentifiers = targetComponentIdentifiers.GetComponentIdentifiers();
			// Extra identifiers on the longer side are dropped; 3 source and 2 target identifiers
			// give 2 pairs, matched by index.
			var minLength = sourceIdentifiers.Length > targetIdentifiers.Length
				? targetIdentifiers.Length
				: sourceIdentifiers.Length;
			for (var i = 0; i < minLength; i++)
			{
				parameterIdentifiers.Add(sourceIdentifiers[i], targetIdentifiers[i]);
			}
		}
	}
}
