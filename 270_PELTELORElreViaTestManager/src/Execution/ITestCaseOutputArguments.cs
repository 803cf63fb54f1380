using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This is the interface of the output arguments of a test case.</summary>
    [ReleasedInterface]
    public interface ITestCaseOutputArguments : IEnumerable<ITestCaseOutputArgument>
    {
        /// <summary>Returns the number of all output arguments.</summary>
        int Count { get; }


        /// <summary>Returns <c>true</c> if the collection contains the specified argument, otherwise <c>false</c>.</summary>
        /// <param name="argument">The argument to look for</param>
        bool Contains(ITestCaseOutputArgument argument);

        /// <summary>Returns <c>true</c> if the collection contains an argument with the specified name, otherwise <c>false</c>.</summary>
        /// <param name="stArgumentName">The name of the argument to look for</param>
        bool Contains(string stArgumentName);

        /// <summary>Returns the output argument of the specified index.</summary>
        ITestCaseOutputArgument this[int nIndex] { get; }

        /// <summary>Returns the output argument with the specified name.</summary>
        ITestCaseOutputArgument this[string stArgumentName] { get; }

        /// <summary>Copies the output arguments of this collection to an array that will contain the elements at the specified index.</summary>
        void CopyTo(ITestCaseOutputArgument[] arr, int nArrayIndex);
    }
}
