using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Every call carries a project handle; the second ReportError overload also passes a Guid
    /// along with the error text.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnCheckReporter
    {
        /// <summary>Reports an information to the Checkout Log-File</summary>
        void ReportInfo (int nProjectHandle, string stInfo);

        /// <summary>Reports an error to the Checkout Log-File</summary>
        void ReportError(int nProjectHandle, string stError);

        /// <summary>Reports an error to the Checkout Log-File</summary>
        void ReportError (int nProjectHandle, string stError, Guid guid);
    }
}
