/*
 * Copies values from one device parameter to another and converts between parameter ids and
 * indices using expressions taken from mapping info. GetParamId and GetParamIndex evaluate a
 * mapping expression with a single variable bound, "index" or "id". ConvertParamValues first
 * checks the target's offline access right, then hands over to the identifier-based sub-element
 * conversion, and logs any failure instead of throwing. Each ConvertSubElementValuesBy… method
 * builds a one-shot converter object and runs it. The validator and the IEC value converter are
 * created on first use unless a subclass supplies them through a protected constructor.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using CodingSeb.ExpressionEvaluator;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.ValueConverters;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    public class ParamConverterHelper : IParamConverterHelper
    {
        /// <summary>
        /// Handed to the identifier-based converter. The public constructor sets it at once; the
        /// protected constructors may leave it null.
        /// </summary>
        private IParamValidator _paramValidator = null;
        private IIECValueConverter _iecValueConverter = null;

        public ParamConverterHelper()
        {
            _paramValidator = new ParamValidator();
        }

        protected ParamConverterHelper(IParamValidator paramValidator)
        {
            _paramValidator = paramValidator;
        }

        protected ParamConverterHelper(IParamValidator paramValidator, IIECValueConverter iecValueConverter) : this(paramValidator)
        {
            _iecValueConverter = iecValueConverter;
        }

        /// <summary>
        /// Lazy creation also covers a null validator passed to a protected constructor.
        /// </summary>
        private IParamValidator ParamValidator
        {
            get {
                if (_paramValidator == null) {
                    _paramValidator = new ParamValidator();
                }
                return _paramValidator;
            }
        }

        private IIECValueConverter IECValueConverter
        {
            get 
            {
                if (_iecValueConverter == null)
                {
                    _iecValueConverter = new IECValueConverter();
                }
                return _iecValueConverter;
            }
        }

        /// <summary>
        /// Example: Target "index + 1000" with index 5 evaluates to 1005. The result goes through
        /// ToString before Convert.ToInt64, so a non-numeric result throws FormatException.
        /// Evaluation errors reach the caller.
        /// </summary>
        public long GetParamId(int index, IParamConverterMappingInfo mappingInfo)
        {
            if (string.IsNullOrEmpty(mappingInfo.Target))
            {
                throw new InvalidOperationException("Target is undefined");
            }
            ExpressionEvaluator evaluator = new ExpressionEvaluator();
            // The Target expression can refer only to this variable.
            evaluator.Variables.Add("index", index);
            try
            {
                return Convert.ToInt64(evaluator.Evaluate(mappingInfo.Target).ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public object ConvertFromIECValue(string value, string baseType)
        {
            TypeClass typeClass;
            // Parsing ignores case, so "int" becomes TypeClass.Int. An unknown name converts as
            // Any.
            if (!Enum.TryParse<TypeClass>(baseType, true, out typeClass))
            {
                typeClass = TypeClass.Any;
            }

            return IECValueConverter.ConvertFromIECValue(value, typeClass);
        }

        /// <summary>
        /// Example: "a, b ,c" gives ["a","b","c"]. Empty entries are kept, so "a,,b" gives
        /// ["a","","b"].
        /// </summary>
        public string[] SplitTypeElements(string typeElements)
        {
            return Array.ConvertAll<string, string>(typeElements.Split(','), delegate (string str)
            {
                return str.Trim();
            });
        }

        public void ConvertParamValues(IParameter sourceParam, IParameter targetParam, bool checkOfflineAccess = true)
        {
            if (sourceParam == null)
            {
                throw new ArgumentException("sourceParam is null!");
            }
            if (targetParam == null)
            {
                throw new ArgumentException("targetParam is null!");
            }

            // The target is skipped if it is read-only, if it has no access right and is not
            // downloaded, or if it has no access right and has sub elements. A target with no
            // access right that is downloaded and has no sub elements is still converted.
            if (checkOfflineAccess)
            {
                AccessRight accessRight = targetParam.GetAccessRight(false);
                if (accessRight == AccessRight.Read || (!targetParam.Download && accessRight == AccessRight.None))
                {
                    return;
                }
                if (accessRight == AccessRight.None && (targetParam as IDataElement).HasSubElements)
                {
                    return;
                }
            }
            try
            {
                // Any exception is logged as a warning with the target's visible name and is not
                // rethrown, so the caller cannot tell that the conversion failed.
                ConvertSubElementValuesByIdentifier(sourceParam as IDataElement7, targetParam as IDataElement7);
            }
            catch (Exception ex)
            {
                string name = string.Empty;
                APEnvironment.LogWrapper.Warn(name, string.Format("The parameter {0} could not be converted. Reason: {1}", (targetParam as IDataElement).VisibleName, ex.Message), null);
            }
        }

        public bool ConvertSubElementValuesByIndex(IDeviceMapping deviceMapping, IDataElement8 sourceDataElement, IParameterSet2 targetParamSet, IDataElement8 targetDataElement, bool isToConvertOfflineAccessRight)
        {
            IndexDataElementValueConverter converter = new IndexDataElementValueConverter(deviceMapping, sourceDataElement, targetParamSet, targetDataElement, isToConvertOfflineAccessRight);
            // Unlike the other two conversions, this one reports the converter's result to the
            // caller.
            return converter.Execute();
        }

        public void ConvertSubElementValuesByIdentifier(IDataElement7 sourceDataElement, IDataElement7 targetDataElement)
        {
            IdentifierDataElementValueConverter converter = new IdentifierDataElementValueConverter(sourceDataElement,
                targetDataElement,
                ParamValidator);
            converter.Execute();
        }

        public void ConvertSubElementValuesByMappingInfo(string sourceTypePath, string targetTypePath, IDataElement7 sourceDataElement, IDataElement7 targetDataElement, IParamConverterDeviceInfo sourceDeviceInfo, IParamConverterDeviceInfo targetDeviceInfo)
        {
            // GetMappingValueList is passed as a delegate, so a subclass override changes how the
            // converter looks up mapping values.
            MappingDataElementValueConverter converter = new MappingDataElementValueConverter(sourceTypePath,
                targetTypePath,
                sourceDataElement,
                targetDataElement,
                sourceDeviceInfo,
                targetDeviceInfo,
                GetMappingValueList);
            converter.Execute();
        }

        /// <summary>
        /// The inverse of GetParamId. Example: Source "id - 1000" with id 1005 gives 5. A result
        /// outside the int range makes Convert.ToInt32 throw OverflowException.
        /// </summary>
        public int GetParamIndex(long paramId, IParamConverterMappingInfo mappingInfo)
        {
            if (string.IsNullOrEmpty(mappingInfo.Source))
            {
                throw new InvalidOperationException("Source is undefined");
            }
            ExpressionEvaluator evaluator = new ExpressionEvaluator();
            evaluator.Variables.Add("id", paramId);
            try
            {
                return Convert.ToInt32(evaluator.Evaluate(mappingInfo.Source).ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads the list through the out parameter of ConverterConfig.GetMappingValueList.
        /// </summary>
        protected virtual List<string> GetMappingValueList(string typePath, IDataElement7 element, IParamConverterDeviceInfo deviceInfo)
        {
            List<string> valueList;
            ConverterConfig.GetMappingValueList(typePath, element, deviceInfo, out valueList);
            return valueList;
        }
    }
}
