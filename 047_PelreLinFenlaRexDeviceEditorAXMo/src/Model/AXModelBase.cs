/*
 * Keeps a list of pin models for a device module and moves each pin's function, polarity and
 * filter values between those models and SDO entries on the connector with ID
 * Constants.CONNECTOR_ID. The constructor builds the pins from the description loader.
 * LoadConfiguration then fills their values from the connector, falling back to defaults, and
 * clears IsDirty. The Update methods write values back and set IsDirty; when no SDO entry exists
 * yet they add one and raise the SDO count. UpdatePinSelectionSDO also broadcasts a Messenger
 * message that IOConfigEditor uses to reload its page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using GalaSoft.MvvmLight.Messaging;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Model;

public class AXModelBase : IAXModel
{
    /// <summary>
    /// Source of pin names, descriptions and pin groups; when it is null the constructor adds no
    /// pins.
    /// </summary>
    private readonly IPinDescriptionLoader _loader;
    protected IConnectorEditorFrame2 ConnectorEditorFrame { get; set; }
    public IList<IPin> PinCollection { get; set; } = new List<IPin>();
    /// <summary>
    /// Adds one PinBase per loader entry whose name resolves through TryGetDescription. Entries
    /// that do not resolve are skipped, so PinCollection can be shorter than PinDescriptions. Pin
    /// values are not read here; LoadConfiguration does that.
    /// </summary>
    public AXModelBase(IPinDescriptionLoader loader, IConnectorEditorFrame2 connectorEditorFrame)
    {
        _loader = loader;
        ConnectorEditorFrame = connectorEditorFrame;
        IsDirty = false;
        if (loader != null)
        {
            foreach (var pinDesc in loader.PinDescriptions)
            {
                if (loader.TryGetDescription(pinDesc.Name, out var description))
                {
                    PinCollection.Add(new PinBase(pinDesc.Name, description));
                }
            }
        }
    }

    public IPinDescriptionLoader DescriptionSource => _loader;

    public IPinGroupCollection PinGroupCollection => _loader.PinGroups;

    public bool IsDirty { get; private set; }

    /// <summary>
    /// IsDirty is cleared after loading because the pin values now match what is stored on the
    /// connector.
    /// </summary>
    public void LoadConfiguration()
    {
        LoadPinFunctionsFromSDO();
        IsDirty = false;
    }

    /// <summary>
    /// Load pin function, polarity and filter from OD
    /// </summary>
    private void LoadPinFunctionsFromSDO()
    {
        // With no frame or no connector, the pins keep whatever values they already hold.
        if (ConnectorEditorFrame == null)
        {
            return;
        }

        // 获取子设备的Connector。
        var connector = ConnectorEditorFrame.GetConnector(Constants.CONNECTOR_ID, false);
        if (connector == null)
        {
            return;
        }

        // The three values are read independently, and a failed read resets only that value to its
        // default. For example, a pin with a readable function but no polarity entry gets its
        // stored function and Constants.POLARITY_DEFAULT.
        foreach (var pinModel in PinCollection)
        {
            // 加载 pinFunction
            if (LoadPinParameter(connector, pinModel.Description.FunctionDescription, out var value))
            {
                pinModel.FunctionValue = value;
            }
            else
            {
                pinModel.FunctionValue = Constants.FUNCTION_NONE_INDEX;
            }

            // 加载 polarity
            if (LoadPinParameter(connector, pinModel.Description.PolarityDescription, out var polarity))
            {
                pinModel.PolarityValue = polarity;
            }
            else
            {
                pinModel.PolarityValue = Constants.POLARITY_DEFAULT;
            }

            // 加载 filter
            if (LoadPinParameter(connector, pinModel.Description.FilterDescription, out var filter))
            {
                pinModel.FilterValue = filter;
            }
            else
            {
                pinModel.FilterValue = Constants.FILTER_DEFAULT;
            }
        }
    }

    /// <summary>
    /// Returns true with the stored value as an int only when the description exists, the
    /// connector's host parameter set contains the fixed ID checked below, and the SDO value
    /// converts to an integer. Otherwise it returns false with value 0, and the caller applies its
    /// default.
    /// </summary>
    private bool LoadPinParameter(IConnector connector, IPinCommonParameter pinParameter, out int value)
    {
        value = 0;
        if (pinParameter == null)
        {
            return false;
        }

        // 如果没有 PSOD，不去读取属性
        if (!connector.HostParameterSet.Contains(1627394048L))
        {
            return false;
        }

        // 获取参数值
        var functionValue = SDOUtility.GetSDOValue(connector, pinParameter.Index, pinParameter.SubIndex);

        // A null SDO value raises ArgumentNullException and non-numeric text raises
        // FormatException; both count as a failed read. A value such as "12" yields 12.
        try
        {
            value = Convert.ToInt32(functionValue, CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
            return false;
        }
        catch (ArgumentNullException)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes only each pin's function value, formatted with the invariant culture. It then sends a
    /// message whose token is Constants.MESSENGER_PIN_SELECTION_MODIFIED followed by the device
    /// object's GUID; IOConfigEditor registers for the same token and reloads its page when it
    /// arrives.
    /// </summary>
    public void UpdatePinSelectionSDO()
    {
        // 获取子设备的Connector
        var connector = ConnectorEditorFrame.GetConnector(Constants.CONNECTOR_ID, true);
        if (connector == null)
        {
            return;
        }
        // An exception inside the loop ends it and is discarded, so later pins are not written.
        // The message is still sent and IsDirty is still set.
        try
        {
            // 首先将所有引脚的PinSelection写入OD
            foreach (var pinModel in PinCollection)
            {
                // Pin Function
                var functionValue = Convert.ToString(pinModel.FunctionValue, CultureInfo.InvariantCulture);
                SetSDOValue(connector, pinModel.Description.FunctionDescription, functionValue);
            }
        }
        catch (Exception)
        {
        }
        // 发送Messenger消息进行状态刷新
        var deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
        Messenger.Default.Send(deviceObject, Constants.MESSENGER_PIN_SELECTION_MODIFIED + deviceObject.MetaObject.ObjectGuid.ToString());

        IsDirty = true;
    }

    /// <summary>
    /// Writes one pin's polarity. A null connector is passed through unchanged, SetSDOValue then
    /// does nothing, and IsDirty is still set.
    /// </summary>
    public void UpdatePolaritySDO(IPin pinModel)
    {
        if (pinModel == null)
        {
            return;
        }

        //获取子设备的connector
        var connector = ConnectorEditorFrame.GetConnector(Constants.CONNECTOR_ID, true);

        //Polarity
        var polarity = Convert.ToString(pinModel.PolarityValue, CultureInfo.InvariantCulture);
        SetSDOValue(connector, pinModel.Description.PolarityDescription, polarity);

        IsDirty = true;
    }

    /// <summary>
    /// Same flow as UpdatePolaritySDO, but for the pin's filter value.
    /// </summary>
    public void UpdateFilterSDO(IPin pinModel)
    {
        if (pinModel == null)
        {
            return;
        }

        //获取子设备的connector
        var connector = ConnectorEditorFrame.GetConnector(Constants.CONNECTOR_ID, true);

        //Filter
        var filter = Convert.ToString(pinModel.FilterValue, CultureInfo.InvariantCulture);
        SetSDOValue(connector, pinModel.Description.FilterDescription, filter);

        IsDirty = true;
    }

    /// <summary>
    /// Updates the value of an existing SDO entry at the parameter's index and subindex, or creates
    /// the entry when none is found. It returns without change if the connector or the description
    /// is null.
    /// </summary>
    private void SetSDOValue(IConnector connector, IPinCommonParameter pinParameter, string value)
    {
        if (connector == null || pinParameter == null)
        {
            return;
        }

        var pinFunctionElement = SDOUtility.FindSDOValueElement(connector, pinParameter.Index, pinParameter.SubIndex);
        if (pinFunctionElement == null)
        {
            // A new entry is added through the add-SDO config handler under the parameter's OD
            // name. Its Index, Subindex, Value and Size sub-elements are then filled from the
            // description.
            var handler = APEnvironment.ConfigHandlerFactory.GetDeviceConfigHandler(Constants.ADD_SDO_OPERATION_TYPE) as IAddSDOHandler;
            var sdoParam = handler.AddParameter(connector, pinParameter.ODName, string.Empty, AccessRight.Read, pinParameter.AccessRight, ChannelType.None, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME);

            sdoParam.SubElements["Index"].Value = pinParameter.Index.ToString(CultureInfo.InvariantCulture);
            sdoParam.SubElements["Subindex"].Value = pinParameter.SubIndex.ToString(CultureInfo.InvariantCulture);
            sdoParam.SubElements["Value"].Value = value;
            sdoParam.SubElements["Size"].Value = pinParameter.BitSize.ToString(CultureInfo.InvariantCulture);

            // The host parameter with this fixed ID holds the SDO count as text. It is parsed and
            // written back one higher, e.g. "3" becomes "4", so the count includes the entry just
            // added.
            var numOfSDO = int.Parse(connector.HostParameterSet.GetParameter(1627389952L).Value, CultureInfo.InvariantCulture);
            var numOfSDOParam = handler.AddSectionParameter(connector, 1627389952L, Constants.PARAMETER_NAME_NUMBER_OF_SDO, Constants.PARAMETER_NAME_NUMBER_OF_SDO, AccessRight.None, AccessRight.ReadWrite, ChannelType.None, Constants.PARAMETER_UINT_TYPE, Constants.PARAMETER_SECTION_NAME);
            numOfSDOParam.Value = (numOfSDO + 1).ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            pinFunctionElement.Value = value;
        }
    }
}
