/*
 * Declares the qualifier choices used by request bindings, a wider set of qualifier values in
 * Dnp3QualifierDD, and a three-level confirmation mode.
 */
namespace Dnp3.Client.Bindings
{
    using CodeBaseUI.Grid;

    public enum Dnp3Qualifier
    {
        /// <summary>
        /// Each member's displayed text comes from a localized resource key.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), "Dnp3Qualifier_Range")]
        Range = 0,

        [DescriptionLocalized(typeof(Strings), "Dnp3Qualifier_All")]
        All = 6,  

        [DescriptionLocalized(typeof(Strings), "Dnp3Qualifier_Count")]
        Count = 7         
    }

    public enum Dnp3QualifierDD
    {
        Range8Bits = 0, 
        Range16Bits = 1,
        All = 6,
        Count8Bits = 7,
        Count16Bits = 8
    }

    public enum Dnp3ConfirmationMode
    {
        Never = 0,
        Sometimes = 1,
        Always = 2,
    }
}
