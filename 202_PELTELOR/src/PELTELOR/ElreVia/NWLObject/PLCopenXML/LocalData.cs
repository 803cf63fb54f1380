/*
 * Wraps a named XML content document as IData: the constructor hands name, handle-unknown text and
 * content to the Data base class, and explicit interface members expose them.
 */
using System;
using System.Xml;

using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.PLCopenXML;
using System.Resources;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    class LocalData : Data, IData
    {
        HandleUnknown IData.HandleUnknown
        {
            get
            {
                // Parses the stored text case-insensitively into the HandleUnknown enum; text that
                // names no member makes Enum.Parse throw here, not in the constructor.
                return (HandleUnknown)Enum.Parse(typeof(HandleUnknown), HandleUnknown, true);
            }
        }

        public LocalData(string stName, string handleUnknown, XmlDocument content)
            : base(stName, handleUnknown, content)
        {
        }

        string IData.Name
        {
            get
            {
                return this.Name;
            }
        }

        XmlDocument IData.Content
        {
            get
            {
                return this.Content;
            }
        }
    }
}
