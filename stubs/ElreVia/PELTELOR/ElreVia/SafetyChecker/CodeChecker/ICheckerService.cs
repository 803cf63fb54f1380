// Stand-in of the host (IDE core) type ICheckerService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
    /// <summary>The safety code checker's service to the safety editors (implemented by part 222).</summary>
    public interface ICheckerService
    {
        bool SomeExternalDeclarationsAllowed(CodeClass codeClass);

        string[] GetUserVarScopes(CodeClass codeClass);

        string[] GetUserVarTypes(CodeClass codeClass);

        string[] GetUserConversions(CodeClass codeClass);

        string[] GetUserOperators(CodeClass codeClass);

        bool DeclarationIsUserHidden(string stScope);

        bool DeclarationAllowsInitialValue(string stScope, string stType);

        bool IsSafetyIdentifier(string st, bool bExtFbObjName);

        string TypeOfNumber(long nRawvalue);

        IApplicationPositions NewApplicationPositions();

        ICodeObjectPositions NewCodeObjectPositions();

        bool CheckApplicationCode(byte[] abyAppCode, uint uAppCrc, IApplicationPositions appPositions, out byte[] execkey);
    }
}
