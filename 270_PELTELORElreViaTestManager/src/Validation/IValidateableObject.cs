using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Validation
{
	/// <summary>
	/// Interface for validation objects
	/// </summary>
    [ReleasedInterface()]
    public interface IValidateableObject
	{
		/// <summary>
		/// Validates the ITestScriptSequenceElement object
		/// </summary>
		/// <returns>true for ok, false, if errors were found</returns>
		bool Validate();

		/// <summary>
		/// Gets a collection of error messages after validation
		/// </summary>
		ICollection<IMessage> ValidationMessages { get; }

		/// <summary>
		/// Occurs after Validation finished
		/// </summary>
		event EventHandler<ValidationEventArgs> Validated;
	}
}
