// Stand-in of the host (IDE core) type IDeviceCatalogue: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The host's device catalogue view (the devices of the repository as a tree to choose one from).</summary>
    public interface IDeviceCatalogue
    {
        /// <summary>The view's control, to be placed on a form.</summary>
        Control Control { get; }

        /// <summary>The devices the view offers; null for all.</summary>
        IDeviceCatalogueFilter Filter { get; set; }

        /// <summary>The device the choice is made for (its catalogue is narrowed to it); null for none.</summary>
        IDeviceIdentification Context { get; set; }

        /// <summary>The chosen device; null for none.</summary>
        IDeviceDescription SelectedDevice { get; }

        /// <summary>Whether the view groups the devices by their vendor's own structure.</summary>
        bool VendorSpecificStructure { get; }

        /// <summary>A filter that offers the devices that plug into one of the given interfaces.</summary>
        IDeviceCatalogueFilter CreateChildConnectorFilter(string[] interfaces);

        void BeginUpdate();

        void EndUpdate();
    }
}
