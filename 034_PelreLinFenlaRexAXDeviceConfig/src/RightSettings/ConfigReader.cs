/*
 * Base for the right settings readers: it holds the page control and rejects null, while Read
 * returns true without reading and FileName stays null unless a subclass overrides them.
 */
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class ConfigReader : IConfigReader
    {
        /// <summary>
        /// 获取私有域变量参数
        /// </summary>
        protected const System.Reflection.BindingFlags NON_PUBLIC_FIELDS_FLAGS = System.Reflection.BindingFlags.NonPublic;

        protected Control Control { get; private set; }

        public ConfigReader(Control control)
        {
            Control = control ?? throw new System.ArgumentNullException(nameof(control));
        }

        public virtual bool Read(string fileName)
        {
            return true;
        }

        public virtual string FileName { get; }
    }
}
