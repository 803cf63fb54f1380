// Missing code of part 261 (not shipped with it), written for this build: the base of the executors that work on a parameter
// of a device or connector. The parameter is found as the device driver (247) finds it; its helper is used here.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverDevices;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    internal abstract class AbstractParameterTestCaseExecutor : AbstractTestCaseExecutor
    {
        /// <summary>The parameter (or its sub element) the model names, of the device, its connector or the explicit connector.</summary>
        protected static IDataElement2 GetDataElement(ParameterTestModel model, IObject deviceOrConnector)
        {
            return TestActionBase.GetDataElement(deviceOrConnector, model.ParamID, model.SubElementID, model.ConnectorID, model.IsDeviceParameter);
        }

        /// <summary>A watch of the element on the device's controller.</summary>
        protected static IOnlineVarRef CreateOnlineRef(IDataElement2 element)
        {
            return TestActionBase.CreateOnlineRef(element);
        }
    }
}
