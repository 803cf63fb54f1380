// Stand-in of the host (IDE core) type VisualInterfaceService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Reads the interface of a visualization (the stand-in's <see cref="Visualization"/>): in its VAR_INPUT, VAR_IN_OUT and
    /// VAR sections, declarations <c>name : type [:= init];</c>; a line in a section that is no such declaration is an error.
    /// (VAR_IN_OUT variables are of the kind <see cref="Operator.InputOutput"/>, which is <see cref="Operator.VAR"/>.)
    /// </summary>
    [TypeGuid("{9E4C2A71-5B38-4D06-A1F9-8C3D7E2B6F14}")]
    public class VisualInterfaceService : IVisualInterfaceService3
    {
        readonly List<IVisualInterfaceVariable> _variables = new List<IVisualInterfaceVariable>();
        readonly List<IVisualInterfaceErrorMessage> _errors = new List<IVisualInterfaceErrorMessage>();

        static readonly Regex s_declaration = new Regex(@"^([A-Za-z_][A-Za-z0-9_]*)\s*:\s*([^:;]+?)\s*(:=[^;]*)?;$");

        public void Initialize(IVisualObject visualObject)
        {
            _variables.Clear();
            _errors.Clear();
            var visualization = visualObject as Visualization;
            if (visualization == null)
                return;
            Operator? section = null;
            foreach (string stRaw in (visualization.InterfaceDeclaration ?? string.Empty).Split('\n'))
            {
                string stLine = Regex.Replace(stRaw, @"//.*$|\(\*.*?\*\)", string.Empty).Trim();
                if (stLine.Length == 0)
                    continue;
                string stKeyword = stLine.ToUpperInvariant();
                if (stKeyword == "VAR_INPUT") { section = Operator.Input; continue; }
                if (stKeyword == "VAR_IN_OUT") { section = Operator.InputOutput; continue; }
                if (stKeyword == "VAR") { section = Operator.VAR; continue; }
                if (stKeyword == "END_VAR") { section = null; continue; }
                Match match = s_declaration.Match(stLine);
                if (section == null || !match.Success)
                {
                    _errors.Add(new ErrorMessage("Unexpected declaration: " + stLine));
                    continue;
                }
                _variables.Add(new Variable(match.Groups[1].Value, match.Groups[2].Value, section.Value));
            }
        }

        public IVisualInterfaceVariable[] GetVariables(GetVariablesRequest request)
        {
            return _variables.ToArray();
        }

        public IVisualInterfaceErrorMessage[] GetErrorMessages()
        {
            return _errors.ToArray();
        }

        sealed class Variable : IVisualInterfaceVariable2
        {
            public Variable(string stName, string stType, Operator kind)
            {
                OrgName = stName;
                Type = stType;
                VariableType = kind;
            }

            public string Name
            {
                get { return OrgName.ToUpperInvariant(); }
            }

            public string OrgName { get; }

            public string Type { get; }

            public Operator VariableType { get; }
        }

        sealed class ErrorMessage : IVisualInterfaceErrorMessage
        {
            public ErrorMessage(string stText)
            {
                Text = stText;
            }

            public string Text { get; }
        }
    }
}
