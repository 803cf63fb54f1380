/*
 * Watches parameter changes in editors that show the digital IO part of a high-speed IO device and
 * passes them to a callback. It gives the base monitor MatchDIOEditor as the view filter, along
 * with the config object and the callback.
 */
using System;
using PelreLin.FenlaRex.HighSpeedIO.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Views;

    /// <summary>
    /// Refrain from using generice type to wrap the following implementation
    /// </summary>
    internal class DioParameterMonitorHelper : ParameterSetMonitorHelper
    {
        internal DioParameterMonitorHelper(IHighSpeedIOConfig highSpeedIoObject, Func<object, ParameterChangedEventArgs, bool> callback)
            : base(MatchDIOEditor, highSpeedIoObject, callback)
        {
        }

        /// <summary>
        /// A view matches only if it is an editor whose read object is an IDeviceObject5 that
        /// EditorConfigData reports as matching the key; every other view returns false.
        /// </summary>
        private static bool MatchDIOEditor(IView view)
        {
            var editor = view as IEditor;
            if (editor == null)
            {
                return false; //skip
            }

            var deviceObj = editor.GetObjectToRead().Object as IDeviceObject5;
            if (deviceObj == null)
            {
                return false;
            }

            return EditorConfigData.Instance.IsMatchedDevice(deviceObj, "HSIO_DIO");
        }

        /// <summary>
        /// Adds nothing to the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
