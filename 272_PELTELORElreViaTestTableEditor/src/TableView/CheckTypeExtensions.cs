// Written for this build: the check-type calls the table nodes make as extension calls, passed to CheckTypeHelper.
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    internal static class CheckTypeExtensions
    {
        public static bool IsSameType(this CheckType checkType, ICheck check)
        {
            return CheckTypeHelper.IsSameType(checkType, check);
        }

        public static ICheck CreateCheck(this CheckType checkType)
        {
            return CheckTypeHelper.CreateCheck(checkType);
        }
    }
}
