// Stand-in of the host (IDE core) type IDataElement7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the data element interface.</summary>
    public interface IDataElement7 : IDataElement
    {
        /// <summary>Sets the lower bound of a range-typed element (as text in its type).</summary>
        void SetMinValue(string stValue);

        /// <summary>Sets the upper bound of a range-typed element (as text in its type).</summary>
        void SetMaxValue(string stValue);

        /// <summary>Sets the default value of the element (as text in its type).</summary>
        void SetDefaultValue(string stValue);
    }
}
