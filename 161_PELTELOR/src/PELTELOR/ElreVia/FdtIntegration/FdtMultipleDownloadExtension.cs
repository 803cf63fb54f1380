/*
 * Offers FDT parameter download as extra entries of a multiple download. The provider creates one
 * extension per root node of the topology of each open frame project. Each extension triggers the
 * DTM parameter download for its object GUID when the download runs, while its check, build and
 * connection test steps do nothing.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using OEMFDTContainer.Runtime;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using Fdt.Communication;
using Fdt.Types;

namespace PELTELOR.ElreVia.FdtIntegration
{
    [TypeGuid("{B57B5907-CFD0-4d6b-9C72-CE0EF4C236CB}")]
    public class FdtMultipleDownloadExtensionProvider : IMultipleDownloadExtensionProvider
    {
        #region IMultipleDownloadExtensionProvider Members

        public string Name
        {
            get
            {
                return "fdt";
            }
        }

        /// <summary>
        /// Each root node is wrapped in its own try. A node whose channel ID is not a GUID, whose
        /// cast fails or whose ID is missing from DtmIdDictionary is skipped without affecting the
        /// others.
        /// </summary>
        public IMultipleDownloadExtension[] GetExtensions()
        {
            List<IMultipleDownloadExtension> extensions = new List<IMultipleDownloadExtension>();

            // for each opened fdt project 
            foreach (IFrameProject frame in FdtIntegration.Singleton.FrameProjectList.Values)
            {
                // iterate over the topology nodes
                foreach (ITopologyNode node in frame.Topology.RootNodes)
                {
                    try
                    {
                        // new communication channel
                        if (node is ICommChannelNode)
                        {
                            // Channel nodes are added only when an object with the channel ID
                            // exists in the FDT project.
                            Guid stGuid = new Guid(((ICommChannelNode)node).ChannelID);
                            if (APEnvironment.ObjectMgr.ExistsObject(FdtIntegration.Singleton.FdtProjectHandle, stGuid))
                            {
                                extensions.Add(new FdtMultipleDownloadExtension(stGuid, this));
                            }
                        }

                        // add DTM --> legacy communication channel at root position
                        else
                        {
                            // Any other root node is taken as a DTM node and mapped through
                            // DtmIdDictionary from its NodeID to an object GUID.
                            extensions.Add(new FdtMultipleDownloadExtension(FdtIntegration.Singleton.DtmIdDictionary[((IDTMTopologyNode)node).NodeID], this));
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return extensions.ToArray();
        }

        #endregion
    }


    public class FdtMultipleDownloadExtension : IMultipleDownloadExtension
    {

        #region private attributes

        private IMultipleDownloadExtensionProvider _provider = null;
        private Guid _objectGuid = Guid.Empty;
        private string _stName = String.Empty;

        #endregion

        #region contructors

        /// <summary>
        /// The name ends with the first six characters of the GUID's string form in upper case; for
        /// a GUID starting "b57b5907" the suffix is "[ID:B57B59]".
        /// </summary>
        public FdtMultipleDownloadExtension(Guid objectGuid, IMultipleDownloadExtensionProvider provider)
        {
            this._objectGuid = objectGuid;
            this._provider = provider;
            // get the name of the DTM
            this._stName = FdtIntegration.Singleton.GetDtmDeviceTreeName(_objectGuid, false) + ":   " + Strings.AttachedDtms + " [ID:" + _objectGuid.ToString().Substring(0, 6).ToUpperInvariant() + "]";
        }

        #endregion

        #region IMultipleDownloadExtension Members

        public IMultipleDownloadExtensionProvider Provider
        {
            get { return this._provider; }
        }

        public string Name
        {
            get { return this._stName; }
        }

        /// <summary>
        /// The extension is never preselected for download.
        /// </summary>
        public bool Selected
        {
            get { return false; }
        }

        public void Check(IMultipleDownloadContext context)
        {
        }

        public void Build(IMultipleDownloadContext context)
        {
        }

        public void TestConnection(IMultipleDownloadContext context)
        {
        }

        /// <summary>
        /// Failure is reported by throwing FdtException rather than returning false; true is
        /// returned when TriggerDtmParameterDownload returns true.
        /// </summary>
        public bool PerformDownload(IMultipleDownloadContext context)
        {
            if (!FdtIntegration.Singleton.TriggerDtmParameterDownload(FdtIntegration.Singleton.FdtProjectHandle, _objectGuid, true))
            {
                throw new FdtException(Strings.ErrorParameterDownload + " " + Strings.CheckMessageView);
            }
            return true;
        }

        #endregion
    }
}
