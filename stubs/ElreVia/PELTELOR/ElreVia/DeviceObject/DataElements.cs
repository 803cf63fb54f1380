// Stand-in of the host (IDE core) type DataElements: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Members of the data element interfaces as parts call them. <see cref="IDataElement"/>,
    /// <see cref="IDataElement8"/> and <see cref="IParameter"/> have implementers in the repository without them
    /// (tests' stubs), so they are extension members: an element that is an <see cref="IDataElement2"/> (the device
    /// object plug-in's) answers them; another has none (null, false; its access right that of a parameter).
    /// </summary>
    public static class DataElements
    {
        extension(IDataElement element)
        {
            public string Identifier
            {
                get { return (element as IDataElement2)?.Identifier; }
            }

            public string BaseType
            {
                get { return (element as IDataElement2)?.BaseType; }
            }

            public bool HasBaseType
            {
                get { return (element as IDataElement2)?.HasBaseType ?? false; }
            }

            public bool IsEnumeration
            {
                get { return (element as IDataElement2)?.IsEnumeration ?? false; }
            }

            public bool IsRangeType
            {
                get { return (element as IDataElement2)?.IsRangeType ?? false; }
            }

            public string MinValue
            {
                get { return (element as IDataElement2)?.MinValue; }
            }

            public string MaxValue
            {
                get { return (element as IDataElement2)?.MaxValue; }
            }

            public string Description
            {
                get { return (element as IDataElement2)?.Description; }
            }

            public IIoMapping IoMapping
            {
                get { return (element as IDataElement2)?.IoMapping; }
            }

            /// <summary>
            /// The enumeration value the element's value is (an <see cref="IEnumerationDataElement"/>'s; null for another
            /// element or a value that is none of its enumeration); setting one sets the element's value to it.
            /// </summary>
            public IEnumerationValue EnumerationValue
            {
                get
                {
                    var enumeration = element as IEnumerationDataElement;
                    if (enumeration == null || enumeration.EnumerationValues == null)
                        return null;
                    foreach (IEnumerationValue value in enumeration.EnumerationValues)
                    {
                        if (enumeration.GetValueForEnumeration(value) == element.Value)
                            return value;
                    }
                    return null;
                }
                set
                {
                    var enumeration = element as IEnumerationDataElement;
                    if (enumeration == null)
                        throw new System.NotSupportedException("The data element is no enumeration.");
                    element.Value = value == null ? null : enumeration.GetValueForEnumeration(value);
                }
            }

            /// <summary>Only an <see cref="IDataElement2"/> takes a description.</summary>
            public void SetDescription(IStringRef description)
            {
                var element2 = element as IDataElement2;
                if (element2 == null)
                    throw new System.NotSupportedException("The data element takes no description.");
                element2.SetDescription(description);
            }

            public AccessRight GetAccessRight(bool bOnline)
            {
                var element2 = element as IDataElement2;
                if (element2 != null)
                    return element2.GetAccessRight(bOnline);
                var parameter = element as IParameter;
                return parameter != null ? parameter.GetAccessRight(bOnline) : AccessRight.None;
            }

            /// <summary>Only an <see cref="IDataElement2"/> keeps a comment.</summary>
            public string UserComment
            {
                get { return (element as IDataElement2)?.UserComment; }
                set
                {
                    var element2 = element as IDataElement2;
                    if (element2 == null)
                        throw new System.NotSupportedException("The data element keeps no comment.");
                    element2.UserComment = value;
                }
            }
        }
    }
}
