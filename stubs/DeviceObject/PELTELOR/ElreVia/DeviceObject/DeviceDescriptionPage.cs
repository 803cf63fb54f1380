// Stand-in half of the host's device object plug-in (type DeviceDescriptionPage): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the parts run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The device object factory's page of the "add object" dialog: the device descriptions that the program's device
    /// repository holds (those its catalogue shows) by name, vendor and version, one of which the user chooses; the
    /// first is chosen at the start.
    /// </summary>
    internal class DeviceDescriptionPage : UserControl
    {
        readonly ListView _list = new ListView
        {
            Dock = DockStyle.Fill,
            View = View.Details,
            FullRowSelect = true,
            HideSelection = false,
            MultiSelect = false
        };

        public DeviceDescriptionPage()
        {
            _list.Columns.Add("Name", 200);
            _list.Columns.Add("Vendor", 120);
            _list.Columns.Add("Version", 80);
            _list.Columns.Add("Description", 200);
            IDeviceRepository repository = APEnvironment.DeviceRepository;
            if (repository != null)
            {
                foreach (IDeviceDescription description in repository.GetAllDevices())
                {
                    if (description.HideInCatalogue)
                        continue;
                    IDeviceInfo info = description.DeviceInfo;
                    IDeviceIdentification identification = description.DeviceIdentification;
                    var item = new ListViewItem(new[] { info?.Name ?? identification.Id, info?.Vendor, identification.Version, info?.Description })
                    {
                        Tag = identification
                    };
                    _list.Items.Add(item);
                }
            }
            if (_list.Items.Count > 0)
                _list.Items[0].Selected = true;
            Controls.Add(_list);
        }

        /// <summary>The identification of the chosen device description; null when none is chosen.</summary>
        public IDeviceIdentification SelectedDevice
        {
            get { return _list.SelectedItems.Count == 0 ? null : (IDeviceIdentification)_list.SelectedItems[0].Tag; }
        }
    }
}
