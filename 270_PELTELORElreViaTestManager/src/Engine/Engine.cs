/*
 * Declares an engine extension that exposes the available test repository factories and sequence
 * element factories, with lookups by repository location, XML tag name or element type, plus a
 * repository definition that pairs a name with a location.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestManager.Engine
{
    [ReleasedInterface]
    public interface ITestManagerEngine2 : ITestManagerEngine
    {
        IEnumerable<ITestRepositoryFactory> TestRepositoryFactories { get; }

        ITestRepositoryFactory GetRepositoryFactoryForLocation(string stLocation);

        IEnumerable<ITestScriptSequenceElementFactory> SequenceElementFactories { get; }

        /// <summary>
        /// The tag name is the one a sequence element factory gives as its TagName property.
        /// </summary>
        ITestScriptSequenceElementFactory GetSequenceElementFactoryForTagName(string stTagName);

        ITestScriptSequenceElementFactory GetSequenceElementFactoryForType(Type elementType);
    }

    [ReleasedInterface]
    public interface ITestRepositoryDefinition
    {
        string Name { get; }
        string Location { get; }
    }
}
