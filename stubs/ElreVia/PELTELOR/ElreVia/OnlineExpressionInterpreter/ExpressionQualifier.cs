// Stand-in of the host (IDE core) type ExpressionQualifier: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.StandIn;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Qualifies the names of an expression with an instance path: a name (or dotted path) that the
    /// application does not resolve as it is gets the path in front (x becomes PLC_PRG.inst.x).
    /// </summary>
    public class ExpressionQualifier
    {
        readonly Guid _gdApplication;
        readonly string _stInstancePath;

        public ExpressionQualifier(Guid gdApplication, string stInstancePath)
        {
            _gdApplication = gdApplication;
            _stInstancePath = stInstancePath;
        }

        /// <summary>The qualified text of the expression, or null when no name needed the instance path.</summary>
        public string GetQualifiedExpression(IExpression expression)
        {
            if (expression == null || string.IsNullOrEmpty(_stInstancePath))
                return null;
            var languageModel = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager22>();
            bool bQualified = false;
            string stText = ExpressionText.Write(expression, e =>
            {
                if (!(e is IVariableExpression) && !(e is ICompoAccessExpression))
                    return null;
                if (languageModel.GetVarReference(_gdApplication, e.ToString(), true) != null)
                    return e.ToString();
                if (e is ICompoAccessExpression)
                    return null;
                bQualified = true;
                return _stInstancePath + "." + e;
            });
            return bQualified ? stText : null;
        }
    }
}
