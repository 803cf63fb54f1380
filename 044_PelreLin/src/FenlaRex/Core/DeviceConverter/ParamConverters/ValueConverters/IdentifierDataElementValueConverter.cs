/*
 * Copies leaf values from a source data element tree into a target tree, pairing children by
 * identifier. Execute starts at the stored root pair. Convert runs Check on each pair and descends
 * into the children only when Check succeeds. Check requires matching base-type presence, and for
 * leaves a matching base type and a source value the validator accepts; it writes the value
 * through ConvertValue only when the source differs from its default. A failed check is logged as
 * a warning and skips that subtree, while sibling subtrees still convert.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces;
using PelreLin.FenlaRex.Core.Interface.Services;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.ValueConverters
{
    public class IdentifierDataElementValueConverter : IParamValueConverter
    {
        #region Constructor

        /// <summary>
        /// Only reached through the public constructor, which chains here and then stores the
        /// validator.
        /// </summary>
        private IdentifierDataElementValueConverter(IDataElement7 sourceDataElement, IDataElement7 targetDataElement)
        {
            SourceDataElement = sourceDataElement;
            TargetDataElement = targetDataElement;
        }

        public IdentifierDataElementValueConverter(IDataElement7 sourceDataElement, IDataElement7 targetDataElement, IParamValidator paramValidator)
            : this(sourceDataElement, targetDataElement)
        {
            // A null validator is allowed, because the ParamValidator property creates a default
            // one on first use.
            _paramValidator = paramValidator;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Returns true even when pairs were skipped, so failures show only as logged warnings.
        /// </summary>
        public bool Execute()
        {
            Convert(SourceDataElement, TargetDataElement);

            return true;
        }

        private void Convert(IDataElement7 sourceDataElement, IDataElement7 targetDataElement)
        {
            if (!Check(sourceDataElement, targetDataElement, ConvertValue))
            {
                return;
            }

            // Source children whose identifier is absent from the target are skipped, and children
            // pair by name, not by position.
            foreach (IDataElement dataElement in sourceDataElement.SubElements)
            {
                if (targetDataElement.SubElements.Contains(dataElement.Identifier))
                {
                    // If the cast yields null, Check returns false for that pair and nothing is
                    // logged.
                    Convert(dataElement as IDataElement7, GetSubDataElement(targetDataElement, dataElement.Identifier));
                }
            }
        }

        private IDataElement7 GetSubDataElement(IDataElement7 dataElement, string identifier)
        {
            return dataElement.SubElements[identifier] as IDataElement7;
        }

        private void ConvertValue(IDataElement7 sourceDataElement, IDataElement7 targetDataElement)
        {
            targetDataElement.Value = sourceDataElement.Value;
        }

        private bool Check(IDataElement7 sourceDataElement,
                           IDataElement7 targetDataElement,
                           Action<IDataElement7, IDataElement7> callback)
        {
            if (sourceDataElement == null || targetDataElement == null)
            {
                return false;
            }

            try
            {
                // A leaf paired with a structured element fails here, and the catch below turns
                // this into a warning.
                if (sourceDataElement.HasBaseType != targetDataElement.HasBaseType)
                {
                    throw new InvalidOperationException("The parameter element type is different!");
                }

                // Structured targets fall through to return true, so Convert descends into their
                // children instead.
                if (targetDataElement.HasBaseType && !targetDataElement.HasSubElements)
                {
                    if (!targetDataElement.BaseType.Equals(sourceDataElement.BaseType))
                    {
                        throw new InvalidOperationException("The parameter element type is different!");
                    }

                    if (!ParamValidator.IsValidParamValue(targetDataElement, sourceDataElement.Value))
                    {
                        throw new InvalidOperationException("The source parameter value is invalid!");
                    }

                    //only when the value is different from default value
                    if (!string.Equals(sourceDataElement.Value, sourceDataElement.DefaultValue))
                    {
                        // For example, a source holding "5" with default "5" leaves the target
                        // unchanged, while "7" is copied.
                        callback(sourceDataElement, targetDataElement);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception becomes a warning that names the target element, and returning
                // false stops descent into this subtree.
                LogWrapper?.Warn(this.ToTypeFullName(), $"The parameter {targetDataElement.VisibleName} could not be converted. Reason: {ex.Message}");
                return false;
            }
            return true;
        }

        #endregion
        #region Property

        private IDataElement7 SourceDataElement { get; }

        private IDataElement7 TargetDataElement { get; }

        private IParamValidator _paramValidator;

        /// <summary>
        /// The ??= assignment caches the fallback validator so it is created only once.
        /// </summary>
        private IParamValidator ParamValidator => _paramValidator ??= new ParamValidator();

        protected virtual ILogWrapper LogWrapper => APEnvironment.LogWrapper;


        #endregion
    }
}
