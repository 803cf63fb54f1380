/*
 * Creates messages bound to the primary project but to no object, passing the severity as an int
 * and zeros for the remaining base arguments, then maps each IMessage member explicitly onto the
 * base value of the same name.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class RedundancyConfigMessage : MessageStorageMessage, IMessage
    {
        public RedundancyConfigMessage( Severity sev, string stText )
                : base( ProjectHandleIntern, Guid.Empty, stText, (int)sev, 0, 0, 0 )
        {
        }

        /// <summary>
        /// The base stores the severity as an int, so it is cast back here.
        /// </summary>
        public Severity Severity => (Severity)SeverityInt;

        private static int ProjectHandleIntern
        {
            get
            {
                var projEn = APEnvironment.Engine.Projects;
                var primProject = projEn?.PrimaryProject;
                var primProject2 = primProject?.Handle;
                // If the projects collection or the primary project is missing, the null chain
                // ends in -1.
                return primProject2 == null ? -1 : primProject2.GetValueOrDefault();
            }
        }

        #region IMessage Member

        int IMessage.ProjectHandle => base.ProjectHandle;
        Guid IMessage.ObjectGuid => base.ObjectGuid;
        long IMessage.Position => base.Position;
        short IMessage.PositionOffset => base.PositionOffset;
        short IMessage.Length => base.Length;
        string IMessage.Text => base.Text;

        #endregion
    }

}
