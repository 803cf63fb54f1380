/*
 * Provides one shared message category for parameter list conversion messages, with the small
 * parameter-list icon and a resource caption. The private constructor leaves SINGLETON, which
 * creates the instance on first read and then returns that same object, as the only way to obtain
 * it.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using ALDARIO.Utilities.Icons;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion
{
    [TypeGuid("{741E67E7-416F-4E70-A2AF-C9C0A0426507}")]
    public class ParameterListConversionMessageCategory : IMessageCategory
    {
        private static ParameterListConversionMessageCategory _singleton;
        public static ParameterListConversionMessageCategory SINGLETON { get { if (ParameterListConversionMessageCategory._singleton == null) ParameterListConversionMessageCategory._singleton = new ParameterListConversionMessageCategory(); return ParameterListConversionMessageCategory._singleton; } }

        private ParameterListConversionMessageCategory()
        { }

        public System.Drawing.Icon Icon
        {
            get { return IconList.ALDARIO_Parameterlist_Small; }
        }

        public string Text
        {
            get { return ParameterListConversionResources.rsMessageCategoryParameterlistConversion; }
        }
    }
}
