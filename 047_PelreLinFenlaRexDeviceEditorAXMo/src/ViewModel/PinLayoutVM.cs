/*
 * Builds per-channel lists of pin functions for binding: the constructor creates one empty inner
 * collection per pin group, and Reload refills them from a model's pins by channel number. Reload
 * clears first, so repeated reloads replace entries instead of duplicating them.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.ViewModel
{
    public class PinLayoutVM : ViewModelBase
    {
        public ObservableCollection<ObservableCollection<PinFunctionVMBase>> ChannelFunctions { get; }

        internal PinLayoutVM(IPinGroupCollection pinGroups)
        {
            ChannelFunctions = new ObservableCollection<ObservableCollection<PinFunctionVMBase>>();
            // Only the pin group count matters here, and it fixes how many channels Reload fills.
            foreach (var pg in pinGroups.PinGroups)
            {
                var channel = new ObservableCollection<PinFunctionVMBase>();
                ChannelFunctions.Add(channel);
            }
        }

        public void Reload(IAXModel axModel)
        {
            // A null model leaves the current contents as they are.
            if (axModel == null)
                return;

            Clear();
            var pc = axModel.PinCollection;
            for (var channelIdx = 0; channelIdx < ChannelFunctions.Count; channelIdx++)
            {
                // Pins with no description are skipped, and PinCollection order is kept.
                var pins = pc.Select(pin => new { pin, desc = pin.Description })
                    .Where(d => d.desc != null && d.desc.Channel == channelIdx)
                    .Select(d => d.pin).ToList();
                for (var i = 0; i < pins.Count; i++)
                {
                    // i is the pin's index within its channel, so the third pin of channel 1 gets
                    // 2.
                    var pf = new PinFunctionVMBase(pins[i], i, axModel);
                    ChannelFunctions[channelIdx].Add(pf);
                }
            }
        }

        protected void Clear()
        {
            foreach (var channelFunction in ChannelFunctions)
            {
                channelFunction.Clear();
            }
        }
    }
}
