// Stand-in of the host (IDE core) type OptionStorage: a plain replacement so the parts compile and run; not the real host.
using System.IO;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.OptionStorage
{
    /// <summary>
    /// Reads saved options into the option storage: an XML document whose elements are keys
    /// (&lt;Key Name="..."&gt;) and values (&lt;Value Name="..."&gt;text&lt;/Value&gt;). A stream
    /// that is no such document throws.
    /// </summary>
    public class OptionStorage
    {
        public void Load(OptionRoot root, Stream stream)
        {
            XDocument document = XDocument.Load(stream);
            Read(document.Root, SystemInstances.OptionStorage.GetRootKey(root));
        }

        static void Read(XElement element, IOptionKey key)
        {
            foreach (XElement child in element.Elements())
            {
                string stName = (string)child.Attribute("Name");
                if (child.Name == "Key")
                    Read(child, key.CreateSubKey(stName));
                else if (child.Name == "Value")
                    key[stName] = child.Value;
            }
        }
    }
}
