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
        readonly Guid _gdOnlineApplication;
        readonly string _stInstancePath;

        readonly IExpressionTypifier2 _typifier;

        public ExpressionQualifier(Guid gdApplication, string stInstancePath)
        {
            _gdOnlineApplication = gdApplication;
            _stInstancePath = stInstancePath;
            _typifier = ComponentManager.Singleton.TryGetSystemInstance<ILanguageModelManager22>()?.CreateTypifier(gdApplication, -1, false, false) as IExpressionTypifier2;
        }

        /// <summary>
        /// The text of a simple expression (a name or path) with the instance path in front when that
        /// names a variable of the application; else the empty string.
        /// </summary>
        public string GetQualifiedSimpleExpression(IExpression expression)
        {
            if (expression == null || string.IsNullOrEmpty(_stInstancePath))
                return string.Empty;
            string stQualified = _stInstancePath + "." + expression;
            var languageModel = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager22>();
            return languageModel.GetVarReference(_gdOnlineApplication, stQualified, true) != null ? stQualified : string.Empty;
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
                if (languageModel.GetVarReference(_gdOnlineApplication, e.ToString(), true) != null)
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
