using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This is the interface of the input arguments of a test case.</summary>
    [ReleasedInterface]
    public interface ITestCaseInputArguments : IEnumerable<ITestCaseInputArgument>
    {
        /// <summary>Returns the number of all input arguments.</summary>
        int Count { get; }


        /// <summary>Returns <c>true</c> if the collection contains the specified argument, otherwise <c>false</c>.</summary>
        /// <param name="argument">The argument to look for</param>
        bool Contains(ITestCaseInputArgument argument);

        /// <summary>Returns <c>true</c> if the collection contains an argument with the specified name, otherwise <c>false</c>.</summary>
        /// <param name="stArgumentName">The name of the argument to look for</param>
        bool Contains(string stArgumentName);

        /// <summary>Returns the input argument of the specified index.</summary>
        ITestCaseInputArgument this[int nIndex] { get; }

        /// <summary>Returns the input argument with the specified name.</summary>
        ITestCaseInputArgument this[string stArgumentName] { get; }

        /// <summary>Copies the input arguments of this collection to an array that will contain the elements at the specified index.</summary>
        void CopyTo(ITestCaseInputArgument[] arr, int nArrayIndex);
    }
}
