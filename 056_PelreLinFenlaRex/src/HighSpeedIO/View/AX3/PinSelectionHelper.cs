/*
 * Reusable form of the PO pin-selection logic, driven by a data context and the items collection
 * it came from. UpdatePinSelection finds the axis index by the context's position. It then checks
 * whether any pin assigned to that axis is held by an occupied input channel in the axis's group,
 * and only then shows the modal PoAxisPinSelectionDialog. It returns true only when all three
 * steps succeed; ShowPinSelectionDialog can also be called on its own.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using PelreLin.FenlaRex.HighSpeedIO;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    internal class PinSelectionHelper
    {
        private readonly IHighSpeedIOConfig2 _config;

        internal PinSelectionHelper(IHighSpeedIOConfig2 config)
        {
            _config = config;
        }

        internal bool UpdatePinSelection(object context, IEnumerable itemCtrl)
        {
            int axisId = GetIndexOfPoListItems(context, itemCtrl);
            if (axisId < 0)
            {
                // A context that is not in the collection means there is no axis, so no pin check
                // or dialog follows.
                return false;
            }

            if (!IsAnyTargetPinInUse(_config, axisId))
            {
                return false;
            }

            if (!ShowPinSelectionDialog(context, itemCtrl))
            {
                return false;
            }

            return true;
        }

        internal bool ShowPinSelectionDialog(object context, IEnumerable itemCtrl)
        {
            int axisId = GetIndexOfPoListItems(context, itemCtrl);
            if (axisId < 0)
            {
                // A context not found yields true without a dialog, meaning there is nothing to
                // confirm. UpdatePinSelection never reaches this case because it already checked
                // the index.
                return true;
            }

            var vm = PoAxisSelectionVmCreator.Create(_config, axisId);

            var dlg = new PoAxisPinSelectionDialog { DataContext = vm };
            new System.Windows.Interop.WindowInteropHelper(dlg).Owner = SystemInstances.FrameForm.Handle;
            var ret = dlg.ShowDialog();

            return ret.HasValue && ret.Value;
        }

        private int GetIndexOfPoListItems(object context, IEnumerable itemCtrl)
        {
            if (context == null)
            {
                return -1;
            }

            int index = -1;
            foreach (var v in itemCtrl)
            {
                ++index;
                // The comparison is by reference and the first match wins, so a context that
                // appears twice maps to its first position.
                if (v == context)
                {
                    return index;
                }
            }

            return -1;
        }

        private static bool IsAnyTargetPinInUse(IHighSpeedIOConfig2 config, int axisId)
        {
            var usedPins = config.PoAxisPinSettings.Where(i => i.AxisId == axisId && i.Value >= 0).Select(i => i.Value).ToList();
            // The group is looked up per axis through the config parser with PO_Axis_A as the
            // channel type, rather than being a fixed group.
            var subDeviceId = config.ConfigParser.GetGroupId(LogicalChannelType.PO_Axis_A, axisId);
            // Example: settings (AxisId 0, Value 5) and (AxisId 0, Value -1) give usedPins [5].
            // The result is then true only if an occupied input channel with ChannelId 5 is in
            // that group.
            return config.PhysicalChannels.Any(i => i.ChannelType == IOType.Input && i.IsOccupied && i.GroupId == subDeviceId && usedPins.Contains(i.ChannelId));
        }
    }
}
