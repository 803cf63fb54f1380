/*
 * Saves the device rights management object, read from the page's private field, as an indented
 * XML document. Write returns false and creates no file when there are no top-level objects. Any
 * exception, including one from a missing rights object, is logged and also gives false.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class RightsConfigWriter : ConfigWriter
    {
        private readonly IDeviceRightsManagement _rightsMgmt;

        public RightsConfigWriter(Control control) : base(control)
        {
            _rightsMgmt = Reflection.GetPrivateFieldValue(control, "_rightsMgmt") as IDeviceRightsManagement;
        }

        public override string FileName { get; } = "RightsManagement.drm";

        public override bool Write(string fileName)
        {
            var result = false;
            try
            {
                if (_rightsMgmt.TopLevelObjects == null || _rightsMgmt.TopLevelObjects.Length == 0)
                {
                    return result;
                }
                // Disposing the XmlTextWriter also closes the stream from AuthFile.OpenWrite, so
                // the file is released even when Save throws.
                using (var xmlWriter = new XmlTextWriter(AuthFile.OpenWrite(fileName), null))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.WriteStartDocument();
                    _rightsMgmt.Save(xmlWriter);
                    xmlWriter.WriteEndDocument();
                }
                result = true;
            }
            catch (Exception ex)
            {
                LogWrapper.Info(this.ToTypeFullName(), ex.Message, null);
            }
            return result;
        }
    }
}
