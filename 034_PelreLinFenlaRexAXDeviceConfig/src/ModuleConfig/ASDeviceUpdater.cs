using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.ModuleConfig
{
	/// <summary>
	/// Runs after a device update and, for devices that report dynamic format, moves the new
	/// module's data parameters to the chosen integer or float format while keeping the old
	/// variable mappings.
	/// </summary>
	[TypeGuid("{2B98C33D-84D8-4B74-A290-15327AA99516}")]
	public class ASDeviceUpdater : IDeviceUpdater
	{
		/// <summary>
		/// Gets the device converter.
		/// </summary>
		/// <value>
		/// The device converter.
		/// </value>
		private IDeviceConverter DeviceConverter { get { return ComponentManager.Singleton.GetSystemInstance<IDeviceConverter>(); } }

		/// <summary>
		/// Gets the category.
		/// </summary>
		/// <value>
		/// The category
		/// </value>
		public DeviceCategory Category { get { return DeviceCategory.IODevice; } }

		/// <summary>
		/// Handles the after update for AS device.
		/// </summary>
		/// <param name="deviceUpdate">The device update.</param>
		public void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
		{
			if (deviceUpdate == null)
			{
				return;
			}

			// Set only when the conversion succeeds, so the object is always released in the
			// finally block but only saved when something changed.
			var needSave = false;
			var originalDeviceObject = deviceUpdate.OriginalDeviceObject;
			if (originalDeviceObject == null)
			{
				return;
			}

			// Both the original and the new device must report dynamic format, otherwise the
			// update is left as the platform produced it.
			if (!IsDynamicFormat(originalDeviceObject))
			{
				return;
			}

			IDeviceObject5 deviceObject = null;
			try
			{
				// The object is fetched for writing here and must be released through SetObject;
				// every exit after this point goes through the finally block.
				if (!(deviceUpdate.Node.GetObject(true) is IDeviceObject5 newDeviceObject))
				{
					return;
				}

				deviceObject = newDeviceObject;
				
				if (!IsDynamicFormat(deviceObject))
				{
					return;
				}

				if (!GetParameterSet(originalDeviceObject, ASUtilities.CONNECTORID, out var originalParamSet))
				{
					return;
				}

				if (!GetParameterSet(deviceObject, ASUtilities.CONNECTORID, out var newParamSet))
				{
					return;
				}

				if (!(newParamSet.GetParameter(ASUtilities.FORMATID) is IParameter newParam))
				{
					return;
				}

				// ConvertByFormat swaps the input and output parameters for new ones of the target
				// type, so the old values are copied across only after the swap.
				if (ASUtilities.ConvertByFormat(newParam.Value, deviceObject))
				{
					ConvertParameter(ASUtilities.INPUTPARAID, originalParamSet, newParamSet);
					ConvertParameter(ASUtilities.SCALERANGESTRUCT, originalParamSet, newParamSet);
					ConvertParameter(ASUtilities.OUTPUTPARAID, originalParamSet, newParamSet);

					needSave = true;
				}
			}
			catch (Exception e)
			{
				// Errors are logged and not rethrown, so a failed conversion never aborts the
				// device update itself.
				APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message, null);
			}
			finally
			{
				if (deviceObject != null)
				{
					// Passing needSave as false releases the object without storing any partial
					// changes.
					ObjectMgr.SetObject(deviceObject.MetaObject, needSave, null);
				}
			}
		}

		/// <summary>
		/// Converts the AS input and output parameter from current device object to new.
		/// </summary>
		/// <param name="paraId">The parameter identifier.</param>
		/// <param name="originalParaSet">The original device object.</param>
		/// <param name="targetParaSet">The new device object.</param>
		private void ConvertParameter(int paraId, IParameterSet originalParaSet, IParameterSet targetParaSet)
		{
			IParameter paraInput = originalParaSet.GetParameter(paraId);
			if (paraInput == null)
			{
				return;
			}

			IParameter targetDevParaModule = targetParaSet.GetParameter(paraId);
			if(targetDevParaModule == null)
			{
				return;
			}

			// Both parameters are cast to IDataElement7; a parameter that does not implement it
			// reaches the converter as null.
			DeviceConverter.ParamConverter.ConvertParameter(paraInput as IDataElement7, targetDevParaModule as IDataElement7);
		}

		/// <summary>
		/// Checks whether device supports dynamic format or not.
		/// </summary>
		/// <param name="deviceObj">The device object.</param>
		/// <returns>True if the deivce supports dynamic format .</returns>
		private static bool IsDynamicFormat(IDeviceObject5 deviceObj)
		{
			if (deviceObj == null)
			{
				return false;
			}

			// A device missing from the repository counts as not supporting dynamic format.
			if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceObj.DeviceIdentificationNoSimulation, out IDiaDeviceProperty property))
			{
				return false;
			}

			return property.DynamicFormat;
		}

		/// <summary>
		/// Gets parameter set from devie object. The connector should exist 
		/// </summary>
		/// <param name="deviceObj"> The device object</param>
		/// <param name="connectorId">Connector's id in which you want to find paramterset</param>
		/// <param name="paraSet">output value </param>
		/// <returns></returns>
		private static bool GetParameterSet(IDeviceObject deviceObj, int connectorId, out IParameterSet paraSet)
		{
			paraSet = null;
			// Only the first connector with a matching id and a non-null host parameter set is
			// used.
			foreach (var obj in deviceObj.Connectors)
			{
				if (obj is IConnector connector
					&& connector.ConnectorId == connectorId
					&& connector.HostParameterSet != null)
				{
					paraSet = connector.HostParameterSet;
					return true;
				}
			}

			return false;
		}
	}
}
