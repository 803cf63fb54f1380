// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (the base of its validators).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>A check of one kind of configuration item that adds what it finds to a list.</summary>
    internal abstract class Validator<T>
    {
        internal abstract void Validate(T item, List<ValidationResult> validationResults);
    }
}
