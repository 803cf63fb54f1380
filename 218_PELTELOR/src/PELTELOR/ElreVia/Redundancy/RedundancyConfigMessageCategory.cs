/*
 * Message category for redundancy configuration messages, showing the redundancy icon and the
 * editor name from the resources.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Redundancy.Properties;
using System.Drawing;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{242DC83A-D550-4E12-A090-0BE9B91A69EC}")]
    public class RedundancyConfigMessageCategory: PELTELOR.ElreVia.Core.Messages.IMessageCategory
    {
        /// <summary>
        /// Shared instance to pass wherever an IMessageCategory is needed, instead of creating new
        /// ones.
        /// </summary>
        public static readonly PELTELOR.ElreVia.Core.Messages.IMessageCategory Singleton = new RedundancyConfigMessageCategory();

        public Icon Icon
        {
            get 
            {
                return Resources.RedundancyIconSmall;
            }
        }

        public string Text
        {
            get
            {
                return Resources.RedundancyEditorName;
            }
        }
    }
}
