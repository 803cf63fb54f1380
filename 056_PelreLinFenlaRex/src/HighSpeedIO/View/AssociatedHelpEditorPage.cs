/*
 * Connects a WinForms editor page to the online help of the high-speed I/O configuration. The help
 * URLs are looked up in the config by this page's PageIdentifier, and the single-URL form takes
 * the first of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    public class AssociatedHelpEditorPage : UserControl, IHasAssociatedOnlineHelpTopic2, IHasAssociatedOnlineHelpTopic, IEditorPageAppearance
    {
        private readonly IHighSpeedIOConfig _highSpeedIoCfg;

        public AssociatedHelpEditorPage(IHighSpeedIOConfig highSpeedIOCfg)
        {
            _highSpeedIoCfg = highSpeedIOCfg;
        }

        /// <summary>
        /// The base class returns an empty identifier. Subclasses override it so that the config
        /// lookup selects their own help topics.
        /// </summary>
        public virtual string PageIdentifier
        {
            get { return string.Empty; }
        }

        public virtual string GetOnlineHelpKeyword()
        {
            // for upward compatability
            return null;
        }

        /// <summary>
        /// Returns null when the URL list is null, and also when the list is empty.
        /// </summary>
        public virtual string GetOnlineHelpUrl()
        {
            IEnumerable<string> urls = this.GetOnlineHelpUrls();
            if (urls == null)
            {
                return null;
            }
            
            return urls.FirstOrDefault();
        }

        public virtual IEnumerable<string> GetOnlineHelpUrls()
        {
            if (_highSpeedIoCfg == null)
            {
                return null;
            }

            return _highSpeedIoCfg.GetOnlineHelpUrls(PageIdentifier);
        }
    }
}
