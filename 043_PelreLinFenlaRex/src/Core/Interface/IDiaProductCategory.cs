using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    ///<summary>
    ///dia products and solutions category interface
    ///</summary>
    public interface IDiaProductCategory : IEquatable<IDiaProductCategory>
    {
        /// <summary>
        /// categeroy id 
        /// </summary>
        string CategoryId { get; }

        /// <summary>
        /// categeroy name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// child category
        /// </summary>
        IDiaProductCategory Child { get; }
    }
}
