/*
 * Builds the FMMU parameter section of an EtherCAT device description from a parsed device. It
 * registers an "FMMU" struct type with eight components and adds a downloadable count parameter.
 * It then walks each FMMU entry of the device, picks the sync manager that entry maps to, and
 * emits FMMU struct parameters for it. Sync managers are matched by type name, by explicit sm/su
 * references on the FMMU, or by the control byte and PDO entries; when several match, the one with
 * the lowest hex start address is kept. Process-data lengths come from PDO entry bit sizes rounded
 * up to bytes, and all entry ids come from one shared counter. The method returns the last FMMU's
 * sm/su strings and the output/input sync manager counts, and it can also add a separate-SU flag
 * to the general section.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorEthercat;

using PELTELOR.ElreVia.Ethercat;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{7FCAC9A3-5A17-46B3-8519-BC2F1B0DA25E}")]
    public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter, IDeviceDescriptionConverter, IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// Iterates dev.sm, dev.fmmu, dev.rxpdo and dev.txpdo with foreach, so all four lists must
        /// be non-null. Every FMMU parameter goes into a new section on connector, while
        /// Generalsection only receives the optional separate-SU flag.
        /// </summary>
        internal void CreateFMMU(IBuilder3 builder, IBuilderConnector2 connector, IBuilderParameterSection Generalsection, ETCDevice dev, out string stSm, out string stSu, out int iSmOutputs, out int iSmInputs)
        {
            // Out parameters must be assigned on every path, and these values are what the caller
            // gets when dev.fmmu is empty. Otherwise the loop overwrites stSm and stSu per FMMU,
            // so only the last FMMU's values are returned.
            stSm = string.Empty;
            stSu = string.Empty;
            iSmOutputs = 0;
            iSmInputs = 0;


            IBuilderStringRef fmmuStringRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_FMMU, ETCConstants.ETC_PARAMETERSECTION_FMMU); ;
            // The count parameter and all FMMU entry parameters go into this section, kept apart
            // from the general section.
            IBuilderParameterSection FMMusection = connector.AddParameterSection(fmmuStringRef);

            // One shared display name for every FMMU entry parameter; the entries are told apart
            // only by their ids.
            IBuilderStringRef structsectionsStringRef = builder.AddStringRef(ETCConstants.LANG_E, "FMMU", "FMMU ");

            IBuilderStringRef mmuGlobstartadr = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, ETCConstants.ETC_NAME_MMU_GLOBSTARTADR);
            IBuilderStringRef mmuLength = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_LENGTH, ETCConstants.ETC_NAME_MMU_LENGTH);
            IBuilderStringRef mmuStartbit = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_STARTBIT, ETCConstants.ETC_NAME_MMU_STARTBIT);
            IBuilderStringRef mmuEndbit = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_ENDBIT, ETCConstants.ETC_NAME_MMU_ENDBIT);
            IBuilderStringRef mmuPhysbit = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, ETCConstants.ETC_NAME_MMU_PHYSSTARTADR);
            IBuilderStringRef mmuStartlogic = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, ETCConstants.ETC_NAME_MMU_LOGICALSTARTBIT);
            IBuilderStringRef mmuAccess = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_ACCESS, ETCConstants.ETC_NAME_MMU_ACCESS);
            IBuilderStringRef mmuFlags = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_FLAGS, ETCConstants.ETC_NAME_MMU_FLAGS);

            // The struct layout is two DWORDs, two UINTs and four BYTEs. Every FMMU value created
            // below fills these components by name, so the names must stay in step with this
            // definition.
            IBuilderStructType fmmuStruct = builder.AddStructType("FMMU");
            fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, PREFIX_STD_DWORD, null, mmuGlobstartadr).SetDescription(mmuGlobstartadr);
            fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_LENGTH, PREFIX_STD_UINT, null, mmuLength).SetDescription(mmuLength);
            fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_STARTBIT, PREFIX_STD_BYTE, null, mmuStartbit).SetDescription(mmuStartbit);
            fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_ENDBIT, PREFIX_STD_BYTE, null, mmuEndbit).SetDescription(mmuEndbit);
            fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, PREFIX_STD_UINT, null, mmuPhysbit).SetDescription(mmuPhysbit);
            fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, PREFIX_STD_BYTE, null, mmuStartlogic).SetDescription(mmuStartlogic);
            fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_ACCESS, PREFIX_STD_BYTE, null, mmuAccess).SetDescription(mmuAccess);
            fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_FLAGS, PREFIX_STD_DWORD, null, mmuFlags).SetDescription(mmuFlags);

            // iNum starts at the count parameter's id and is incremented before each FMMU entry is
            // added. The first entry therefore gets ETC_FMMUPARAADR + 1, and later entries follow
            // consecutively.
            uint iNum = ETCConstants.ETC_FMMUPARAADR;
            IBuilderStringRef Parafmmu = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_FMMUPARAADR, ETCConstants.ETC_NAME_FMMUPARAADR);
            IBuilderValueType vt = builder.CreateValueType(PREFIX_STD_DWORD);
            // The default is the device's declared FMMU count, not the number of entries this
            // method actually emits.
            vt.SetDefaultValue(dev.nNumberofFMMUs.ToString());
            IBuilderParameter FMMUadr = FMMusection.AddParameter((int)ETCConstants.ETC_FMMUPARAADR, PREFIX_STD_DWORD, (IBuilderStringRef)Parafmmu, (IBuilderValueType)vt);

            FMMUadr.SetAttributeDownload(true);
            FMMUadr.SetDescription(Parafmmu);
            // The counts match by suffix, so DYNAMICOUTPUTS and DYNAMICINPUTS are included. They
            // only decide whether the per-index search and the per-sync-manager sizing rules below
            // apply.
            foreach (ETCSM sma in dev.sm)
            {
                if (sma.sType.ToUpperInvariant().EndsWith("OUTPUTS"))
                    iSmOutputs++;
                if (sma.sType.ToUpperInvariant().EndsWith("INPUTS"))
                    iSmInputs++;

            }

            foreach (ETCFMMU fmmu in dev.fmmu)
            {
                //look for equal type

                ETCSM ssm = null;
                // ssm is reset for each FMMU and the references come from this FMMU alone. An FMMU
                // without sSm or sSu therefore falls back to type-based matching.
                stSm = string.Empty;
                stSu = string.Empty;
                if (!string.IsNullOrEmpty(fmmu.sSm))
                    stSm = fmmu.sSm;
                if (!string.IsNullOrEmpty(fmmu.sSu))
                    stSu = fmmu.sSu;
                // lauf tracks the zero-based index of sm in dev.sm. It is compared as a decimal
                // string against sSm and against PDO entry sDefault values.
                int lauf = 0;
                foreach (ETCSM sm in dev.sm)
                {
                    bool found = false;
                    if (!string.IsNullOrEmpty(fmmu.sType))
                    {
                        // && binds tighter than ||, so this is either an exact case-insensitive
                        // type match, or a first-two-letter match when sm is not a DYNAMIC type.
                        // For example, fmmu "MBoxState" and sm "MBoxOut" share the prefix "MB" and
                        // match.
                        if (sm.sType.ToUpperInvariant() == fmmu.sType.ToUpperInvariant() || sm.sType.ToUpperInvariant().Substring(0, 2) == fmmu.sType.ToUpperInvariant().Substring(0, 2) && !sm.sType.ToUpperInvariant().StartsWith("DYNAMIC"))
                        {
                            // Three cases follow: an sSu without an sSm, neither reference, or an
                            // explicit sSm index that must equal lauf.
                            if (string.IsNullOrEmpty(stSm))
                            {
                                if (!string.IsNullOrEmpty(stSu))
                                {

                                    int test;
                                    // Bit 0x4 of the hex control byte selects the rxpdo list,
                                    // otherwise txpdo is used; for example "64" is 0x64 and has
                                    // that bit set. A failed parse leaves test at 0, which selects
                                    // txpdo.
                                    int.TryParse(sm.sControlByte, System.Globalization.NumberStyles.HexNumber, null, out test);
                                    if ((test & 0x4) != 0)
                                    {
                                        foreach (RXTXPDO pdo in dev.rxpdo)
                                        {
                                            foreach (XMLPDOENTRY entry in pdo.Entry)
                                            {
                                                // An entry claims this sync manager when it belongs
                                                // to the same SU and its sDefault names this sync
                                                // manager's index.
                                                if (entry.sSU == stSu && entry.sDefault == lauf.ToString())
                                                {
                                                    found = true;
                                                }
                                            }

                                        }

                                        // A device with no rxpdo at all accepts the sync manager
                                        // on the SU reference alone; the txpdo branch below does
                                        // the same.
                                        if (!found && dev.rxpdo.Count == 0)
                                            found = true;
                                    }
                                    else
                                    {
                                        foreach (RXTXPDO pdo in dev.txpdo)
                                        {
                                            foreach (XMLPDOENTRY entry in pdo.Entry)
                                            {
                                                if (entry.sSU == stSu && entry.sDefault == lauf.ToString())
                                                {
                                                    found = true;
                                                }
                                            }
                                        }

                                        if (!found && dev.txpdo.Count == 0)
                                            found = true;
                                    }
                                }
                                else
                                {
                                    {
                                        // With a single FMMU no index search runs, and the type
                                        // match alone is accepted.
                                        if (dev.fmmu.Count > 1)
                                        {
                                            // With several output sync managers, the search starts
                                            // at this FMMU's position in dev.fmmu but indexes
                                            // dev.sm. This pairs the n-th FMMU with the first sync
                                            // manager of the same type at or after index n.
                                            // IndexOf returning -1 ends the loop at once.
                                            if (iSmOutputs > 1 && (fmmu.sType.ToUpperInvariant().EndsWith("OUTPUTS") || fmmu.sType.ToUpperInvariant().StartsWith("OUT")))
                                            {
                                                //search next fmmu
                                                for (int i = dev.fmmu.IndexOf(fmmu); i >= 0 && i < dev.sm.Count; i++)
                                                {
                                                    if (fmmu.sType.Equals((dev.sm[i] as ETCSM).sType, StringComparison.CurrentCultureIgnoreCase))
                                                    {
                                                        ssm = dev.sm[i] as ETCSM;
                                                        break;
                                                    }
                                                }
                                            }
                                            else if (iSmInputs > 1 && (fmmu.sType.ToUpperInvariant().EndsWith("INPUTS") || fmmu.sType.ToUpperInvariant().StartsWith("IN")))
                                            {
                                                //search next fmmu
                                                for (int i = dev.fmmu.IndexOf(fmmu); i >= 0 && i < dev.sm.Count; i++)
                                                {
                                                    // Same positional pairing for the input side,
                                                    // bounded by dev.sm.Count.
                                                    if (fmmu.sType.Equals((dev.sm[i] as ETCSM).sType, StringComparison.CurrentCultureIgnoreCase))
                                                    {
                                                        ssm = dev.sm[i] as ETCSM;
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // found is set even when the search left ssm null or
                                        // picked a different sync manager. The merge below then
                                        // compares that pick with the current sm.
                                        found = true;
                                    }
                                }
                            }
                            else if (stSm == lauf.ToString())
                            {
                                // With an explicit sSm, only the sync manager at that index is
                                // accepted, and only if the type check above passed.
                                found = true;
                            }
                        }
                    }
                    if (found)
                    {
                        // When several sync managers match, the one with the lower hex start
                        // address is kept. For example, ssm at "1100" (4352) against sm at "1000"
                        // (4096) makes ssm become sm. An unparsable address counts as 0 and so
                        // wins.
                        if (ssm != null)
                        {
                            int iStartSM;
                            int iStartFMMU;
                            int.TryParse(ssm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iStartSM);
                            int.TryParse(sm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iStartFMMU);

                            if (iStartSM > iStartFMMU)
                                ssm = sm;
                        }
                        else
                            ssm = sm;                        
                    }
                    // lauf must advance on every iteration, matched or not, to stay equal to sm's
                    // index.
                    lauf++;
                }
                // This fixed-value mailbox state entry is emitted whenever the flags match,
                // independent of which sync manager was chosen.
                if (dev.bhasMailboxState && fmmu.sType.ToUpperInvariant() == "MBOXSTATE")
                {
                    iNum++;
                    vt = builder.CreateValueType("FMMU");
                    vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, Convert.ToString(524288));
                    vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(1));
                    vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH, Convert.ToString(1));
                    vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_STARTBIT, Convert.ToString(0));
                    vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ENDBIT, Convert.ToString(0));
                    vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, Convert.ToString(2061)); //2061 =0x80D
                    vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, Convert.ToString(0));
                    vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_FLAGS, Convert.ToString(1));
                    FMMusection.AddParameter((int)iNum, "FMMU", structsectionsStringRef, vt);
                }
                // This generic entry covers sync manager types outside the listed mailbox and
                // process-data names. The comparisons are exact, so a type that merely ends with
                // OUTPUTS or INPUTS can also reach the process-data branch below.
                if (ssm != null)
                {
                    if (ssm.sType.ToUpperInvariant() != "MBOXSTATE" && ssm.sType.ToUpperInvariant() != "OUTPUTS" && ssm.sType.ToUpperInvariant() != "INPUTS" &&
                        ssm.sType.ToUpperInvariant() != "DYNAMICOUTPUTS" && ssm.sType.ToUpperInvariant() != "DYNAMICINPUTS" &&
                        ssm.sType.ToUpperInvariant() != "MBOXIN" && ssm.sType.ToUpperInvariant() != "MBOXOUT")
                    {
                        iNum++;
                        vt = builder.CreateValueType("FMMU");
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, Convert.ToString(0));
                        byte i;
                        // Access is 1 when bits 2 and 3 of the hex control byte are both clear,
                        // and 2 otherwise. For example, "22" is 0x22; shifted right by 2 gives 8,
                        // and 8 & 3 is 0, so access is 1. "26" gives 9 & 3 = 1, so access is 2. A
                        // failed parse yields 0, which gives access 1.
                        byte.TryParse(ssm.sControlByte, System.Globalization.NumberStyles.HexNumber, null, out i);
                        if ((((i >> 2) & 0x3) == 0))
                        {
                            vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(1));
                        }
                        else
                        {
                            vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(2));
                        }
                        // The length is copied verbatim from sDefaultSize, unlike the process-data
                        // branch, which computes it from bit sizes.
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH, ssm.sDefaultSize);
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_STARTBIT, Convert.ToString(0));
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ENDBIT, Convert.ToString(7));
                        int iadr;
                        // The hex start address is stored as decimal; a failed parse gives 0.
                        int.TryParse(ssm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iadr);

                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, Convert.ToString(iadr));
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, Convert.ToString(0));
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_FLAGS, Convert.ToString(1));
                        FMMusection.AddParameter((int)iNum, "FMMU", structsectionsStringRef, vt);
                    }
                }
                if (ssm != null)
                {
                    // && binds tighter than ||, so the null check on sStartAddress only guards the
                    // OUTPUTS case, and any type ending with INPUTS enters regardless.
                    if (ssm.sStartAddress != null && ssm.sType.ToUpperInvariant().EndsWith("OUTPUTS") || ssm.sType.ToUpperInvariant().EndsWith("INPUTS"))
                    {
                        iNum++;
                        vt = builder.CreateValueType("FMMU");
                        // The operational-only flag is carried from the FMMU to the matched sync
                        // manager; it is only set here, never cleared.
                        if (fmmu.bOpOnly)
                        {
                            ssm.bOpOnly = true;
                        }
                        // Outputs use the rxpdo list and access 2, inputs use the txpdo list and
                        // access 1, and each side has its own fixed global start address.
                        if (ssm.sType.ToUpperInvariant().EndsWith("OUTPUTS"))
                        {
                            vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, Convert.ToString(33554432));
                            vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(2));
                            int bitsize = 0;
                            // With a reference, the bit size is the sum of PDO entries whose
                            // sDefault equals sSm. Without an sSm, it sums entries of the same SU
                            // that have a non-empty sDefault. Entry sizes are parsed as decimal,
                            // and unparsable ones add 0.
                            if (!String.IsNullOrEmpty(stSm) || !String.IsNullOrEmpty(stSu))
                            {
                                foreach (RXTXPDO pdo in dev.rxpdo)
                                {
                                    foreach (XMLPDOENTRY entry in pdo.Entry)
                                    {
                                        if (entry.sDefault == stSm || String.IsNullOrEmpty(stSm) && entry.sSU == stSu && !String.IsNullOrEmpty(entry.sDefault))
                                        {
                                            int tmp;
                                            int.TryParse(entry.sSize, out tmp);
                                            bitsize += tmp;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without references and with several output sync managers, each
                                // one is sized separately: sDefaultSize is read as bytes and
                                // turned into bits, otherwise its PDO entries are summed. With one
                                // output sync manager, the device's default bit size is used.
                                if (iSmOutputs > 1)
                                {
                                    if (ssm.sDefaultSize != null)
                                    {
                                        // An unparsable sDefaultSize leaves bitsize at 0 instead
                                        // of falling back to the PDO sum.
                                        int.TryParse(ssm.sDefaultSize, out bitsize);
                                        bitsize *= 8;
                                    }
                                    else
                                    {
                                        // Only PDOs whose iSm is this sync manager's index count,
                                        // and within them only entries whose sDefault repeats that
                                        // index.
                                        int currentSm = dev.sm.IndexOf(ssm);
                                        foreach (RXTXPDO pdo in dev.rxpdo)
                                        {
                                            if (pdo.iSm == currentSm)
                                            {
                                                foreach (XMLPDOENTRY entry in pdo.Entry)
                                                {
                                                    if (entry.sDefault == pdo.iSm.ToString())
                                                    {
                                                        int tmp;
                                                        int.TryParse(entry.sSize, out tmp);
                                                        bitsize += tmp;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    bitsize = (int)dev.uidefaultOutputBitsize;
                                }
                            }

                            // Bits are rounded up to whole bytes: 12 bits gives (12 + 7) / 8 = 2,
                            // 16 bits gives 2, and 0 bits gives 0.
                            vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH, Convert.ToString((bitsize + 7) / 8));
                        }
                        else
                        {
                            // The input side mirrors the output computation, using txpdo,
                            // iSmInputs and uidefaultInputBitsize instead.
                            vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, Convert.ToString(16777216));
                            vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(1));
                            int bitsize = 0;
                            if (!String.IsNullOrEmpty(stSm) || !String.IsNullOrEmpty(stSu))
                            {
                                foreach (RXTXPDO pdo in dev.txpdo)
                                {
                                    foreach (XMLPDOENTRY entry in pdo.Entry)
                                    {
                                        if (entry.sDefault == stSm || String.IsNullOrEmpty(stSm) && entry.sSU == stSu && !String.IsNullOrEmpty(entry.sDefault))
                                        {
                                            int tmp;
                                            int.TryParse(entry.sSize, out tmp);
                                            bitsize += tmp;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (iSmInputs > 1)
                                {
                                    if (ssm.sDefaultSize != null)
                                    {
                                        int.TryParse(ssm.sDefaultSize, out bitsize);
                                        bitsize *= 8;
                                    }
                                    else
                                    {
                                        int currentSm = dev.sm.IndexOf(ssm);
                                        foreach (RXTXPDO pdo in dev.txpdo)
                                        {
                                            if (pdo.iSm == currentSm)
                                            {
                                                foreach (XMLPDOENTRY entry in pdo.Entry)
                                                {
                                                    if (entry.sDefault == pdo.iSm.ToString())
                                                    {
                                                        int tmp;
                                                        int.TryParse(entry.sSize, out tmp);
                                                        bitsize += tmp;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {

                                    bitsize = (int)dev.uidefaultInputBitsize;
                                }
                            }
                            vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH, Convert.ToString((bitsize + 7) / 8));
                        }
                        int iadr;
                        // Both process-data kinds share bit range 0 to 7, the decimal physical
                        // start address and flags 1; a failed address parse gives 0.
                        int.TryParse(ssm.sStartAddress, System.Globalization.NumberStyles.HexNumber, null, out iadr);
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_STARTBIT, Convert.ToString(0));

                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ENDBIT, Convert.ToString(7));
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, Convert.ToString(iadr));
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, Convert.ToString(0));
                        vt.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_FLAGS, Convert.ToString(1));
                        // This entry takes the next id after any mailbox state or generic entry
                        // added for the same FMMU, so one FMMU can yield several parameters.
                        FMMusection.AddParameter((int)iNum, "FMMU", structsectionsStringRef, vt);
                    }

                }


            }
            // The flag is added only when the device sets it, so the stored default is always
            // "TRUE" (Convert.ToString(true) upper-cased).
            if (dev.xSeparateSu)
            {
                IBuilderStringRef SeparateSulaber = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SEPARATESU, ETCConstants.ETC_NAME_SEPARATESU);
                vt = builder.CreateValueType(PREFIX_STD_BOOL);
                vt.SetDefaultValue(Convert.ToString(dev.xSeparateSu).ToUpperInvariant());
                IBuilderParameter par = Generalsection.AddParameter((int)ETCConstants.ETC_SEPARATESU, PREFIX_STD_BOOL, SeparateSulaber, vt);
                //One could consider moving the ETC_SEPARATESU out of the General section to avoid this workaround
                par.SetAttributeOfflineAccess(AccessRight.READONLY);
                // The flag stays read-only offline and is excluded from download.
                par.SetAttributeDownload(false);
            }



        }
    }
}
