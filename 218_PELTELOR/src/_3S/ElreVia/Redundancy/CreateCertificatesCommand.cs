/*
 * Exposes certificate creation as the redundancy batch command "redundancy createcertificates".
 * ExecuteBatch checks that exactly three arguments arrive and parses them as valid days, key
 * length and a SHA-2 flag. It then hands them to CreateNewSelfSignedCert on a new
 * CreateCertificates instance. A wrong count or type raises a batch exception before anything is
 * created.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{2D6BF955-9317-49C5-A906-4F3B1521239A}")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_edt_redundancy_settings_visualization.htm")]
    public class CreateCertificatesCommand : IStandardCommand
    {
        /// <summary>
        /// Token path under which the batch processor addresses this command; BatchCommand returns
        /// this same array, and the batch exceptions below quote it.
        /// </summary>
        private static readonly string[] BATCH_CMD = new string[] { "redundancy", "createcertificates" };
        public Guid Category
        {
            get { return RedundancyCommandCategory.TypeGuid; }
        }
        public string Name
        {
            get { return Redundancy.Properties.Resources.CommandCreateCert; }
        }

        public string Description
        {
            get { return Redundancy.Properties.Resources.CommandCreateCert; }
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
        /// Explicit interface implementation that returns no arguments, even though ExecuteBatch
        /// demands exactly three.
        /// </summary>
        string[] ICommand.CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // The count is checked before any indexing, so arguments[0] to arguments[2] below
            // cannot go out of range; for example, four arguments fail here with an expected count
            // of 3.
            if (arguments.Length > 3)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 3);
            }
            if (arguments.Length < 3)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 3);
            }
            uint validDays;
            // uint.TryParse rejects negatives and non-numbers, so "-1" or "abc" fails with
            // argument index 0, while "365" yields 365 days.
            if (!uint.TryParse(arguments[0], out validDays))
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(uint).ToString());
            }
            uint keyLength;
            if (!uint.TryParse(arguments[1], out keyLength))
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 1, typeof(uint).ToString());
            }
            bool useSha2;
            // bool.TryParse accepts "true" or "false" in any letter case; "1" or "yes" fails with
            // argument index 2.
            if (!bool.TryParse(arguments[2], out useSha2))
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 2, typeof(bool).ToString());
            }
            var certs = new VisuRedundancy.CreateCertificates();
            string tempPfxFile;
            // Key length is passed before valid days here, the reverse of the batch argument
            // order. The third parameter is passed as null, and the file path returned through the
            // out parameter is discarded.
            certs.CreateNewSelfSignedCert(keyLength, validDays, null, out tempPfxFile, useSha2);
        }
    }
}
