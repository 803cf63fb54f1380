namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities
{
    using System;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.MethodObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.STObject;
    using PELTELOR.ElreVia.VarDeclObject;

    /// <summary>Extension methods for <see cref="IPOUObject"/> when used for POU generation.
    /// <remarks>
    /// It does narrow the interface <see cref="IPOUObject.Interface"/> and <see cref="IPOUObject.Implementation"/> from its
    /// interface class to <see cref="ITextVarDeclObject"/> and <see cref="ISTImplementationObject"/> in order avoid dozens of class casts in the code.
    /// </remarks>
    /// </summary>
    internal static class PouGenerationTextualInterfaceExtension
    {

        /// <summary>
        /// Narrows the value of the <paramref name="pouObject"/>.<see cref="IPOUObject.Interface"/> property
        /// from its interface class to <see cref="ITextVarDeclObject"/>.
        /// </summary>
        internal static ITextVarDeclObject GetTextualInterface(this IPOUObject pouObject)
        {
            // The generation code writes declarations as text, so a POU without a textual
            // interface cannot be used and fails early instead of producing a null reference
            // later.
            var result = pouObject.Interface as ITextVarDeclObject;
            if (result == null)
            {
                throw new NotSupportedException("IPOUObject must feature an interface of type ITextVarDeclObject.");
            }

            return result;
        }

        /// <summary>
        /// Narrows the value of the <paramref name="pouMethodObject"/>.<see cref="IPOUMethodObject.Interface"/>
        /// property from its interface class to <see cref="ITextVarDeclObject"/>.
        /// </summary>
        public static ITextVarDeclObject GetTextualInterface(this IPOUMethodObject pouMethodObject)
        {
            // Same rule for methods: a method without a textual declaration cannot receive
            // generated text.
            var result = pouMethodObject.Interface as ITextVarDeclObject;
            if (result == null)
            {
                throw new NotSupportedException("IPOUObject must feature an interface of type ITextVarDeclObject.");
            }

            return result;
        }

        /// <summary>
        /// Narrows the value of the <paramref name="pouObject"/>.<see cref="IPOUObject.Implementation"/>
        /// property from its interface class to <see cref="ISTImplementationObject"/>.
        /// </summary>
        public static ISTImplementationObject GetTextualImplementation(this IPOUObject pouObject)
        {
            // Generated bodies are ST text; an implementation in any other language is rejected
            // here.
            var result = pouObject.Implementation as ISTImplementationObject;
            if (result == null)
            {
                throw new NotSupportedException("IPOUObject must feature an implementation of type IImplementationObject.");
            }

            return result;
        }

        /// <summary>
        /// Narrows the value of the <paramref name="pouObject"/>.<see cref="IPOUMethodObject.Implementation"/>
        /// property from its interface class to <see cref="ISTImplementationObject"/>.
        /// </summary>
        public static ISTImplementationObject GetTextualImplementation(this IPOUMethodObject pouObject)
        {
            // Same rule as above for method implementations.
            var result = pouObject.Implementation as ISTImplementationObject;
            if (result == null)
            {
                throw new NotSupportedException("IPOUObject must feature an implementation of type IImplementationObject.");
            }

            return result;
        }
    }
}
