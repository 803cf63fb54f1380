using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class ParameterListConversionResources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("ALDARIO.Combivis.Base.ParameterList.Conversion.ParameterListConversionResources", typeof(ParameterListConversionResources).Assembly);
                    resourceMan = resourceManager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string rsConversionCompleted_x_Warnings_y_Errors => ResourceManager.GetString("rsConversionCompleted_x_Warnings_y_Errors", resourceCulture);

        internal static string rsConversionRecommendation_x_Of_y_Entries => ResourceManager.GetString("rsConversionRecommendation_x_Of_y_Entries", resourceCulture);

        internal static string rsConversionResultFatalError => ResourceManager.GetString("rsConversionResultFatalError", resourceCulture);

        internal static string rsConvertedSet_x_ToSubIndex_y_ => ResourceManager.GetString("rsConvertedSet_x_ToSubIndex_y_", resourceCulture);

        internal static string rsConvertedSubIndex_x_ToSet_y_ => ResourceManager.GetString("rsConvertedSubIndex_x_ToSet_y_", resourceCulture);

        internal static string rsInvalidSelection => ResourceManager.GetString("rsInvalidSelection", resourceCulture);

        internal static string rsMessageCategoryParameterlistConversion => ResourceManager.GetString("rsMessageCategoryParameterlistConversion", resourceCulture);

        internal static string rsMessageParameterConverted => ResourceManager.GetString("rsMessageParameterConverted", resourceCulture);

        internal static string rsMessageParameterCopied => ResourceManager.GetString("rsMessageParameterCopied", resourceCulture);

        internal static string rsMessageParameterInserted => ResourceManager.GetString("rsMessageParameterInserted", resourceCulture);

        internal static string rsMessageParameterSkipped => ResourceManager.GetString("rsMessageParameterSkipped", resourceCulture);

        internal static string rsMessageParameterUnconvertable => ResourceManager.GetString("rsMessageParameterUnconvertable", resourceCulture);

        internal static string rsNoConversionRequired => ResourceManager.GetString("rsNoConversionRequired", resourceCulture);

        internal static string rsNotConvertableActiveSet => ResourceManager.GetString("rsNotConvertableActiveSet", resourceCulture);

        internal static string rsNotConvertableCANopenAdressed => ResourceManager.GetString("rsNotConvertableCANopenAdressed", resourceCulture);

        internal static string rsNotConvertableDirectSet => ResourceManager.GetString("rsNotConvertableDirectSet", resourceCulture);

        internal static string rsNotConvertableIndirectSet => ResourceManager.GetString("rsNotConvertableIndirectSet", resourceCulture);

        internal static string rsNotConvertableInvalidSet => ResourceManager.GetString("rsNotConvertableInvalidSet", resourceCulture);

        internal static string rsParameterListDoesNotContainParametersWithThisMode => ResourceManager.GetString("rsParameterListDoesNotContainParametersWithThisMode", resourceCulture);

        internal static string rsSetPointerNotDefinedForDevice => ResourceManager.GetString("rsSetPointerNotDefinedForDevice", resourceCulture);

        internal static string rsSetPointerValue_x_ => ResourceManager.GetString("rsSetPointerValue_x_", resourceCulture);

        internal static string rsSetPointerValue_x_MatchingSubIndex_y_ => ResourceManager.GetString("rsSetPointerValue_x_MatchingSubIndex_y_", resourceCulture);

        internal static string rsSetPointerValueInvalid_x_ => ResourceManager.GetString("rsSetPointerValueInvalid_x_", resourceCulture);

        internal static string rsSetprogrammableVAR_base => ResourceManager.GetString("rsSetprogrammableVAR_base", resourceCulture);

        internal static string rsSimpleVAR_base => ResourceManager.GetString("rsSimpleVAR_base", resourceCulture);

        internal static string rsSubIndex_x_OfPara_y_CannotBeConvertedToSet => ResourceManager.GetString("rsSubIndex_x_OfPara_y_CannotBeConvertedToSet", resourceCulture);

        internal ParameterListConversionResources()
        {
        }
    }
}
