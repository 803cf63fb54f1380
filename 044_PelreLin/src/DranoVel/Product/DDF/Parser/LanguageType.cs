/*
 * Enumerates supported languages; each Description holds the culture name, such as "en-us".
 */
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    using System.ComponentModel;

    public enum LanguageType
    {
        [Description("en-us")]
        en_us,

        [Description("zh-tw")]
        zh_tw,

        [Description("zh-CHS")]
        zh_CHS
    };
}
