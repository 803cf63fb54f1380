/*
 * Replaces the EtherCAT slave editor page's ShowAliasAddress with a version that sets the page's
 * identification controls from its stored parameters. The Harmony prefix wraps the instance with
 * EthercatSlaveEditorPageWrapper and, only when that succeeds, runs the replacement and skips the
 * original. The replacement reads the optional flag, identification mode, ADO and alias
 * parameters. When the device is optional and identification is still disabled, it picks a mode
 * from the editor's XML helper. It then sets radio buttons, visibility and numeric values, and
 * calls the page's EnableControls last. UiReadyPatcher is the exported patcher class built on
 * DIAPatcher.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

using HarmonyLib;

using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatSlaveEditorPagePatch
{
    /// <summary>
    /// This class contains all enums, constants and encodings related to ETC TASK
    /// </summary>
    public abstract class ETCConstants
    {
        /// <summary>
        /// Numeric values matter: the stored mode parameter is parsed as a byte and cast straight
        /// to this enum, so 2 selects ExplicitDeviceIdentification; a value such as 7 casts without
        /// error but matches no case of the switch in ShowAliasAddress.
        /// </summary>
        public enum ETC_IDENTIFICATION
        {
            None = 0,
            StationAlias = 1,
            ExplicitDeviceIdentification = 2,
            AdoDeviceIdentification = 3
        }
    }

    #region PATCHES

    [DiaAutoHarmonyPatch(
        "{1CC36A69-A6FF-46A1-A5CF-4E9657F7EE03}",
        "PELTELOR.ElreVia.Ethercat.EthercatSlaveEditorPage",
        "ShowAliasAddress")]
    public static class ShowAliasAddressPatch
    {
        /// <summary>
        /// Default ADO values used when the fallback picks explicit identification (308, 0x134) or
        /// station alias (18, 0x12); they end up in _numAdo after clamping to its range.
        /// </summary>
        private const ushort ADO_0X12 = 18;
        private const ushort ADO_0X134 = 308;

        /// <summary>
        /// Harmony passes the patched page as __instance; returning false skips the page's own
        /// ShowAliasAddress, while returning true lets it run for any instance the wrapper does not
        /// recognise.
        /// </summary>
        private static bool Prefix(object __instance)
        {
            if (EthercatSlaveEditorPageWrapper.IsEthercatSlaveEditorPage(__instance, out var o))
            {
                ShowAliasAddress(o);
                //run the original method?
                return false;
            }
            else
            {
                return true;
            }
        }

        private static void ShowAliasAddress(EthercatSlaveEditorPageWrapper editorPage)
        {
            if (editorPage.Editor != null)
            {
                // Every identification choice is locked while _bIsOnline is set; the explicit
                // button also needs HasIdentificationReg134 to be true, and the data-word button
                // needs a non-empty IdentificationAdo.
                editorPage._rbExplicitDevice.Enabled = editorPage.Editor.XmlHelper.HasIdentificationReg134 && !editorPage._bIsOnline;
                editorPage._rbDataWord.Enabled = !string.IsNullOrEmpty(editorPage.Editor.XmlHelper.IdentificationAdo) && !editorPage._bIsOnline;
                editorPage._rbStationAlias.Enabled = !editorPage._bIsOnline;

                var ethIdent = ETCConstants.ETC_IDENTIFICATION.None;
                ushort ado = 0;
                bool bOpt = false;

                IParameter p = editorPage.GetOptionalParameter(false);
                if (p != null)
                {
                    // A missing or unparsable value leaves bOpt false, because TryParse writes
                    // false on failure; the checkbox is only synced from the parameter while a
                    // reload is in progress.
                    bool.TryParse(p.Value, out bOpt);
                    if (editorPage._bReloadActive) editorPage._ckbOptional.Checked = bOpt;
                }

                p = editorPage.GetDeviceIdentModeParameter(false);
                if (p != null)
                {
                    byte val;
                    // On parse failure val is 0, which casts to ETC_IDENTIFICATION.None.
                    byte.TryParse(p.Value, out val);
                    ethIdent = (ETCConstants.ETC_IDENTIFICATION)val;
                }

                ado = 0;
                p = editorPage.GetDeviceIdentADOParameter(false);
                if (p != null)
                {
                    // Unparsable or out-of-range text (above 65535) leaves ado at 0.
                    ushort.TryParse(p.Value, out ado);
                }

                // For an optional device the alias panel is always shown and the disabled option
                // is greyed out; if that option is still checked, a mode is chosen from the XML
                // helper, preferring a non-empty IdentificationAdo, then HasIdentificationReg134,
                // then station alias.
                if (bOpt)
                {
                    // The page's reload flag is raised while radio buttons are checked from code
                    // and restored in finally, so its earlier value comes back even if a step
                    // throws.
                    var bReload = editorPage._bReloadActive;
                    try
                    {
                        editorPage._bReloadActive = true;
                        editorPage._panelStationAlias.Visible = true;
                        editorPage._rbIdentDisabled.Enabled = false;
                        if (editorPage._rbIdentDisabled.Checked)
                        {
                            var identAdo = editorPage.Editor.XmlHelper.IdentificationAdo;
                            if (!string.IsNullOrEmpty(identAdo))
                            {
                                editorPage._rbDataWord.Checked = true;
                                ethIdent = ETCConstants.ETC_IDENTIFICATION.AdoDeviceIdentification;
                                // Example: "#x1234" becomes "#X1234", then "1234", parsed as hex
                                // to 4660; text without #X such as "300" is parsed as decimal 300.
                                // A failed parse leaves ado at 0.
                                identAdo = identAdo.ToUpperInvariant();
                                if (identAdo.Contains("#X"))
                                {
                                    identAdo = identAdo.Replace("#X", "");
                                    ushort.TryParse(identAdo, NumberStyles.HexNumber, null, out ado);
                                }
                                else
                                {
                                    ushort.TryParse(identAdo, out ado);
                                }
                            }
                            else if (editorPage.Editor.XmlHelper.HasIdentificationReg134)
                            {
                                editorPage._rbExplicitDevice.Checked = true;
                                ethIdent = ETCConstants.ETC_IDENTIFICATION.ExplicitDeviceIdentification;
                                ado = ADO_0X134;
                            }
                            else
                            {
                                editorPage._rbStationAlias.Checked = true;
                                ethIdent = ETCConstants.ETC_IDENTIFICATION.StationAlias;
                                ado = ADO_0X12;
                            }
                        }
                    }
                    finally
                    {
                        editorPage._bReloadActive = bReload;
                    }
                }
                else
                {
                    //no device identification
                    editorPage._rbIdentDisabled.Enabled = !editorPage._bIsOnline;
                    // Without the optional flag, the disabled option follows the online state and
                    // the panel is shown only in expert mode.
                    if (editorPage._ckbExpert.Checked)
                    {
                        editorPage._panelStationAlias.Visible = true;
                    }
                    else
                    {
                        editorPage._panelStationAlias.Visible = false;
                    }
                }

                // Alias, mode and ADO controls are refreshed only when the panel is visible or
                // expert or optional mode is checked; otherwise they keep their current state.
                if (editorPage._panelStationAlias.Visible || editorPage._ckbExpert.Checked || editorPage._ckbOptional.Checked)
                {
                    ushort alias;
                    // A present alias parameter supplies the value and, through its Download flag,
                    // decides whether the alias field is editable; without it the field is
                    // disabled and the value of _numETCAdr is shown instead.
                    p = editorPage.GetDeviceIdentValueParameter(false);
                    if (p != null)
                    {
                        ushort.TryParse(p.Value, out alias);
                        editorPage._numStationAlias.Enabled = p.Download;
                    }
                    else
                    {
                        editorPage._numStationAlias.Enabled = false;
                        alias = (ushort)editorPage._numETCAdr.Value;
                    }

                    try
                    {
                        // Values outside the alias control's range are not written, and errors
                        // from the reflection setters are traced and ignored, so the rest of the
                        // refresh still runs.
                        if (alias >= editorPage._numStationAlias.Minimum &&
                            alias <= editorPage._numStationAlias.Maximum)
                        {
                            Reflection.SetProperty(editorPage._numericUpDownWarningStationAlias, "Value", (decimal)alias);
                            Reflection.SetProperty(editorPage._numericUpDownWarningStationAlias, "Text", alias.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                    }

                    // Station alias, explicit and ADO modes all enable the alias field, which
                    // overrides the Download-based setting above; only ADO mode makes _numAdo
                    // editable.
                    switch (ethIdent)
                    {
                        case ETCConstants.ETC_IDENTIFICATION.None:
                            editorPage._rbIdentDisabled.Checked = true;
                            editorPage._numAdo.Enabled = false;
                            editorPage._numAdo.ReadOnly = true;
                            editorPage._numStationAlias.Enabled = false;
                            break;
                        case ETCConstants.ETC_IDENTIFICATION.StationAlias:
                            editorPage._rbStationAlias.Checked = true;
                            editorPage._numAdo.Enabled = false;
                            editorPage._numAdo.ReadOnly = true;
                            editorPage._numStationAlias.Enabled = true;
                            break;
                        case ETCConstants.ETC_IDENTIFICATION.ExplicitDeviceIdentification:
                            editorPage._rbExplicitDevice.Checked = true;
                            editorPage._numAdo.Enabled = false;
                            editorPage._numAdo.ReadOnly = true;
                            editorPage._numStationAlias.Enabled = true;
                            break;
                        case ETCConstants.ETC_IDENTIFICATION.AdoDeviceIdentification:
                            editorPage._rbDataWord.Checked = true;
                            editorPage._numAdo.Enabled = true;
                            editorPage._numAdo.ReadOnly = false;
                            editorPage._numStationAlias.Enabled = true;
                            break;
                    }

                    // ado is clamped into _numAdo's range before assignment, since NumericUpDown
                    // rejects out-of-range values; for example, 0 becomes the control's Minimum
                    // when that is above 0.
                    if (!editorPage._rbIdentDisabled.Checked)
                    {
                        ado = Math.Min(ado, (ushort)editorPage._numAdo.Maximum);
                        ado = Math.Max(ado, (ushort)editorPage._numAdo.Minimum);
                        editorPage._numAdo.Value = ado;
                    }
                }

                // The EEPROM button and actual-address fields appear only when the panel is shown
                // and the editor reports online; the button also needs the page's own online flag
                // and station alias mode.
                if (editorPage._panelStationAlias.Visible && editorPage.Editor != null && editorPage.Editor.IsOnline)
                {
                    editorPage._btWriteEEprom.Visible = editorPage._bIsOnline && editorPage._rbStationAlias.Checked;
                    editorPage._lblActualAddress.Visible = true;
                    editorPage._tbActualAddress.Visible = true;
                }
                else
                {
                    editorPage._btWriteEEprom.Visible = false;
                    editorPage._lblActualAddress.Visible = false;
                    editorPage._tbActualAddress.Visible = false;
                }

                // The page's EnableControls runs last so it sees every flag and check state set
                // above.
                editorPage.EnableControls();
            }
        }
    }
    #endregion PATCHES

    #region PATCHER

    /// <summary>
    /// A "Patcher" class which gathers the patches and execute them
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{16CC27FF-1DA0-4400-873F-9DB62680210C}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        /// <summary>
        /// Passes EventId.OnLoadComplete to the DIAPatcher base; the class is exported through MEF
        /// as an IDIAPatcher.
        /// </summary>
        public UiReadyPatcher() : base(EventId.OnLoadComplete)
        {
        }
    }

    #endregion PATCHER
}
