/*
 * Shows the certificates of two PLCs side by side in two read-only grids, one grid per controller.
 * The constructor builds identical column sets bound to CertificateItem properties and loads three
 * status icons. The Shown handler gets and connects the two online devices and fills each
 * BindingList through PopulateCertList, which the matching checkbox calls again on toggle.
 * FormClosing hands both devices and their connection handles to Helper for disconnecting. One
 * shared painting handler colors each NotAfter cell from a hidden status column, and selections
 * are cleared as soon as they are made.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    public partial class ViewCertificates : Form
    {
        #region Fields
        /// <summary>
        /// These column names are used both for binding and for looking up cells in the painting
        /// handler; the status column is hidden and only drives the NotAfter cell color.
        /// </summary>
        public const string COLUMN_NOTAFTER_STATUS = "NotAfterStatus";
        public const string COLUMN_NOTAFTER = "NotAfter";
        IOnlineDevice23 _onlineDevicePlc1;
        IOnlineDevice23 _onlineDevicePlc2;

        /// <summary>
        /// Row icons are indexed by trust level in PopulateCertList: 0 for Claimed, 1 for Active
        /// and 2 for any other level. The entries stay null if no X509 UI service is returned.
        /// </summary>
        Bitmap[] arrayImg = new Bitmap[3];
        BindingList<CertificateItem> certList1 = new BindingList<CertificateItem>();
        BindingList<CertificateItem> certList2 = new BindingList<CertificateItem>();
        BindingSource bindingSource1 = new BindingSource();
        BindingSource bindingSource2 = new BindingSource();

        /// <summary>
        /// Connection handles returned by Helper.ConnectDevice and passed back to
        /// Helper.DisconnectDevices when the form closes.
        /// </summary>
        object _connectObjectPlc1;
        object _connectObjectPlc2;
        /// <summary>
        /// Receives the error text of whichever Helper call ran last; each call overwrites it.
        /// </summary>
        string _errorTxt;
        #endregion

        #region constructor

        public ViewCertificates()
        {
            InitializeComponent();

            // init DataGridViews
            _dataGridView1.AutoGenerateColumns = false;
            _dataGridView1.AllowUserToAddRows = false;
            
            // columns (Icon, Information, Name, NotBefore, NotAfter, Thumbprint)

            DataGridViewImageColumn imgColumn = new DataGridViewImageColumn();
            // The columns are defined by hand, and each DataPropertyName is matched by name
            // against the bound CertificateItem properties.
            imgColumn.DataPropertyName = "Image";
            _dataGridView1.Columns.Add(imgColumn);

            DataGridViewColumn column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "Information";
            // The column Name is set equal to the property name so that cells can be addressed by
            // that string.
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertInformation;
            _dataGridView1.Columns.Add(column);

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "Name";
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertName;
            _dataGridView1.Columns.Add(column);

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "NotBefore";
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertNotBefore;
            _dataGridView1.Columns.Add(column);
            
            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = COLUMN_NOTAFTER;
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertNotAfter;
            _dataGridView1.Columns.Add(column);
            
            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = COLUMN_NOTAFTER_STATUS;
            // This hidden column carries the expiry status, which the painting handler reads
            // through COLUMN_NOTAFTER_STATUS to pick the NotAfter cell color.
            column.Name = COLUMN_NOTAFTER_STATUS;
            column.Visible = false;
            _dataGridView1.Columns.Add(column);
            
            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "Thumbprint";
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertThumbprint;
            _dataGridView1.Columns.Add(column);

            // adjust column widths
            _dataGridView1.AutoResizeColumns();
            
            //////////
            // init dataGridViews
            _dataGridView2.AutoGenerateColumns = false;
            // The second grid gets the same column layout as the first, so the shared painting
            // handler can address cells of either grid by the same names.
            _dataGridView2.AllowUserToAddRows = false;

            // columns (Icon, Information, Name, NotBefore, NotAfter, Thumbprint)

            imgColumn = new DataGridViewImageColumn();
            imgColumn.DataPropertyName = "Image";
            _dataGridView2.Columns.Add(imgColumn);

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "Information";
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertInformation;
            _dataGridView2.Columns.Add(column);

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "Name";
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertName;
            _dataGridView2.Columns.Add(column);

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "NotBefore";
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertNotBefore;
            _dataGridView2.Columns.Add(column);

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = COLUMN_NOTAFTER;
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertNotAfter;
            _dataGridView2.Columns.Add(column);

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = COLUMN_NOTAFTER_STATUS;
            column.Name = COLUMN_NOTAFTER_STATUS;
            column.Visible = false;
            _dataGridView2.Columns.Add(column);

            column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = "Thumbprint";
            column.Name = column.DataPropertyName;
            column.HeaderText = Properties.Resources.CertThumbprint;
            _dataGridView2.Columns.Add(column);

            // adjust column widths
            _dataGridView2.AutoResizeColumns();
            //////

            IX509UIService2 x509UIService = APEnvironment.CreateX509UIService();
            if (x509UIService != null)
            {
                arrayImg[0] = x509UIService.GetStaticBitmap(SecurityBitmapUsage.OpcServer);
                arrayImg[1] = x509UIService.GetStaticBitmap(SecurityBitmapUsage.Complete);
                arrayImg[2] = x509UIService.GetStaticBitmap(SecurityBitmapUsage.Incomplete);
            }
        }
        /// <summary>
        /// Runs after the form is visible; the wait cursor and DoEvents let it render before the
        /// device calls. Each grid is filled only when Helper.GetDevices returns false and that
        /// PLC's Helper.ConnectDevice also returns false.
        /// </summary>
        private void ViewCertificates_Shown(object sender, EventArgs e)
        {
            UseWaitCursor = true;
            Application.DoEvents();

            _dataGridView1.ClearSelection();
            _dataGridView2.ClearSelection();

            // Get Online-Devices
            if (!Helper.GetDevices(out _onlineDevicePlc1, out _onlineDevicePlc2, out _errorTxt))
            {
                // Connect Online-Devices
                if (!Helper.ConnectDevice(_onlineDevicePlc1, 1, out _connectObjectPlc1, out _errorTxt))
                {
                    // The list is bound to its grid only here; later repopulations clear and
                    // refill the same BindingList, so the binding stays in place.
                    PopulateCertList(_onlineDevicePlc1, certList1, OnlineX509TrustLevel.Claimed, _chkOnlyRedund1.Checked);        // show all Devices
                    bindingSource1.DataSource = certList1;
                    _dataGridView1.DataSource = bindingSource1;
                }
                else
                {
                    // When ConnectDevice returns true, this PLC's checkbox and grid are disabled
                    // and the grid stays unbound.
                    _chkOnlyRedund1.Enabled = false;
                    _dataGridView1.Enabled = false;
                }

                // The second PLC is connected regardless of the first result, so one grid can be
                // filled while the other is disabled.
                if (!Helper.ConnectDevice(_onlineDevicePlc2, 2, out _connectObjectPlc2, out _errorTxt))
                {
                    PopulateCertList(_onlineDevicePlc2, certList2, OnlineX509TrustLevel.Claimed, _chkOnlyRedund2.Checked);        // show all Devices
                    bindingSource2.DataSource = certList2;
                    _dataGridView2.DataSource = bindingSource2;
                }
                else
                {
                    _chkOnlyRedund2.Enabled = false;
                    _dataGridView2.Enabled = false;
                }
            }

            UseWaitCursor = false;
            Application.DoEvents();
        }

        /// <summary>
        /// Replaces the contents of certList with the device's certificates at the given trust
        /// level. When the device is not a certificate agent, the method returns without touching
        /// the list.
        /// </summary>
        private void PopulateCertList(IOnlineDevice23 onlineDevice, BindingList<CertificateItem> certList, OnlineX509TrustLevel trustLevel, bool onlyRedund)
        {
            IOnlineX509CertificateAgent certifAgent = onlineDevice as IOnlineX509CertificateAgent;
            if (certifAgent is IOnlineX509CertificateAgent)
            {
                string subject = string.Empty;
                // Filter "OID.1.2.840.113549.1.9.2=Redundancy@{0}"

                if (onlyRedund)
                {
                    string type, vendor, id;
                    ((IOnlineDevice11)onlineDevice).GetTargetIdent(out type, out vendor, out id);
                    // With the filter on, the expected subject is built from the device's target
                    // id; for example, an id of 42 gives "OID.1.2.840.113549.1.9.2=Redundancy@42".
                    subject = string.Format("OID.1.2.840.113549.1.9.2=Redundancy@{0}", id);
                }

                // Both lists are fetched before certList.Clear, so an exception in either call
                // leaves the previous rows in place.
                X509Certificate2Collection certificates = certifAgent.ListCerts(trustLevel, null);
                IList<IOnlineX509Scenario> scenarios = certifAgent.ListScenarios();
                certList.Clear();
                foreach (X509Certificate2 cert in certificates)
                {
                    bool bAdd;
                    string informationText = string.Empty;

                    // suppress certificate if not matched
                    bAdd = true;
                    
                    // if criteria are specified and there is a custom certificate, check the criteria for matching
                    if (cert is IX509CustomCertificate && scenarios != null && scenarios.Count > 0)
                    {
                        // For custom certificates: try to find out what they are used for
                        byte[] plcThumb = ((IX509CustomCertificate)cert).AccessPlcThumbprint();
                        // Looks for the scenario whose PLC thumbprint equals the certificate's.
                        // The component name is taken, then replaced by the scenario name when
                        // that is non-empty, and the first match ends the search. Non-custom
                        // certificates keep empty information text.
                        foreach (IOnlineX509Scenario x509Scenario in scenarios)
                        {
                            // IX509CustomCertificate: get thumbprint of certificate on plc
                            if (ArrayHelper.Equals(plcThumb, x509Scenario.AccessPlcThumbprint()))
                            {
                                // Thumbprint matches
                                informationText = x509Scenario.Component;
                                if(string.IsNullOrEmpty(x509Scenario.Name) == false)
                                {
                                    informationText = x509Scenario.Name;
                                    break;
                                }
                                break;
                            }
                        }
                    }

                    // username or component?
                    switch (informationText)
                    {
                        // Known component names are mapped to display text; for example,
                        // "CmpWebServer" becomes "Web Server". Scenario names and other components
                        // pass through unchanged.
                        case "CmpSecureChannel":
                            informationText = "Encrypted Communication";
                            break;
                        case "CmpOPCUAServer":
                            informationText = "OPC UA Server";
                            break;
                        case "CmpApp":
                            informationText = "Encrypted Application";
                            break;
                        case "CmpWebServer":
                            informationText = "Web Server";
                            break;
                        case "Redundancy":
                            informationText = "Redundancy";
                            break;
                    }
                    // With the filter on, a certificate with no identified use is kept only if its
                    // subject equals the built subject exactly, and one with any use other than
                    // "Redundancy" is dropped. With the filter off, every certificate is kept.
                    if (onlyRedund)
                    {
                        if (informationText == string.Empty)
                        {
                            if (cert.Subject != subject)
                            {
                                bAdd = false;
                            }
                        }
                        else if (informationText != "Redundancy")
                        {
                            bAdd = false;
                        }
                    }
                    
                    int index;
                    // The icon depends only on the trust level passed in, so all rows of one call
                    // share the same image; the callers here pass Claimed, which gives
                    // arrayImg[0].
                    switch (trustLevel)
                    {
                        case OnlineX509TrustLevel.Active:
                            index = 1;
                            break;
                        case OnlineX509TrustLevel.Claimed:
                            index = 0;
                            break;
                        default:
                            index = 2;
                            break;
                    }
                    if (bAdd)
                    {
                        CertificateItem certItem = new CertificateItem(cert, informationText, arrayImg[index]);
                        certList.Add(certItem);
                    }
                }
            }
        }
        #endregion

        #region events

        /// <summary>
        /// Repopulates only when the device exists and reports itself connected. Before Shown has
        /// obtained the device the field is null, so an early toggle changes nothing.
        /// </summary>
        private void _chkOnlyRedund1_CheckedChanged(object sender, EventArgs e)
        {
            if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
            {
                UseWaitCursor = true;
                Application.DoEvents();

                PopulateCertList(_onlineDevicePlc1, certList1, OnlineX509TrustLevel.Claimed, _chkOnlyRedund1.Checked);
                _dataGridView1.Refresh();

                UseWaitCursor = false;
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Works like the first checkbox handler, but on the second PLC's device, list and grid.
        /// </summary>
        private void _chkOnlyRedund2_CheckedChanged(object sender, EventArgs e)
        {
            if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
            {
                UseWaitCursor = true;
                Application.DoEvents();

                PopulateCertList(_onlineDevicePlc2, certList2, OnlineX509TrustLevel.Claimed, _chkOnlyRedund2.Checked);
                _dataGridView2.Refresh();

                UseWaitCursor = false;
                Application.DoEvents();
            }
        }

        private void _btnCancel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Passes both devices and connection handles to Helper.DisconnectDevices; any of them may
        /// still be null if Shown did not obtain them.
        /// </summary>
        private void ViewCertificates_FormClosing(object sender, FormClosingEventArgs e)
        {
            UseWaitCursor = true;
            Application.DoEvents();

            Helper.DisconnectDevices(_onlineDevicePlc1, _onlineDevicePlc2, _connectObjectPlc1, _connectObjectPlc2);

            UseWaitCursor = false;
            Application.DoEvents();
        }

        /// <summary>
        /// Clears any selection as soon as it is made, so no row stays highlighted.
        /// </summary>
        private void _dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            _dataGridView1.ClearSelection();
        }
        private void _dataGridView2_SelectionChanged(object sender, EventArgs e)
        {
            _dataGridView2.ClearSelection();
        }

        /// <summary>
        /// Shared by both grids: the grid is taken from sender, and on each cell paint event the
        /// NotAfter cell of every row is recolored from the hidden status value. A status of 1
        /// gives red, 2 gives yellow and any other number gives light green; rows where either
        /// value is null are left as they are.
        /// </summary>
        private void _dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            DataGridView dataGridView = sender == _dataGridView1 ? _dataGridView1 : _dataGridView2;
            for (int i = 0; i < dataGridView.Rows.Count; i++)
            {
                DataGridViewCell statusCell = dataGridView.Rows[i].Cells[COLUMN_NOTAFTER_STATUS];
                DataGridViewCell notAfterCell = dataGridView.Rows[i].Cells[COLUMN_NOTAFTER];
                if (statusCell.Value != null && notAfterCell.Value != null)
                {

                    switch (Convert.ToInt32(statusCell.Value))
                    {
                        case 1:
                            notAfterCell.Style.BackColor = Color.Red;
                            break;
                        case 2:
                            notAfterCell.Style.BackColor = Color.Yellow;
                            break;
                        default:
                            notAfterCell.Style.BackColor = Color.LightGreen;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Delegates to the first grid's handler, which uses sender to work on this grid.
        /// </summary>
        private void _dataGridView2_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // implemented with common cellpainting-event
            _dataGridView1_CellPainting(sender, e);
        }
        #endregion
    }
}
