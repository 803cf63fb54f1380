/*
 * Checks the safety network variable lists (NVLs) of one safety application before generation
 * continues, and reports each finding to the build message category. GreenProjectChecks collects
 * sender and receiver guids twice: once for the objects directly under the application and once
 * for the whole primary project. It then runs the sender passes and the receiver passes, which
 * compare the application's own objects against the project-wide lists. Each finding goes through
 * ShowGreenMsg, which raises the shared error or warning counter passed by ref, and is often
 * followed by ShowAdditionalInformation hints that point at the related object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.MessageOutput;

namespace PELTELOR.ElreVia.SafetyChecker
{
    /// <summary>
    /// Holds no state apart from one constant; the error and warning counts travel through the ref
    /// parameters of every check and helper.
    /// </summary>
    public static class GreenChecks
    {
        /// <summary>
        /// Category key under which the OEM customization switch for disabling these checks is
        /// looked up.
        /// </summary>
        private const string CSTCATEGORY_SAFETYCHECKER = "SafetyChecker";

        /// <summary>
        /// Returns true when generation may continue. That happens when the OEM switch disables the
        /// checks, or when no errors were counted and warnings are either not promoted or absent.
        /// Example: 0 errors, 2 warnings and WarningsAsErrors set gives false; the same counts with
        /// WarningsAsErrors clear give true.
        /// </summary>
        public static bool GreenProjectChecks(IMetaObjectStub mostApp, out int numWarnings, out int numErrors)
        {
            // Out parameters must be assigned before the early return below, so both counters
            // start at zero and stay zero when the checks are skipped.
            numWarnings = 0;
            numErrors = 0;

            // Both conditions must hold: the key must exist and be true. A missing key or a false
            // value lets all checks run.
            if (APEnvironment.Engine.OEMCustomization.HasValue(CSTCATEGORY_SAFETYCHECKER, "SafetyDisableNetVarChecks") && 
                APEnvironment.Engine.OEMCustomization.GetBoolValue(CSTCATEGORY_SAFETYCHECKER, "SafetyDisableNetVarChecks"))
                    return true;

            // create list of SNVLSndGuids and SNVLRecGuids within Safety Task
            List<Guid> glstSNVLSndGuidsSafetyTask = new List<Guid>();
            // The application's local lists hold only its direct sub-objects; these are the
            // objects that are checked and that receive the error messages.
            List<Guid> glstSNVLRecGuidsSafetyTask = new List<Guid>();
            // Each object is classified by whether its type is assignable to the sender or the
            // receiver checker interface. Because of the else-if, a type that fits both lands only
            // in the sender list.
            foreach (Guid objGuid in mostApp.SubObjectGuids)
            {
                // The stub lookup uses the application's project handle, because the sub-object
                // guids belong to that project.
                IMetaObjectStub checkMetaObj = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, objGuid);

                if (typeof(ISafetyNVLSndCheckerInformation).IsAssignableFrom(checkMetaObj.ObjectType))
                                glstSNVLSndGuidsSafetyTask.Add(objGuid);
                            else if (typeof(ISafetyNVLRecCheckerInformation).IsAssignableFrom(checkMetaObj.ObjectType))
                    glstSNVLRecGuidsSafetyTask.Add(objGuid);
            }

            // The project-wide lists also contain the application's own senders and receivers,
            // since every object of the primary project is scanned. These lists are the reference
            // set that local objects are compared against.
            List<Guid> glstSNVLSndGuids = new List<Guid>(); 
            List<Guid> glstSNVLRecGuids = new List<Guid>();            
            // The primary project is taken from the engine, not from mostApp, and its handle is
            // used for both the object enumeration and the stub lookups in this loop.
            int lPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] alObjects = APEnvironment.ObjectMgr.GetAllObjects(lPrimaryProjectHandle);
            foreach (Guid objGuid in alObjects)
            {
                IMetaObjectStub checkMetaObj = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(lPrimaryProjectHandle, objGuid);

                // The same sender-before-receiver classification as in the local loop is used, so
                // both sets of lists agree on how each object type is sorted.
                if (typeof(ISafetyNVLSndCheckerInformation).IsAssignableFrom(checkMetaObj.ObjectType))
                    glstSNVLSndGuids.Add(objGuid);
                else if (typeof(ISafetyNVLRecCheckerInformation).IsAssignableFrom(checkMetaObj.ObjectType))
                    glstSNVLRecGuids.Add(objGuid);
            }         
        
            // do checks
            try
            {
                // sender checks
                CheckSNVLSenders(mostApp, glstSNVLSndGuidsSafetyTask, glstSNVLSndGuids, glstSNVLRecGuids, ref numErrors, ref numWarnings);

                // receiver checks
                CheckSNVLReceivers(mostApp, glstSNVLRecGuidsSafetyTask, glstSNVLRecGuids, ref numErrors, ref numWarnings);
            }
            catch (Exception)
            {                
               // Any exception from either check group becomes one Failure message with code 1 at
               // no position. ShowGreenMsg counts Failure as an error, so the method then returns
               // false. Counts raised before the exception are kept.
               ShowGreenMsg(ErrorMessagesGreen.InternalError, Severity.Failure, mostApp.ProjectHandle, Guid.Empty, -1, 1,
                               ref numErrors, ref numWarnings);
            }

            // Errors are decided first; the warnings-as-errors setting only matters when the error
            // count is zero.
            if (numErrors > 0)
                return false;

            // Defaults to false, so warnings alone never stop generation unless the application
            // object says otherwise.
            bool bWarningsAsErrors = false;
            // If the application object does not implement ISafetyApplicationObject, the as-cast
            // yields null and the default false stays in force.
            ISafetyApplicationObject safetyApp = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, mostApp.ObjectGuid).Object as ISafetyApplicationObject;
            if (safetyApp != null)
                bWarningsAsErrors = safetyApp.CheckerParams.WarningsAsErrors;

            // Both conditions are needed: promotion has to be enabled and at least one warning has
            // to have been counted.
            if (bWarningsAsErrors && (numWarnings > 0))
                return false;

            // Reached with zero errors, and with zero warnings whenever promotion is on.
            return true; // continue generation            
        }

        #region network checks
        /// <summary>
        /// Runs seven independent passes over the application's senders. Each pass re-reads objects
        /// through ObjectMgr, and no pass depends on the result of another. A receiver belongs to a
        /// sender when its CIAssociatedSender equals the sender's object guid. Apart from the first
        /// and fourth passes, hints are given one per offending receiver, while the error is shown
        /// once per sender.
        /// </summary>
        private static void CheckSNVLSenders(IMetaObjectStub mostApp,
                                             List<Guid> senderGuids, List<Guid> allSndGuids, List<Guid> allRecGuids,
                                             ref int numErrors, ref int numWarnings)
        {
            // Pass 1 checks that the ident group is unique. Each local sender is compared with
            // every project-wide sender. Example: local senders A and B share a group, so A gets
            // one error with a hint to B, and B gets one error with a hint to A.
            foreach (Guid senderGuid in senderGuids)
            {
                ISafetyNVLSndCheckerInformation senderToCheck = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, senderGuid).Object;

                // Keeps the error to one per sender however many other senders clash, while each
                // clashing sender still adds its own hint.
                bool bGroupMsgAlreadyShown = false;
                foreach (Guid allSndGuid in allSndGuids)
                {
                    // Skips the sender itself by guid, because it is always present in the
                    // project-wide list too.
                    if (senderGuid != allSndGuid)
                    {
                        ISafetyNVLSndCheckerInformation secObj = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, allSndGuid).Object;
                        if (senderToCheck.CISNVLIdentGroup == secObj.CISNVLIdentGroup)
                        {
                            // Position of the first list ident entry of the checked sender. It is
                            // used for the error and also passed with every hint, even though each
                            // hint targets another sender object.
                            long lPosition = senderToCheck.GetPositionForNetVarItem(NVLPositions.ListOfIdents, 0);
                            if (!bGroupMsgAlreadyShown)
                            {
                                bGroupMsgAlreadyShown = true;
                                ShowGreenMsg(ErrorMessagesGreen.SndGroupOfListidentsNotUnique, Severity.Error, senderToCheck.CIMetaObject.ProjectHandle, senderToCheck.CIMetaObject.ObjectGuid, lPosition, 100,
                                             ref numErrors, ref numWarnings, senderToCheck.CISNVLIdentGroup);
                            }
                            ShowAdditionalInformation(ErrorMessagesGreen._seeNVLWithSameGroupNo, secObj.CIMetaObject.ProjectHandle, secObj.CIMetaObject.ObjectGuid, lPosition);
                        }

                    }
                }
            }

            // Pass 2 checks the receiver limit. It counts the project receivers that reference
            // this sender and reports one error at the moment the count first exceeds
            // CIMaxNumberOfReceivers.
            foreach (Guid senderGuid in senderGuids)
            {
                ISafetyNVLSndCheckerInformation senderToCheck = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, senderGuid).Object;
                int numReceivers = 0;

                foreach (Guid receiverGuid in allRecGuids)
                {
                    ISafetyNVLRecCheckerInformation recObj = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;
                    if (recObj.CIAssociatedSender == senderToCheck.CIMetaObject.ObjectGuid)
                    {
                        numReceivers++;
                        // Example: with a maximum of 2 and four associated receivers, the error
                        // fires at the third, and the break below stops the counting, so the
                        // fourth is never looked at.
                        if (numReceivers > senderToCheck.CIMaxNumberOfReceivers)
                        {
                            long lPosition = senderToCheck.GetPositionForNetVarItem(NVLPositions.ReceiverIdents);
                            ShowGreenMsg(ErrorMessagesGreen.SndCheckTooManyReceivers, Severity.Error, senderToCheck.CIMetaObject.ProjectHandle, senderToCheck.CIMetaObject.ObjectGuid, lPosition, 101,
                                         ref numErrors, ref numWarnings);
                            break;
                        }
                    }
                }
            }

            // Pass 3 checks port consistency. For each associated receiver, its first network
            // item's even list identifier is looked up among all sender items, and every match
            // whose port differs produces an error plus a hint to the receiver.
            foreach (Guid senderGuid in senderGuids)
            {
                ISafetyNVLSndCheckerInformation senderToCheck = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, senderGuid).Object;

                foreach (Guid receiverGuid in allRecGuids)
                {
                    ISafetyNVLRecCheckerInformation recObj = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;
                    // The first network item is read before the association test, so every
                    // receiver in the project is indexed here, not only those tied to this sender.
                    // An exception from an empty item list ends up in the catch of
                    // GreenProjectChecks.
                    INetVarNetworkConfigItemCheckerInformation recObj1stLstId = (INetVarNetworkConfigItemCheckerInformation)recObj.CISNVLNetworkItems[0];
                    if (recObj.CIAssociatedSender == senderToCheck.CIMetaObject.ObjectGuid)
                    {
                        for (int i = 0; i < senderToCheck.CISNVLNetworkItems.Count; i++)
                        {
                            INetVarNetworkConfigItemCheckerInformation sndObj = (INetVarNetworkConfigItemCheckerInformation)senderToCheck.CISNVLNetworkItems[i];
                            // Only the even identifier is used for matching. The odd identifier
                            // and the port only appear in the message arguments.
                            if (sndObj.CIAssociatedListIdent.CIListIdentifierEven == recObj1stLstId.CIAssociatedListIdent.CIListIdentifierEven)
                            {
                                if (sndObj.CIPort != recObj1stLstId.CIPort)
                                {
                                    long lPosition = senderToCheck.GetPositionForNetVarItem(NVLPositions.LstIdentsWithPorts, i);
                                    ShowGreenMsg(ErrorMessagesGreen.SndCheckPortMismatch, Severity.Error, senderToCheck.CIMetaObject.ProjectHandle, senderToCheck.CIMetaObject.ObjectGuid, lPosition, 102,
                                                ref numErrors, ref numWarnings, sndObj.CIPort, sndObj.CIAssociatedListIdent.CIListIdentifierEven, sndObj.CIAssociatedListIdent.CIListIdentifierOdd);
                                    // The receiver-side position is taken without an index, unlike
                                    // the sender-side position, which uses the item index i.
                                    long lPositionRec = recObj.GetPositionForNetVarItem(NVLPositions.LstIdentsWithPorts);
                                    ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, recObj.CIMetaObject.ProjectHandle, recObj.CIMetaObject.ObjectGuid, lPositionRec);
                                }
                            }
                        }
                    }
                }
            }

            // Pass 4 finds sender list idents that are claimed by more than one receiver. The
            // dictionary maps an even identifier to the first receiver that used it, and the list
            // collects every receiver to be named in hints. This pass does not filter by
            // CIAssociatedSender, so any project receiver whose first ident matches counts.
            List<Tuple<IMetaObject, string, string>> lstNVLsWithListidents = new List<Tuple<IMetaObject, string, string>>();
            Dictionary<string, Guid> dictForDoubleUseCheck = new Dictionary<string, Guid>();
            foreach (Guid senderGuid in senderGuids)
            {
                ISafetyNVLSndCheckerInformation senderToCheck = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, senderGuid).Object;
                bool bMsgIsShown = false;

                // Both collections hold per-sender state, so they are emptied before a sender's
                // items are scanned. Otherwise a receiver recorded for an earlier sender would
                // make the first match here look like a second use.
                dictForDoubleUseCheck.Clear();
                lstNVLsWithListidents.Clear();

                for (int i = 0; i < senderToCheck.CISNVLNetworkItems.Count; i++) 
                {
                    // Reset for each sender item, so the first recorded receiver is added to the
                    // hint list at most once per item index that has a duplicate.
                    bool bFirstNVLAdded = false;
                    foreach (Guid receiverGuid in allRecGuids)
                    {
                        ISafetyNVLRecCheckerInformation recObj = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;
                        INetVarNetworkConfigItemCheckerInformation recObj1stLstId = (INetVarNetworkConfigItemCheckerInformation)recObj.CISNVLNetworkItems[0];
                        INetVarNetworkConfigItemCheckerInformation sndObj = (INetVarNetworkConfigItemCheckerInformation)senderToCheck.CISNVLNetworkItems[i];

                        if (sndObj.CIAssociatedListIdent.CIListIdentifierEven == recObj1stLstId.CIAssociatedListIdent.CIListIdentifierEven)
                        {
                            // The first receiver seen for an identifier is only recorded. Every
                            // later receiver with the same identifier is a duplicate.
                            if (!dictForDoubleUseCheck.ContainsKey(recObj1stLstId.CIAssociatedListIdent.CIListIdentifierEven))
                            {
                                dictForDoubleUseCheck.Add(recObj1stLstId.CIAssociatedListIdent.CIListIdentifierEven, receiverGuid);
                            }
                            else // double usage detected
                            {
                                // The flag only marks that a duplicate was found; the error itself
                                // is emitted after all items have been scanned.
                                bMsgIsShown = true;
                                lstNVLsWithListidents.Add(new Tuple<IMetaObject, string, string>(recObj.CIMetaObject, sndObj.CIAssociatedListIdent.CIListIdentifierEven, sndObj.CIAssociatedListIdent.CIListIdentifierOdd));
                                // Example: receivers R1, R2 and R3 all match item 0. R1 is
                                // recorded; R2 adds R2 and then R1; R3 adds only R3. The hints
                                // therefore read R2, R1, R3.
                                if (!bFirstNVLAdded) 
                                {
                                    Guid RecObj;
                                    // This lookup always finds the key, because this branch is
                                    // reached only when ContainsKey returned true.
                                    dictForDoubleUseCheck.TryGetValue(recObj1stLstId.CIAssociatedListIdent.CIListIdentifierEven, out RecObj);
                                    ISafetyNVLRecCheckerInformation foundNVLRec = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, RecObj).Object;
                                    lstNVLsWithListidents.Add(new Tuple<IMetaObject, string, string>(foundNVLRec.CIMetaObject, sndObj.CIAssociatedListIdent.CIListIdentifierEven, sndObj.CIAssociatedListIdent.CIListIdentifierOdd));
                                    bFirstNVLAdded = true;
                                }
                            }
                        }
                    }
                }
                // Gives one error per sender and then one hint for each collected entry, all at
                // the sender's list ident position. Each hint carries the even and odd identifiers
                // that were stored with it.
                if (bMsgIsShown)
                {
                    long lPosition = senderToCheck.GetPositionForNetVarItem(NVLPositions.LstIdents);
                    ShowGreenMsg(ErrorMessagesGreen.SndCheckListidentsUsedMultipeTimes, Severity.Error, senderToCheck.CIMetaObject.ProjectHandle, senderToCheck.CIMetaObject.ObjectGuid, lPosition, 103,
                                ref numErrors, ref numWarnings);
                    foreach (Tuple<IMetaObject, string, string> lstOfFoundNVLsWithListidents in lstNVLsWithListidents)
                    {
                        IMetaObject metaObject1 = lstOfFoundNVLsWithListidents.Item1;
                        string st1 = lstOfFoundNVLsWithListidents.Item2;
                        string st2 = lstOfFoundNVLsWithListidents.Item3;
                        ShowAdditionalInformation(ErrorMessagesGreen._seeNVLWithListident, metaObject1.ProjectHandle, metaObject1.ObjectGuid, lPosition,
                                                             st1, st2);
                    }
                }

                // Clearing again after reporting leaves the collections empty whether or not the
                // next sender clears them first.
                dictForDoubleUseCheck.Clear();
                lstNVLsWithListidents.Clear();
            }

            // Pass 5 checks that each associated receiver points at an existing sender list ident.
            // A receiver whose first even identifier is empty, or is not found among the sender's
            // items, is reported. The error is shown once per sender, with a hint for each such
            // receiver.
            foreach (Guid senderGuid in senderGuids)
            {
                ISafetyNVLSndCheckerInformation senderToCheck = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, senderGuid).Object;
                bool bMsgIsShown = false;

                foreach (Guid receiverGuid in allRecGuids)
                {
                    ISafetyNVLRecCheckerInformation recObj = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;
                    INetVarNetworkConfigItemCheckerInformation recObj1stLstId = (INetVarNetworkConfigItemCheckerInformation)recObj.CISNVLNetworkItems[0];
                    if (recObj.CIAssociatedSender == senderToCheck.CIMetaObject.ObjectGuid)
                    {
                        // An empty identifier is reported directly, without searching the sender's
                        // items.
                        if (recObj1stLstId.CIAssociatedListIdent.CIListIdentifierEven == String.Empty)
                        {
                            long lPosition = senderToCheck.GetPositionForNetVarItem(NVLPositions.LstIdents);
                            if (!bMsgIsShown)
                            {
                                bMsgIsShown = true;
                                ShowGreenMsg(ErrorMessagesGreen.SndCheckNoValidListident, Severity.Error, senderToCheck.CIMetaObject.ProjectHandle, senderToCheck.CIMetaObject.ObjectGuid, lPosition, 104,
                                             ref numErrors, ref numWarnings);
                                
                            }
                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, recObj.CIMetaObject.ProjectHandle, recObj.CIMetaObject.ObjectGuid, lPosition);
                        }
                        else
                        {
                            // The search only sets the flag and does not stop early; any single
                            // match among the sender items is enough.
                            bool bListIdentFound = false;
                            for (int i = 0; i < senderToCheck.CISNVLNetworkItems.Count; i++)
                            {
                                INetVarNetworkConfigItemCheckerInformation sndObj = (INetVarNetworkConfigItemCheckerInformation)senderToCheck.CISNVLNetworkItems[i];
                                if (sndObj.CIAssociatedListIdent.CIListIdentifierEven == recObj1stLstId.CIAssociatedListIdent.CIListIdentifierEven)
                                {
                                    bListIdentFound = true;
                                }
                            }
                            if (!bListIdentFound)
                            {
                                long lPosition = senderToCheck.GetPositionForNetVarItem(NVLPositions.LstIdents);
                                if (!bMsgIsShown)
                                {
                                    bMsgIsShown = true;
                                    ShowGreenMsg(ErrorMessagesGreen.SndCheckNoValidListident, Severity.Error, senderToCheck.CIMetaObject.ProjectHandle, senderToCheck.CIMetaObject.ObjectGuid, lPosition, 104,
                                                 ref numErrors, ref numWarnings);
                                }
                                ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, recObj.CIMetaObject.ProjectHandle, recObj.CIMetaObject.ObjectGuid, lPosition);
                            }
                        }
                    }
                }
            }

            // Pass 6 checks that the sender's safety address equals that of every associated
            // receiver. The error is shown once per sender, and each mismatching receiver gets a
            // hint at its config name target position.
            foreach (Guid senderGuid in senderGuids)
            {
                ISafetyNVLSndCheckerInformation senderToCheck = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, senderGuid).Object;
                bool bMsgIsShown = false;

                foreach (Guid receiverGuid in allRecGuids)
                {
                    ISafetyNVLRecCheckerInformation recObj = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;
                    if (recObj.CIAssociatedSender == senderToCheck.CIMetaObject.ObjectGuid)
                    {
                        if (senderToCheck.CISafetyAddress != recObj.CISafetyAddress)
                        {
                            long lPosition = senderToCheck.GetPositionForNetVarItem(NVLPositions.SafetyAddress);
                            if (!bMsgIsShown)
                            {
                                bMsgIsShown = true;
                                ShowGreenMsg(ErrorMessagesGreen.SafetyAddressMismatch, Severity.Error, senderToCheck.CIMetaObject.ProjectHandle, senderToCheck.CIMetaObject.ObjectGuid, lPosition, 105,
                                             ref numErrors, ref numWarnings);
                            }
                            long lPositionRec = recObj.GetPositionForNetVarItem(NVLPositions.CfgNameTarget);
                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, recObj.CIMetaObject.ProjectHandle, recObj.CIMetaObject.ObjectGuid, lPositionRec);
                        }
                    }
                }
            }

            // IP address check of first listident of every receiver to sender
            foreach (Guid senderGuid in senderGuids)
            {
                ISafetyNVLSndCheckerInformation senderToCheck = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, senderGuid).Object;
                // The first associated receiver's IP address becomes the reference. Because an
                // empty string marks "no reference yet", a receiver with an empty IP leaves the
                // reference open, and the next associated receiver sets it.
                string stIpAddress = string.Empty;
                IMetaObject ipAddressFoundInNVL = null;
                // Limits the warning, and the hint that names the reference receiver, to one per
                // sender. Every differing receiver still gets its own hint.
                bool bWarningAlreadyShown = false;
                
                foreach (Guid receiverGuid in allRecGuids)
                {
                    ISafetyNVLRecCheckerInformation recObj = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;
                    INetVarNetworkConfigItemCheckerInformation receiver = (INetVarNetworkConfigItemCheckerInformation)recObj.CISNVLNetworkItems[0];
                    if (recObj.CIAssociatedSender == senderToCheck.CIMetaObject.ObjectGuid)
                    {
                        if (stIpAddress == string.Empty)
                        {
                            stIpAddress = receiver.CIIPAddress;
                            ipAddressFoundInNVL = recObj.CIMetaObject;
                        }
                        else
                        {
                            // Example: associated receivers with IPs X, X and Y give one warning
                            // (not an error), a hint for the first receiver with X, and a hint for
                            // the third with Y. The second adds nothing.
                            if (stIpAddress != receiver.CIIPAddress)
                            {
                                long lPosition = senderToCheck.GetPositionForNetVarItem(NVLPositions.RemoteDevice);
                                if (!bWarningAlreadyShown)
                                {
                                    bWarningAlreadyShown = true;
                                    ShowGreenMsg(ErrorMessagesGreen.SndCheckIPMismatch, Severity.Warning, senderToCheck.CIMetaObject.ProjectHandle, senderToCheck.CIMetaObject.ObjectGuid, lPosition, 106,
                                                ref numErrors, ref numWarnings);
                                    ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVLWithIP, ipAddressFoundInNVL.ProjectHandle, ipAddressFoundInNVL.ObjectGuid, lPosition,
                                                              stIpAddress);
                                }
                                ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVLWithIP, recObj.CIMetaObject.ProjectHandle, recObj.CIMetaObject.ObjectGuid, lPosition,
                                                          receiver.CIIPAddress);

                            }
                        }
                    }
                }
            }

            // Pass 7 compares declaration content hashes byte by byte between the sender and each
            // associated receiver. The error is shown once per sender, with a hint for each
            // mismatching receiver.
            foreach (Guid senderGuid in senderGuids)
            {
                ISafetyNVLSndCheckerInformation senderToCheck = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, senderGuid).Object;
                bool bCheckContentMsgAlreadyShown = false;

                foreach (Guid receiverGuid in allRecGuids)
                {
                    ISafetyNVLRecCheckerInformation recObj = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;
                    if (recObj.CIAssociatedSender == senderToCheck.CIMetaObject.ObjectGuid)
                    {
                        if (!CompareDeclContent(senderToCheck.CIContentHash, recObj.CIContentHash))
                        {
                            // The position comes from the receiver's CMDHReceiverLstIdent entry.
                            // It is used both for the error on the sender and for the hint on the
                            // receiver.
                            long lPosition = recObj.GetPositionForNetVarItem(NVLPositions.CMDHReceiverLstIdent);
                            if (!bCheckContentMsgAlreadyShown)
                            {
                                bCheckContentMsgAlreadyShown = true;
                                ShowGreenMsg(ErrorMessagesGreen.DeclarationContentMismatch, Severity.Error, senderToCheck.CIMetaObject.ProjectHandle, senderToCheck.CIMetaObject.ObjectGuid, lPosition, 107,
                                             ref numErrors, ref numWarnings);
                            }
                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, recObj.CIMetaObject.ProjectHandle, recObj.CIMetaObject.ObjectGuid, lPosition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs seven passes over the application's receivers. Pass 1 reports receivers whose
        /// associated sender is unset, missing, invalid or placed under the same parent. Most later
        /// passes proceed only in exactly the opposite case, so a receiver reported in pass 1 is
        /// skipped by them. The list ident conflict pass has no such gate.
        /// </summary>
        private static void CheckSNVLReceivers(IMetaObjectStub mostApp, List<Guid> receiverGuids, List<Guid> allRecGuids,
                                               ref int numErrors, ref int numWarnings)
        {
            foreach (Guid receiverGuid in receiverGuids)
            {
                ISafetyNVLRecCheckerInformation receiverToCheck = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;

                // Guid.Empty means no sender has been assigned. ExistsObject is checked before the
                // stub is fetched, and if either test fails the else branch reports the receiver.
                if ((receiverToCheck.CIAssociatedSender != Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender))
                {
                    IMetaObjectStub assocSenderMetaObjectStub = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender);

                    // Three causes lead to the same error code 200: no stub, an association the
                    // receiver object itself declares invalid, or a sender sharing the receiver's
                    // parent object.
                    if ((assocSenderMetaObjectStub == null) || !receiverToCheck.CIIsAssociatedSenderValid() ||
                        (receiverToCheck.CIMetaObject.ParentObjectGuid == assocSenderMetaObjectStub.ParentObjectGuid))
                    {
                        ShowGreenMsg(ErrorMessagesGreen.RecCheckSenderInvalid, Severity.Error, receiverToCheck.CIMetaObject.ProjectHandle, receiverToCheck.CIMetaObject.ObjectGuid, -1, 200,
                                       ref numErrors, ref numWarnings);
                        // Only the same-parent case adds a hint pointing to the sender. The other
                        // causes report the receiver alone.
                        if (receiverToCheck.CIMetaObject.ParentObjectGuid == assocSenderMetaObjectStub.ParentObjectGuid)
                        {
                            long lPositionSnd = receiverToCheck.GetPositionForNetVarItem(NVLPositions.CMDHReceiverLstIdent, 0);
                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, assocSenderMetaObjectStub.ProjectHandle, assocSenderMetaObjectStub.ObjectGuid, lPositionSnd);
                        }
                    }
                }
                else
                {
                    // Reached when no sender is assigned or the referenced object does not exist
                    // in the application's project.
                    ShowGreenMsg(ErrorMessagesGreen.RecCheckSenderInvalid, Severity.Error, receiverToCheck.CIMetaObject.ProjectHandle, receiverToCheck.CIMetaObject.ObjectGuid, -1, 200,
                                   ref numErrors, ref numWarnings);
                }
            }

            // Pass 2 requires the receiver's first even list identifier to occur exactly once
            // among the associated sender's items. Example: sender idents A, B, A with receiver
            // ident A give numFound 2 and an error; ident C gives 0 and an error too.
            foreach (Guid receiverGuid in receiverGuids)
            {
                ISafetyNVLRecCheckerInformation receiverToCheck = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;

                if ((receiverToCheck.CIAssociatedSender != Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender))
                {
                    IMetaObjectStub assocSenderMetaObjectStub = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender);

                    if ((assocSenderMetaObjectStub != null) && receiverToCheck.CIIsAssociatedSenderValid() &&
                        (receiverToCheck.CIMetaObject.ParentObjectGuid != assocSenderMetaObjectStub.ParentObjectGuid))
                    {
                        ISafetyNVLSndCheckerInformation assocSender = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(assocSenderMetaObjectStub.ProjectHandle, assocSenderMetaObjectStub.ObjectGuid).Object;
                        int numFound = 0;
                        string firstListIdent = ((INetVarNetworkConfigItemCheckerInformation)receiverToCheck.CISNVLNetworkItems[0]).CIAssociatedListIdent.CIListIdentifierEven;
                        for (int i = 0; i < assocSender.CISNVLNetworkItems.Count; i++)
                        {
                            INetVarNetworkConfigItemCheckerInformation sndObj = (INetVarNetworkConfigItemCheckerInformation)assocSender.CISNVLNetworkItems[i];
                            if (sndObj.CIAssociatedListIdent.CIListIdentifierEven == firstListIdent)
                            {
                                numFound++;
                            }
                        }

                        // Any count other than one is reported. Passes 3, 4 and 7 also require a
                        // count of one, so a receiver failing here gets no further findings from
                        // those passes.
                        if (numFound != 1)
                        {
                            long lPosition = receiverToCheck.GetPositionForNetVarItem(NVLPositions.LstIdents, 0);
                            ShowGreenMsg(ErrorMessagesGreen.RecCheckListidentsDoNotFitProvided, Severity.Error, receiverToCheck.CIMetaObject.ProjectHandle, receiverToCheck.CIMetaObject.ObjectGuid, lPosition, 201,
                                         ref numErrors, ref numWarnings);
                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, assocSender.CIMetaObject.ProjectHandle, assocSender.CIMetaObject.ObjectGuid, lPosition);
                        }
                    }
                }
            }

            // Pass 3 compares the port of the sender item that matches the receiver's first list
            // ident with the receiver's own first-item port, and reports a mismatch with code 202.
            foreach (Guid receiverGuid in receiverGuids)
            {
                ISafetyNVLRecCheckerInformation receiverToCheck = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;
                
                if ((receiverToCheck.CIAssociatedSender != Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender))
                {
                    IMetaObjectStub assocSenderMetaObjectStub = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender);

                    if ((assocSenderMetaObjectStub != null) && receiverToCheck.CIIsAssociatedSenderValid() &&
                        (receiverToCheck.CIMetaObject.ParentObjectGuid != assocSenderMetaObjectStub.ParentObjectGuid))
                    {
                        ISafetyNVLSndCheckerInformation assocSender = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(assocSenderMetaObjectStub.ProjectHandle, assocSenderMetaObjectStub.ObjectGuid).Object;
                        int numFound = 0;
                        bool bDiffRCInTaskFound = false;
                        string recType1 = string.Empty, recType2 = string.Empty;
                        string firstListIdent = ((INetVarNetworkConfigItemCheckerInformation)receiverToCheck.CISNVLNetworkItems[0]).CIAssociatedListIdent.CIListIdentifierEven;
                        for (int i = 0; i < assocSender.CISNVLNetworkItems.Count; i++)
                        {
                            INetVarNetworkConfigItemCheckerInformation sndObj = (INetVarNetworkConfigItemCheckerInformation)assocSender.CISNVLNetworkItems[i];
                            if (sndObj.CIAssociatedListIdent.CIListIdentifierEven == firstListIdent)
                            {
                                numFound++;
                                // Once a mismatch is seen, the flag stays set, and the loop stops
                                // right away. numFound therefore counts only the matches up to
                                // that point, so a differing port on the first of two matches
                                // still leaves numFound at 1.
                                bDiffRCInTaskFound = bDiffRCInTaskFound || (sndObj.CIPort != ((INetVarNetworkConfigItemCheckerInformation)receiverToCheck.CISNVLNetworkItems[0]).CIPort);
                                if (bDiffRCInTaskFound)
                                {
                                    recType1 = sndObj.CIPort;
                                    recType2 = ((INetVarNetworkConfigItemCheckerInformation)receiverToCheck.CISNVLNetworkItems[0]).CIPort;
                                    break;
                                }
                            }
                        }

                        // Both conditions are needed: with no differing port, or without a single
                        // counted match at the break, nothing is reported.
                        if ((numFound == 1) && (bDiffRCInTaskFound))
                        {
                            // The position is taken from the sender's first ports entry and is
                            // used for the error on the receiver and for the hint on the sender.
                            // The message carries the receiver's port and both of its identifiers.
                            long lPosition = assocSender.GetPositionForNetVarItem(NVLPositions.LstIdentsWithPorts, 0);
                            INetVarListIdentPairCheckerInformation lstIdent = ((INetVarNetworkConfigItemCheckerInformation)receiverToCheck.CISNVLNetworkItems[0]).CIAssociatedListIdent;
                            ShowGreenMsg(ErrorMessagesGreen.RecCheckPortMismatch, Severity.Error, receiverToCheck.CIMetaObject.ProjectHandle, receiverToCheck.CIMetaObject.ObjectGuid, lPosition, 202,
                                        ref numErrors, ref numWarnings, recType2, lstIdent.CIListIdentifierEven, lstIdent.CIListIdentifierOdd);
                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, assocSender.CIMetaObject.ProjectHandle, assocSender.CIMetaObject.ObjectGuid, lPosition);
                        }
                    }
                }
            }

            // Pass 4 checks declaration content against the associated sender. The hash comparison
            // runs only when the receiver's first ident matches exactly one sender item, which is
            // the same count as in pass 2.
            foreach (Guid receiverGuid in receiverGuids)
            {
                ISafetyNVLRecCheckerInformation receiverToCheck = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;

                if ((receiverToCheck.CIAssociatedSender != Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender))
                {
                    IMetaObjectStub assocSenderMetaObjectStub = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender);

                    if ((assocSenderMetaObjectStub != null) && receiverToCheck.CIIsAssociatedSenderValid() &&
                        (receiverToCheck.CIMetaObject.ParentObjectGuid != assocSenderMetaObjectStub.ParentObjectGuid))
                    {
                        ISafetyNVLSndCheckerInformation assocSender = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(assocSenderMetaObjectStub.ProjectHandle, assocSenderMetaObjectStub.ObjectGuid).Object;
                        int numFound = 0;
                        string firstListIdent = ((INetVarNetworkConfigItemCheckerInformation)receiverToCheck.CISNVLNetworkItems[0]).CIAssociatedListIdent.CIListIdentifierEven;
                        for (int i = 0; i < assocSender.CISNVLNetworkItems.Count; i++)
                        {
                            INetVarNetworkConfigItemCheckerInformation sndObj = (INetVarNetworkConfigItemCheckerInformation)assocSender.CISNVLNetworkItems[i];
                            if (sndObj.CIAssociatedListIdent.CIListIdentifierEven == firstListIdent)
                            {
                                numFound++;
                            }
                        }

                        if (numFound == 1)
                        {
                            // Argument order does not matter, because CompareDeclContent is
                            // symmetric in its two lists.
                            if (!CompareDeclContent(assocSender.CIContentHash, receiverToCheck.CIContentHash))
                            {
                                long lPosition = receiverToCheck.GetPositionForNetVarItem(NVLPositions.CMDHReceiverLstIdent);
                                ShowGreenMsg(ErrorMessagesGreen.DeclarationContentMismatch, Severity.Error, receiverToCheck.CIMetaObject.ProjectHandle, receiverToCheck.CIMetaObject.ObjectGuid, lPosition, 203,
                                             ref numErrors, ref numWarnings);
                                ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, assocSender.CIMetaObject.ProjectHandle, assocSender.CIMetaObject.ObjectGuid, lPosition);
                            }
                        }
                    }
                }
            }

            // Pass 5 checks list ident conflicts between receivers. A local receiver whose first
            // even identifier is non-empty is compared with every other project receiver, whatever
            // sender either one is tied to. Two local receivers that clash each report the other.
            foreach (Guid receiverGuid in receiverGuids)
            {
                ISafetyNVLRecCheckerInformation receiverToCheck = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;
                // This pass is not gated on a valid sender, so it reads item 0 of every local
                // receiver and of every other project receiver.
                INetVarNetworkConfigItemCheckerInformation rec1stLstId = (INetVarNetworkConfigItemCheckerInformation)receiverToCheck.CISNVLNetworkItems[0];

                // Receivers with an empty identifier are skipped here; an empty identifier would
                // otherwise match every other empty one.
                if (rec1stLstId.CIAssociatedListIdent.CIListIdentifierEven != string.Empty)
                {
                    bool bMsgIsShown = false;
                    foreach (Guid otherReceiverGuid in allRecGuids)
                    {
                        if (receiverGuid != otherReceiverGuid)
                        {
                            ISafetyNVLRecCheckerInformation otherRecObj = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, otherReceiverGuid).Object;
                            INetVarNetworkConfigItemCheckerInformation other1stLstId = (INetVarNetworkConfigItemCheckerInformation)otherRecObj.CISNVLNetworkItems[0];
                            if (rec1stLstId.CIAssociatedListIdent.CIListIdentifierEven == other1stLstId.CIAssociatedListIdent.CIListIdentifierEven)
                            {
                                long lPosition = receiverToCheck.GetPositionForNetVarItem(NVLPositions.LstIdents, 0);
                                // The error is shown once per receiver, naming its even and odd
                                // identifiers, and each clashing receiver gets its own hint.
                                if (!bMsgIsShown)
                                {
                                    bMsgIsShown = true;
                                    ShowGreenMsg(ErrorMessagesGreen.RecCheckListidentsInConflict, Severity.Error, receiverToCheck.CIMetaObject.ProjectHandle, receiverToCheck.CIMetaObject.ObjectGuid, lPosition, 204,
                                                 ref numErrors, ref numWarnings, rec1stLstId.CIAssociatedListIdent.CIListIdentifierEven, rec1stLstId.CIAssociatedListIdent.CIListIdentifierOdd);
                                }
                                ShowAdditionalInformation(ErrorMessagesGreen._seeNVLWithListident, otherRecObj.CIMetaObject.ProjectHandle, otherRecObj.CIMetaObject.ObjectGuid, lPosition,
                                                          rec1stLstId.CIAssociatedListIdent.CIListIdentifierEven, rec1stLstId.CIAssociatedListIdent.CIListIdentifierOdd);
                            }
                        }
                    }
                }
            }
                         
            // Pass 6 checks the safety address from the receiver's side. The error goes to the
            // receiver at its config name target position, and the hint to the sender at its
            // safety address position.
            foreach (Guid receiverGuid in receiverGuids)
            {
                ISafetyNVLRecCheckerInformation receiverToCheck = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;

                if ((receiverToCheck.CIAssociatedSender != Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender))
                {
                    IMetaObjectStub assocSenderMetaObjectStub = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender);

                    if ((assocSenderMetaObjectStub != null) && receiverToCheck.CIIsAssociatedSenderValid() &&
                        (receiverToCheck.CIMetaObject.ParentObjectGuid != assocSenderMetaObjectStub.ParentObjectGuid))
                    {
                        ISafetyNVLSndCheckerInformation assocSender = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(assocSenderMetaObjectStub.ProjectHandle, assocSenderMetaObjectStub.ObjectGuid).Object;
                        if (receiverToCheck.CISafetyAddress != assocSender.CISafetyAddress)
                        {
                            long lPosition = receiverToCheck.GetPositionForNetVarItem(NVLPositions.CfgNameTarget);
                            ShowGreenMsg(ErrorMessagesGreen.SafetyAddressMismatch, Severity.Error, receiverToCheck.CIMetaObject.ProjectHandle, receiverToCheck.CIMetaObject.ObjectGuid, lPosition, 205, 
                                         ref numErrors, ref numWarnings);
                            long lPositionSnd = assocSender.GetPositionForNetVarItem(NVLPositions.SafetyAddress);
                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, assocSender.CIMetaObject.ProjectHandle, assocSender.CIMetaObject.ObjectGuid, lPositionSnd);
                        }
                    }
                }
            }

            // Pass 7 checks the receiver limit from each receiver's side. Every local receiver
            // whose sender has more project receivers than CIMaxNumberOfReceivers reports once,
            // whether or not it is itself among the extra ones. Example: a maximum of 1 with two
            // local receivers on one sender gives an error on both.
            foreach (Guid receiverGuid in receiverGuids)
            {
                ISafetyNVLRecCheckerInformation receiverToCheck = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid).Object;

                if ((receiverToCheck.CIAssociatedSender != Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender))
                {
                    IMetaObjectStub assocSenderMetaObjectStub = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, receiverToCheck.CIAssociatedSender);

                    if ((assocSenderMetaObjectStub != null) && receiverToCheck.CIIsAssociatedSenderValid() &&
                        (receiverToCheck.CIMetaObject.ParentObjectGuid != assocSenderMetaObjectStub.ParentObjectGuid))
                    {
                        ISafetyNVLSndCheckerInformation assocSender = (ISafetyNVLSndCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(assocSenderMetaObjectStub.ProjectHandle, assocSenderMetaObjectStub.ObjectGuid).Object;
                        int numFound = 0;
                        string firstListIdent = ((INetVarNetworkConfigItemCheckerInformation)receiverToCheck.CISNVLNetworkItems[0]).CIAssociatedListIdent.CIListIdentifierEven;
                        for (int i = 0; i < assocSender.CISNVLNetworkItems.Count; i++)
                        {
                            INetVarNetworkConfigItemCheckerInformation sndObj = (INetVarNetworkConfigItemCheckerInformation)assocSender.CISNVLNetworkItems[i];
                            if (sndObj.CIAssociatedListIdent.CIListIdentifierEven == firstListIdent)
                            {
                                numFound++;
                            }
                        }

                        // Only receivers whose first ident matches exactly one sender item are
                        // counted against the limit here; pass 2 already reports the others.
                        if (numFound == 1)
                        {
                            int numFoundReceivers = 0;
                            foreach (Guid receiverGuid1 in allRecGuids)
                            {
                                ISafetyNVLRecCheckerInformation recObj = (ISafetyNVLRecCheckerInformation)APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, receiverGuid1).Object;
                                if (recObj.CIAssociatedSender == assocSender.CIMetaObject.ObjectGuid)
                                {
                                    numFoundReceivers++;
                                    if (numFoundReceivers > assocSender.CIMaxNumberOfReceivers)
                                    {
                                        long lPosition = receiverToCheck.GetPositionForNetVarItem(NVLPositions.CMDHReceiverLstIdent);
                                        ShowGreenMsg(ErrorMessagesGreen.RecCheckTooManyReceivers, Severity.Error, receiverToCheck.CIMetaObject.ProjectHandle, receiverToCheck.CIMetaObject.ObjectGuid, lPosition, 206,
                                                     ref numErrors, ref numWarnings);
                                        long lPositionSnd = assocSender.GetPositionForNetVarItem(NVLPositions.ReceiverIdents);
                                        ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, assocSender.CIMetaObject.ProjectHandle, assocSender.CIMetaObject.ObjectGuid, lPositionSnd);
                                        // Stops at the first excess, so each receiver adds at most
                                        // one error and one hint from this pass.
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }
        #endregion

        #region helper functions
        /// <summary>
        /// Failure and Error both raise nErrors and Warning raises nWarnings; any other severity is
        /// stored without being counted. stFmt is a composite format string filled from astArgs.
        /// errCode follows the calls in this class: 1 for an internal failure, 1xx for the sender
        /// passes and 2xx for the receiver passes.
        /// </summary>
        internal static void ShowGreenMsg(String stFmt, Severity level, int nProjectHandle, Guid objGuid, long nPosition, uint errCode,
                                              ref int nErrors, ref int nWarnings, params object[] astArgs)
        {
            switch (level)
            {
                case Severity.Failure:
                case Severity.Error:
                    ++nErrors;
                    break;
                case Severity.Warning:
                    ++nWarnings;
                    break;
            }

            // String.Format throws if stFmt refers to more placeholders than astArgs supplies.
            // Inside the checks, such an exception would reach the catch in GreenProjectChecks.
            String stMsg = String.Format(stFmt, astArgs);
            IMessage3 mes = new GreenMessage(level, nProjectHandle, objGuid, nPosition, stMsg, errCode);

            // Adds the message to the build category, so it appears with the other build output
            // for the given project, object and position.
            APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildCategory, mes);
        }

        /// <summary>
        /// Adds a hint that names a related object and position. Hints never touch the counters, so
        /// they cannot affect the result of GreenProjectChecks.
        /// </summary>
        internal static void ShowAdditionalInformation(String stFmt, int nProjectHandle, Guid objGuid, long nPosition, params object[] astArgs)
        {
            String stMsg = String.Format(stFmt, astArgs);
            IMessage mes = new AdditionalGreenMessage(nProjectHandle, objGuid, nPosition, stMsg);
            APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildCategory, mes);
        }

        /// <summary>
        /// Two lists are equal when they have the same length and the same byte at every index; two
        /// empty lists count as equal. Example: [1,2] against [1,2,0] fails on the count, and [1,2]
        /// against [1,3] fails at index 1.
        /// </summary>
        private static bool CompareDeclContent(List<byte> sndHash, List<byte> recHash)
        {
            // Checking the length first also keeps the index loop below within the bounds of
            // recHash.
            if (sndHash.Count != recHash.Count)
                return false;

            for (int count = 0; count < sndHash.Count; count++)
            {
                if (sndHash[count] != recHash[count])
                    return false;
            }

            return true;
        }
        #endregion
    }
}
