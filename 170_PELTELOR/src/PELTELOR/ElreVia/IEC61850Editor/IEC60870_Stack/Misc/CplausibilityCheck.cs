/*
 * Checks the loaded project and reports every problem in one error box. CheckProject first makes a
 * focused TextBox commit its edit, then runs the report, data-set, data-object and GOOSE checks in
 * turn; each appends a line to the shared _sMsgboxText and clears the shared result flag instead
 * of stopping. The tree view passed to the constructor supplies the server, logical device and
 * data-object nodes, while the global lists supply the report, data-set and GOOSE blocks. The
 * outcome is also stored in CGlobal.ExportHasError.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using System.Runtime.InteropServices;
using System.Threading;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc
{
    public class CplausibilityCheck
    {
        #region Import User32.dll
        /// <summary>
        /// Gets the Window Handle for the control which has the Input - Focus
        /// </summary>        
        [DllImport("user32.dll", EntryPoint = "GetFocus", CharSet = CharSet.Auto)]
        internal extern static IntPtr GetFocus();
        #endregion
        private TreeView _tvAuswahlTreeView;
        /// <summary>
        /// Holds one line per finding, each starting with "- " and ending in a carriage return;
        /// CheckProject empties it before the checks run.
        /// </summary>
        private string _sMsgboxText = "";

        public CplausibilityCheck(TreeView tvAuswahlTreeView)
        {
            _tvAuswahlTreeView = tvAuswahlTreeView;
        }

        #region Helper Functions
        /// <summary>
        /// Maps the native focus handle to its .NET control, returning null when nothing has focus.
        /// </summary>
        private Control GetFocusedControl()
        {
            Control focusedControl = null;
            // To get hold of the focused control:
            IntPtr focusedHandle = GetFocus();
            if (focusedHandle != IntPtr.Zero)
                // Note that if the focused Control is not a .Net control, 
                // then this will return null.
                focusedControl = Control.FromHandle(focusedHandle);
            return focusedControl;
        }
        #endregion


        /// <summary>
        /// plausibility check
        /// </summary>
        public bool CheckProject()
        {
            //Validate existing changed values in textboxes.
            //At first we switch focus to another control,
            //then focus back.

            var textBox = GetFocusedControl();
            // Tabbing away from a focused TextBox lets its leave and validation handlers run, and
            // two pump-and-sleep rounds give them time; if focus is still on the same box, the
            // check returns false without a message and without updating ExportHasError.
            if (textBox != null && textBox is TextBox)
            {
                //switch focus
                SendKeys.Send("{TAB}");
                Application.DoEvents();
                Thread.Sleep(250);
                Application.DoEvents();
                Thread.Sleep(250);
                var control = GetFocusedControl();
                if (textBox.Equals(control))
                    return false;
                //restore value
                textBox.Focus();
            }

            _sMsgboxText = "";
            // Starts true; any check that finds a problem sets it false, but all four checks still
            // run so every finding is listed.
            bool xReturn = true;

            //check reports
            CheckReports(ref xReturn);

            //check datasets
            CheckDataSets(ref xReturn);

            //check data objects
            CheckDataObjects(ref xReturn);

            //check gooses
            CheckGoose(ref xReturn);

            if (xReturn == false)
            {
                MessageBox.Show(_sMsgboxText, CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Stored even when true, so a passing run clears an earlier error.
            CGlobal.ExportHasError = !xReturn;

            return xReturn;
        }

        private void CheckReports(ref bool xReturn)
        {
            foreach (CreportBlock report in CGlobal.glReportBlock)
            {
                // A block without a data set is an error; "###" in the text is replaced by the
                // block name.
                if (report.sDataset == "")
                {
                    _sMsgboxText = _sMsgboxText + "- " + CXMLPrgDescription.GetElementText("sMsg_PlausibilityCheck_RCB").Replace("###",report.sName) + "\r";
                    xReturn = false;
                }
            }
        }

        private void CheckDataSets(ref bool xReturn)
        {
            foreach (CdataSet ds in CGlobal.glDataSet)
            {
                // An empty data set is flagged by name, and each entry is then checked separately,
                // so one data set can add several lines.
                if (ds.gaDataSetEntries.Count == 0)
                {
                    _sMsgboxText = _sMsgboxText + "- " + CXMLPrgDescription.GetElementText("sMsg_PlausibilityCheck_Dataset").Replace("###",ds.sName) + "\r";
                    xReturn = false;
                }

                foreach (CdataSetEntry entry in ds.gaDataSetEntries)
                {
                    // Entries must name the first logical device under the root node; while that
                    // node has no children, no entry is compared.
                    if (_tvAuswahlTreeView.Nodes[0].Nodes.Count >= 1 && entry.sLogicalDeviceName != _tvAuswahlTreeView.Nodes[0].Nodes[0].Text)
                    {
                        _sMsgboxText = _sMsgboxText + "- " + CXMLPrgDescription.GetElementText("sMsg_PlausibilityCheck_Dataset1").Replace("###",entry.sReferenceName) + "\r";
                        xReturn = false;
                    }
                }
            }
        }

        private void CheckGoose(ref bool xReturn)
        {
            foreach (CgooseBlock gse in CGlobal.glGooseBlock)
            {
                if (gse.sDataset == "")
                {
                    _sMsgboxText = _sMsgboxText + "- " + CXMLPrgDescription.GetElementText("sMsg_PlausibilityCheck_Goose").Replace("###",gse.sName) + "\r";
                    xReturn = false;
                }
            }

            bool hasError = false;
            // Checks every ordered pair of distinct subscriber blocks for a shared application ID
            // and GOOSE ID; the two breaks stop at the first clash, so subscribers G1 and G2
            // sharing both IDs give one line naming G1 then G2.
            foreach (CgooseBlock a in CGlobal.glGooseBlock)
            {
                foreach (CgooseBlock b in CGlobal.glGooseBlock)
                {
                    if (a != b)
                    {
                        if (a.xSubscriber && b.xSubscriber && a.sAppl_ID == b.sAppl_ID && a.sGooseID == b.sGooseID)
                        {
                            string message = CXMLPrgDescription.GetElementText("sMsg_PlausibilityCheck_Goose2").Replace("###1", a.sName);
                            message = message.Replace("###2", b.sName);
                            _sMsgboxText = _sMsgboxText + "- " + message + "\r";
                            xReturn = false;
                            hasError = true;
                            break;
                        }
                    }
                }
                if (hasError)
                    break;
            }

            // Requires the root node to be a CServer and its first child a ClogicalDevice;
            // otherwise the casts throw InvalidCastException.
            CServer server = (CServer)_tvAuswahlTreeView.Nodes[0];
            if (server.Nodes.Count > 0)
            {
                ClogicalDevice ld = (ClogicalDevice)server.Nodes[0];
                string str_dataX = server.Text + ld.Text;

                foreach (CgooseBlock gse in CGlobal.glGooseBlock)
                {
                    // Server name, device name, "/LLN0.GO." and block name must stay within 64
                    // characters; for example IED1 + LD0 + "/LLN0.GO." + Gcb01 gives 21 characters
                    // and passes.
                    string str_dataObjectReference = str_dataX + "/LLN0.GO." + gse.sName;
                    if (str_dataObjectReference.Length > 64)
                    {
                        string message = CXMLPrgDescription.GetElementText("sMsg_PlausibilityCheck_Goose3").Replace("###1", str_dataObjectReference);
                        message = message.Replace("###2", gse.sName);
                        _sMsgboxText = _sMsgboxText + "- " + message + "\r";
                        xReturn = false;
                    }
                }
            }

            foreach (CgooseBlock gse in CGlobal.glGooseBlock)
            {
                // A null or empty source MAC address is an error.
                if (string.IsNullOrEmpty(gse.sSrcMAC))
                {
                    string e = CXMLPrgDescription.GetElementText("sMsg_PlausibilityCheck_Goose4").Replace("###1", gse.sName);
                    _sMsgboxText = _sMsgboxText + "- " + e + "\r";
                    xReturn = false;
                }
            }

        }

        private void CheckDataObjects(ref bool xReturn)
        {
            foreach (TreeNode tnNode in _tvAuswahlTreeView.Nodes)
            {
                CheckNode(ref xReturn, tnNode);
            }
        }

        private void CheckNode(ref bool xReturn, TreeNode tnNode)
        {
            // A node whose runtime type name is exactly CdataObject and that has no children is an
            // error; a subclass with another type name is not matched.
            if (tnNode.GetType().Name == "CdataObject" && tnNode.Nodes.Count == 0)
            {
                CdataObject doObject = (CdataObject)tnNode;
                _sMsgboxText = _sMsgboxText + "- " + CXMLPrgDescription.GetElementText("sMsg_PlausibilityCheck_DOError").Replace("###",doObject.sFullName) + "\r";
                xReturn = false;
            }

            // Recurses into every child, so nodes at any depth under each root are checked.
            if (tnNode.Nodes.Count != 0)
            {
                foreach (TreeNode tnNode2 in tnNode.Nodes)
                {
                    CheckNode(ref xReturn, tnNode2);
                }
            }
        }

    }
}
