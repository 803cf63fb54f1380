using System;
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    /// <summary>Helper class to scan a ntework</summary>
    internal class ScanNetworkHandler
    {
        /// <summary>CTor</summary>
        internal ScanNetworkHandler(IGateway gw)
        {
            if (gw == null)
            {
                throw new ArgumentNullException();
            }

            _gw = gw;
        }

        /// <summary>Scans and stores the network items</summary>
        internal void Scan()
        {
            // Connects only if needed and remembers it, so a gateway that was already connected
            // stays connected after the scan.
            if (!_gw.IsConnected)
            {
                _gw.Connect();
                _bDisconnectGateway = true;
            }

            _dlg = new PleaseWaitForm();
            // Passing this as state lets OnEnumDevicesFinished ignore completions that belong to
            // another caller.
            IAsyncResult asyncResult = _gw.BeginEnumDevices(OnEnumDevicesCallback, OnEnumDevicesFinished, this);

            // The wait dialog is shown only when enumeration has not already finished; the
            // finished callback closes it by setting DialogResult.
            if (!asyncResult.IsCompleted)
            {
                // Closes the dialog at once if enumeration finished before it was shown.
                _dlg.Shown += delegate(object sender, EventArgs e)
                {
                    if (asyncResult.IsCompleted)
                    {
                        _dlg.DialogResult = DialogResult.OK;
                    }
                };
                _dlg.ShowDialog();
            }

            // Not reached on exceptions from connecting or enumerating, so a gateway connected
            // here is then left connected.
            _gw.EndEnumDevices(asyncResult);

            if (_bDisconnectGateway)
            {
                _gw.Disconnect();
            }
        }

        /// <summary>Check that all items in the list exist; remove them from list of network items</summary>
        internal void CheckExist(List<ScanItem> list)
        {
            StringBuilder bldr = new StringBuilder();

            foreach (ScanItem item in list)
            {
                int nIndex = FindItem(item);
                if (nIndex < 0)
                {
                    bldr.AppendFormat("<p>Device ('{0}',[{1}]) not found.</p>", item.Name, item.Address);
                    bldr.AppendLine();
                }
                else
                {
                    // Each match is removed so one scanned device cannot satisfy two expected
                    // entries.
                    _items.RemoveAt(nIndex);
                }
            }

            if (bldr.Length > 0)
            {
                throw new TestManager.Execution.TestFailedException(bldr.ToString());
            }
        }

        /// <summary>Check that no item of the list exists</summary>
        internal void CheckDontExist(List<ScanItem> list)
        {
            StringBuilder bldr = new StringBuilder();

            // Items are not removed here, so this check does not change the scan buffer.
            foreach (ScanItem item in list)
            {
                int nIndex = FindItem(item);
                if (nIndex >= 0)
                {
                    bldr.AppendFormat("<p>Response from unexpected device ('{0}',[{1}]).</p>", item.Name, item.Address);
                    bldr.AppendLine();
                }
            }

            if (bldr.Length > 0)
            {
                throw new TestManager.Execution.TestFailedException(bldr.ToString());
            }
        }

        /// <summary>Check that the list matches the actual network</summary>
        internal void CheckMatch(List<ScanItem> list)
        {
            StringBuilder bldr = new StringBuilder();

            foreach (ScanItem item in list)
            {
                int nIndex = FindItem(item);
                if (nIndex < 0)
                {
                    bldr.AppendFormat("<p>Device ('{0}',[{1}]) not found.</p>", item.Name, item.Address);
                    bldr.AppendLine();
                }
                else
                {
                    _items.RemoveAt(nIndex);
                }
            }

            // Whatever is left after removing the expected matches counts as an unexpected device.
            foreach (ScanItem item in _items)
            {
                bldr.AppendFormat("<p>Response from unexpected device ('{0}',[{1}]).</p>", item.Name, item.Address);
                bldr.AppendLine();
            }

            if (bldr.Length > 0)
            {
                throw new TestManager.Execution.TestFailedException(bldr.ToString());
            }
        }

        /// <summary>Find an item with matching properties</summary>
        private int FindItem(ScanItem pattern)
        {
            // Returns the first match in scan order, or -1 when none matches.
            for (int n = 0; n < _items.Count; n++)
            {
                if (pattern.Matches(_items[n]))
                {
                    return n;
                }
            }

            return -1;
        }

        /// <summary>Callback for EnumDevices, invoked once per scanned item</summary>
        void OnEnumDevicesCallback(ITargetDescription description, IAsyncResult asyncResult)
        {
            ScanItem item = new ScanItem();
            item.Name = description.Name;
            // Addresses are kept without leading zeros, so expected addresses must be written the
            // same way to match.
            item.Address = description.Address.ToString(); //intentionally no leading zeros!

            _items.Add(item);
        }

        /// <summary>Callback for EnumDevices, invoked once when scanning is finished</summary>
        void OnEnumDevicesFinished(IAsyncResult asyncResult)
        {
            // Completions started with another state object are ignored.
            if (asyncResult.AsyncState != this)
            {
                return;
            }

            _dlg.DialogResult = DialogResult.OK;
        }

        private PleaseWaitForm _dlg;        //form to be displayed while during the scanning process
        private IGateway _gw;               //we need to connect while scanning
        private bool _bDisconnectGateway;   //if we connected to an unconnected gateway, we have to disconnect
        private List<ScanItem> _items = new List<ScanItem>();   //buffer for scanned devices
    }
}
