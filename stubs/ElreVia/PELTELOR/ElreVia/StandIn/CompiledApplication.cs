// Stand-in of the host (IDE core) type CompiledApplication: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// An application as the stand-in host knows it after a compile and a download: its variables
    /// (by their full dotted path, e.g. PLC_PRG.nCount or GVL.arr[1]) with their types and the values
    /// the controller holds. The stand-in has no compiler, so these are declared by the caller
    /// (<see cref="LanguageModelManager.AddCompiledApplication"/>, <see cref="SetVariable"/>).
    /// Its only scope is the global one: itself.
    /// </summary>
    public class CompiledApplication : ICompileContext, IScope
    {
        readonly Dictionary<string, ApplicationVariable> _variables = new Dictionary<string, ApplicationVariable>(StringComparer.OrdinalIgnoreCase);

        internal CompiledApplication(Guid applicationGuid, string stName)
        {
            ApplicationGuid = applicationGuid;
            Name = stName;
        }

        public Guid ApplicationGuid { get; }

        public string Name { get; }

        /// <summary>Declares the variable (or changes its type) and sets its value on the controller.</summary>
        public ApplicationVariable SetVariable(string stName, TypeClass typeClass, object value)
        {
            ApplicationVariable variable;
            lock (_variables)
            {
                string stKey = Key(stName);
                if (!_variables.TryGetValue(stKey, out variable))
                {
                    variable = new ApplicationVariable(stName, typeClass);
                    _variables.Add(stKey, variable);
                }
                else if (variable.Type.Class != typeClass)
                {
                    variable.Type = new CompiledType(typeClass);
                }
            }
            variable.Value = value;
            return variable;
        }

        /// <summary>The variable the path names (case and white space do not count), or null.</summary>
        internal ApplicationVariable GetVariable(string stPath)
        {
            lock (_variables)
            {
                ApplicationVariable variable;
                return _variables.TryGetValue(Key(stPath), out variable) ? variable : null;
            }
        }

        public IScope CreateGlobalIScope()
        {
            return this;
        }

        static string Key(string stPath)
        {
            return new string((stPath ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>The stand-in's applications declare variables, no signatures.</summary>
        public ISignature GetSignatureById(int nSignatureId)
        {
            return null;
        }

        /// <summary>The stand-in's applications declare variables, no signatures.</summary>
        public ISignature this[int nSignatureId]
        {
            get { return null; }
        }
    }
}
