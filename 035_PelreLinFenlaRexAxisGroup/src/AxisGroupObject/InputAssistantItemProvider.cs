/*
 * Supplies the input assistant with a provider name and icon for axis-group generated code, both
 * read from the resource class. The documentation and embedded-icon lookups return null whatever
 * item is asked for.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.InputAssistant;
    using PelreLin.FenlaRex.AxisGroup.Resources;

    [TypeGuid("{7108B4B9-A95D-41B3-9FFE-323C4ABB0931}")]
    internal class InputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider
    {
        public string Provider
        {
            get
            {
                return Resource.INPUT_ASSISTANT_PROVIDER_AXIS_GROUP;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return Resource.AxisGroupObject;
            }
        }

        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            return null;
        }

        public Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
        {
            return null;
        }

        public string GetHtmlDocumentation(string stItem)
        {
            return null;
        }
    }


}
