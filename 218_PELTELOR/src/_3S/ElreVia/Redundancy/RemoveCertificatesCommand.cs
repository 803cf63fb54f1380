/*
 * Exposes certificate removal as the batch command "redundancy removecertificates". ExecuteBatch
 * ignores its arguments and calls RemoveAllCert on a new CreateCertificates instance. It passes
 * null and discards the file path returned through the out parameter. The other members return
 * fixed metadata, and the command is always enabled and visible.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{CB6FCB27-521C-42AE-8824-E4C199651638}")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_edt_redundancy_settings_visualization.htm")]
    public class RemoveCertificatesCommand : IStandardCommand
    {
        /// <summary>
        /// Token path under which the batch processor addresses this command; BatchCommand returns
        /// it.
        /// </summary>
        private static readonly string[] BATCH_CMD = new string[] { "redundancy", "removecertificates" };
        public Guid Category
        {
            get { return RedundancyCommandCategory.TypeGuid; }
        }
        public string Name
        {
            get { return Redundancy.Properties.Resources.CommandRemoveCert; }
        }

        public string Description
        {
            get { return Redundancy.Properties.Resources.CommandRemoveCert; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_CMD; }
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public bool IsVisible(bool bContextMenu)
        {
            return true;
        }

        /// <summary>
        /// Returns no arguments, matching ExecuteBatch, which reads none.
        /// </summary>
        string[] ICommand.CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // No argument count is checked here, so any arguments, including a null array, are
            // accepted and ignored.
            var certs = new VisuRedundancy.CreateCertificates();
            string tempPfxFile;
            certs.RemoveAllCert(null, out tempPfxFile);
        }
    }
}
