/*
 * Base for the right settings writers: it holds the page control (null allowed), exposes the
 * shared log, and defaults Write to returning true without writing and FileName to null.
 */
using PelreLin.FenlaRex.Core.Interface.Services;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class ConfigWriter : IConfigWriter
    {
        protected Control Control { get; private set; }

        public ConfigWriter(Control control)
        {
            Control = control;
        }

        public virtual bool Write(string fileName)
        {
            return true;
        }

        /// <summary>
        /// Log实例
        /// </summary>
        protected ILogWrapper LogWrapper => APEnvironment.LogWrapper;

        /// <summary>
        /// The compound writer uses this as the file's name inside its temp folder and archive.
        /// </summary>
        public virtual string FileName { get; }
    }
}
