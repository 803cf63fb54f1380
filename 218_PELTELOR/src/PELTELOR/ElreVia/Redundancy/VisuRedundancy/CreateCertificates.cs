/*
 * Creates or removes self-signed certificates on the two redundant PLCs, one after the other, and
 * reports each step through an optional progress callback. Both public operations follow the same
 * chain: get both devices, connect PLC 1, connect PLC 2, act on PLC 1, act on PLC 2 only if PLC 1
 * succeeded, then disconnect. An abort flag set by AbortCreateCert is checked before each step and
 * inside the creation polling loop, whose Application.DoEvents calls let UI events such as an
 * abort request run on the same thread. Before each creation, own certificates that stay valid at
 * least as long as the requested validity are deleted once the user confirms.
 */
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;



namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    public class CreateCertificates
    {
        /// <summary>
        /// Only ever set to true and never cleared, so after an abort every later call on this
        /// instance skips its steps and returns the aborted text.
        /// </summary>
        private bool _abortOperation;

        public CreateCertificates()
        {
        }

        /// <summary>
        /// Takes effect at the next flag check, for example the next poll in CreateCertOnDevice,
        /// which stays reachable because that loop pumps UI events.
        /// </summary>
        public void AbortCreateCert()
        {
            _abortOperation = true;
        }

        /// <summary>
        /// Returns true only if both PLCs got a new certificate. The helper calls let the chain
        /// continue on a false return; a true return stops it with their text in errorTxt. bRet
        /// stays false until PLC 1 succeeds and then takes PLC 2's result. forceRemoveOld answers
        /// the deletion question with Yes without showing a dialog.
        /// </summary>
        public bool CreateNewSelfSignedCert(uint certKeylength, uint certValidity, VisuRedundSettingsTabGeneral.SetNewtaskCallBack callback, out string errorTxt, bool forceRemoveOld)
        {
            bool bRet = false;
            IOnlineDevice23 onlineDevicePlc1 = null;
            IOnlineDevice23 onlineDevicePlc2 = null;
            object connection1 = null;
            object connection2 = null;

            errorTxt = string.Empty;
            SetNewTask(callback, Redundancy.Properties.Resources.ProgBarGetDev);
            if (!_abortOperation)
            {
                if (!Helper.GetDevices(out onlineDevicePlc1, out onlineDevicePlc2, out errorTxt))
                {
                    SetNewTask(callback, Redundancy.Properties.Resources.ProgBarConnPlc1);
                    if (!_abortOperation)
                    {
                        if (!Helper.ConnectDevice(onlineDevicePlc1, 1, out connection1, out errorTxt))
                        {
                            SetNewTask(callback, Redundancy.Properties.Resources.ProgBarConnPlc2);
                            if (!_abortOperation)
                            {
                                if (!Helper.ConnectDevice(onlineDevicePlc2, 2, out connection2, out errorTxt))
                                {
                                    SetNewTask(callback, Redundancy.Properties.Resources.ProgBarCreateCert1);
                                    if (!_abortOperation)
                                    {
                                        TestExistingCertificate(onlineDevicePlc1, certValidity, 1, forceRemoveOld);
                                        bRet = CreateCertOnDevice(onlineDevicePlc1, 1, certKeylength, certValidity, out errorTxt);
                                        if (bRet)
                                        {
                                            SetNewTask(callback, Redundancy.Properties.Resources.ProgBarCreateCert2);
                                            if (!_abortOperation)
                                            {
                                                TestExistingCertificate(onlineDevicePlc2, certValidity, 2, forceRemoveOld);
                                                bRet = CreateCertOnDevice(onlineDevicePlc2, 2, certKeylength, certValidity, out errorTxt);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Disconnect runs whenever the devices were obtained and no abort was
                    // requested, also after a failed connect or creation.
                    if (!_abortOperation)
                    {
                        SetNewTask(callback, Redundancy.Properties.Resources.ProgBarDiscDev);
                        Helper.DisconnectDevices(onlineDevicePlc1, onlineDevicePlc2, connection1, connection2);
                    }
                }
            }
            // An abort replaces any earlier error text, but bRet is returned as it stood.
            if (_abortOperation)
            {
                errorTxt = Redundancy.Properties.Resources.ErrorAborted;
            }
            return bRet;
        }

        /// <summary>
        /// Same chain as the creation, without the validity check. It returns true when neither PLC
        /// reported a removal error.
        /// </summary>
        public bool RemoveAllCert(VisuRedundSettingsTabGeneral.SetNewtaskCallBack callback, out string errorTxt)
        {
            bool bRet = false;
            IOnlineDevice23 onlineDevicePlc1 = null;
            IOnlineDevice23 onlineDevicePlc2 = null;
            object connection1 = null;
            object connection2 = null;
            errorTxt = string.Empty;
            SetNewTask(callback, Redundancy.Properties.Resources.ProgBarGetDev);
            if (!_abortOperation)
            {
                if (!Helper.GetDevices(out onlineDevicePlc1, out onlineDevicePlc2, out errorTxt))
                {
                    SetNewTask(callback, Redundancy.Properties.Resources.ProgBarConnPlc1);
                    if (!_abortOperation)
                    {
                        if (!Helper.ConnectDevice(onlineDevicePlc1, 1, out connection1, out errorTxt))
                        {
                            SetNewTask(callback, Redundancy.Properties.Resources.ProgBarConnPlc2);
                            if (!_abortOperation)
                            {
                                if (!Helper.ConnectDevice(onlineDevicePlc2, 2, out connection2, out errorTxt))
                                {
                                    SetNewTask(callback, Redundancy.Properties.Resources.ProgBarRemoveCert1);
                                    if (!_abortOperation)
                                    {
                                        bRet = RemoveCertOnDevice(onlineDevicePlc1, 1, out errorTxt);
                                        if (bRet)
                                        {
                                            SetNewTask(callback, Redundancy.Properties.Resources.ProgBarRemoveCert2);
                                            if (!_abortOperation)
                                            {
                                                bRet = RemoveCertOnDevice(onlineDevicePlc2, 2, out errorTxt);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (!_abortOperation)
                    {
                        SetNewTask(callback, Redundancy.Properties.Resources.ProgBarDiscDev);
                        Helper.DisconnectDevices(onlineDevicePlc1, onlineDevicePlc2, connection1, connection2);
                    }
                }
            }
            if (_abortOperation)
            {
                errorTxt = Redundancy.Properties.Resources.ErrorAborted;
            }
            return bRet;
        }

        /// <summary>
        /// Starts the creation and polls its state until it leaves CERT_UPLOADING; only CERT_OK
        /// counts as success and then the certificate is fetched by the new scenario's thumbprint.
        /// Without a certificate agent the result is false with an empty errorTxt.
        /// </summary>
        private bool CreateCertOnDevice(IOnlineDevice23 onlineDevicePlc, int plc, uint certKeylength, uint certValidity, out string errorTxt)
        {
            bool bRet = false;
            OnlineX509CertStates certState = 0;
            errorTxt = string.Empty;
            IOnlineX509CertificateAgent certAgent = onlineDevicePlc as IOnlineX509CertificateAgent;

            if (certAgent != null)
            {
                IOnlineX509Scenario scenario = Helper.GetScenario(certAgent);
                if (scenario != null)
                {
                    ushort certStat = certAgent.CreateSelfSignedCert(scenario.ID, certKeylength, certValidity, null);
                    // Only a value below 0xFFFF is polled, and the same value identifies the
                    // operation in CheckCertOperation.
                    if (certStat < 0xFFFF)
                    {
                        // The state is queried at most every 200 ms while the loop spins and pumps
                        // UI messages in between; an abort breaks out with the state still
                        // CERT_UPLOADING, which leads to the error text below.
                        DateTime lastAccessGetLabels = DateTime.Now;
                        TimeSpan maxDuration = new TimeSpan(0, 0, 0, 0, 200);

                        certState = OnlineX509CertStates.CERT_UPLOADING;

                        while (certState == OnlineX509CertStates.CERT_UPLOADING)
                        {
                            if ((DateTime.Now - lastAccessGetLabels) > maxDuration)
                            {
                                if (_abortOperation)
                                {
                                    break;
                                }
                                certState = certAgent.CheckCertOperation(certStat, OnlineX509Operation.CREATE_SELF_SIGNED, true);
                                lastAccessGetLabels = DateTime.Now;
                            }
                            Application.DoEvents();
                        }
                    }

                    if (certState == OnlineX509CertStates.CERT_OK)
                    {
                        // The scenario is fetched again after creation and its PLC thumbprint is
                        // used for the upload; the returned certificate is not kept.
                        scenario  = Helper.GetScenario(certAgent);
                        certAgent.UploadCert(scenario.AccessPlcThumbprint(), scenario.TrustLevel, null);
                        bRet = true;
                    }

                    else
                    {
                        errorTxt = string.Format(Redundancy.Properties.Resources.ErrorCreateCertificate, plc);
                    }
                }

                // Covers a missing scenario, where neither branch above set a message.
                if (!bRet && errorTxt.Length == 0)
                {
                    errorTxt = string.Format(Redundancy.Properties.Resources.ErrorCreateCertificate, plc);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Deletes the personal certificate named by the scenario's PLC thumbprint and repeats
        /// while deletions succeed, one certificate per pass. The loop ends when no thumbprint is
        /// left, the fetched certificate is not an IX509CustomCertificate, or a delete throws. Only
        /// the throw makes the result false, and a device without a certificate agent counts as
        /// success.
        /// </summary>
        private bool RemoveCertOnDevice(IOnlineDevice23 onlineDevicePlc, int plc, out string errorTxt)
        {
            bool bRet = true;
            errorTxt = string.Empty;
            IOnlineX509CertificateAgent certAgent = onlineDevicePlc as IOnlineX509CertificateAgent;

            if (certAgent != null)
            {
                bool isOwnCertRemoved = true;

                while (isOwnCertRemoved)
                {
                    isOwnCertRemoved = false;
                    IOnlineX509Scenario scenario = Helper.GetScenario(certAgent);
                    if (scenario != null && !string.IsNullOrEmpty(scenario.PlcThumbprint))
                    {
                        IX509CustomCertificate cert = (certAgent.UploadCert(scenario.AccessPlcThumbprint(), scenario.TrustLevel, null)) as IX509CustomCertificate;
                        if (cert != null)
                        {
                            try
                            {
                                certAgent.DeleteCert(cert.AccessPlcThumbprint(), OnlineX509TrustLevel.CERT_TRUST_PERSONAL, true, null);
                                isOwnCertRemoved = true;
                            }
                            catch
                            {
                                errorTxt = string.Format(Redundancy.Properties.Resources.ErrorRemoveCertificate, plc);
                                bRet = false;
                            }
                        }
                    }
                }
            }
            return bRet;
        }


        /// <summary>
        /// Deletes own certificates whose expiry date is on or after today plus certValidity days.
        /// Example: with certValidity 365 the threshold is one year from today; a certificate
        /// expiring in 400 days triggers the question, while one expiring in 100 days ends the
        /// check and stays. The question is asked at most once per call; after Yes, every following
        /// qualifying certificate is deleted without asking.
        /// </summary>
        private void TestExistingCertificate(IOnlineDevice23 onlineDevicePlc, uint certValidity, int plc, bool forceRemoveOld)
        {
            IOnlineX509CertificateAgent certAgent = onlineDevicePlc as IOnlineX509CertificateAgent;

            if (certAgent != null)
            {
                DialogResult answer = DialogResult.None;
                bool confirmYes = false;
                DateTime certDate = DateTime.Now;
                certDate = certDate.AddDays(certValidity);

                bool isOwnCertRemoved = true;

                while (isOwnCertRemoved)
                {
                    isOwnCertRemoved = false;
                    IOnlineX509Scenario scenario = Helper.GetScenario(certAgent);
                    if (scenario != null && !string.IsNullOrEmpty(scenario.PlcThumbprint))
                    {
                        X509Certificate2 cert = certAgent.UploadCert(scenario.AccessPlcThumbprint(), scenario.TrustLevel, null);
                        // Compares dates only, so the time of day does not matter.
                        if (cert.NotAfter.Date >= certDate.Date)
                        {
                            if (!confirmYes)
                            {
                                if (!forceRemoveOld)
                                {
                                    answer = MessageBox.Show(string.Format(Redundancy.Properties.Resources.ErrorCertCompliant, plc, Environment.NewLine, Environment.NewLine, Environment.NewLine),
                                        Redundancy.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                }
                                else
                                {
                                    answer = DialogResult.Yes;
                                }
                            }

                            // Either a Yes in this pass or a confirmation from an earlier pass
                            // allows the deletion.
                            if (answer == DialogResult.Yes | confirmYes)
                            {
                                confirmYes = true;
                                IX509CustomCertificate certCust = cert as IX509CustomCertificate;
                                if (certCust != null)
                                {
                                    try
                                    {
                                        certAgent.DeleteCert(certCust.AccessPlcThumbprint(), OnlineX509TrustLevel.CERT_TRUST_PERSONAL, true, null);
                                        isOwnCertRemoved = true;
                                    }
                                    catch
                                    {
                                        // A failed delete is reported but does not stop the
                                        // caller; the loop ends because isOwnCertRemoved stays
                                        // false.
                                        APEnvironment.MessageService.Error(PELTELOR.ElreVia.Redundancy.Properties.Resources.ErrorCertRemove, "CreateNewSelfSignedCert");
                                    }
                                }
                            }
                            else
                            {
                                // Declining keeps the certificate and ends the loop; the caller
                                // still goes on to create a new certificate.
                                MessageBox.Show(PELTELOR.ElreVia.Redundancy.Properties.Resources.ErrorCertCompliant2,
                                    PELTELOR.ElreVia.Redundancy.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null callback is accepted, and the progress text is then not reported.
        /// </summary>
        private void SetNewTask(VisuRedundSettingsTabGeneral.SetNewtaskCallBack callback, string task)
        {
            if (callback != null)
            {
                callback(task);
            }
        }

    }
}
