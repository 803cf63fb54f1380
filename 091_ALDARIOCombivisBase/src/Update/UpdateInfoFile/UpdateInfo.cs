/*
 * Root of the update info XML; each Component element is deserialized into an UpdateComponent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ALDARIO.Combivis.Base.Update.UpdateInfoFile
{
    [XmlRoot("UpdateInfo")]
    public class UpdateInfo
    {
        public UpdateInfo()
        {
            Components = new List<UpdateComponent>();
        }

        [XmlElement("Component")]
        public List<UpdateComponent> Components { get; set; }
    }
}
