/*
 * Provides two factories, each reached through a static Instance that is created on first access
 * and reused after that. Their Create methods wrap a dictionary and a context in a new ExpectValue
 * or ValidationTarget on each call. The dictionary is passed on without copying.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Valuedata;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Interface.Validator;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{6470196B-C23F-4986-B732-B49FC9F83964}")]
    internal class ExpectValueCreator : IExpectValueCreator
    {
        private static IExpectValueCreator _instance;

        public static IExpectValueCreator Instance
        {
            get
            {
                // The first read of Instance creates the creator, and later reads return that same
                // object.
                _instance = _instance ?? new ExpectValueCreator();
                return _instance;
            }
        }

        public IExpectValue Create(Dictionary<string,object> expectVal, object context)
        {      
            // Each call builds a new ExpectValue, which reads the device object GUID from the
            // dictionary right away.
            return new ExpectValue(expectVal, context);
        }
    }

    [TypeGuid("{502DEFCF-584E-4D6D-B070-4B37D947E45D}")]
    internal class ValidationTargetCreator : IValidationTargetCreator
    {
        private static IValidationTargetCreator _instance;

        public static IValidationTargetCreator Instance
        {
            get
            {
                _instance = _instance ?? new ValidationTargetCreator();
                return _instance;
            }
        }

        public IValidationTarget Create(Dictionary<string, object> validationTarget, object context)
        {
            // The ValidationTarget reads its dictionary only when its properties are accessed, so
            // later changes to the dictionary show through.
            return new ValidationTarget(validationTarget, context);
        }
    }
}
