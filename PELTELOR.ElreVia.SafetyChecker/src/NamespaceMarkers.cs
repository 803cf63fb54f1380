// Namespaces of the safety code checker (part 222) that its files name in using lines but whose code was not shipped;
// no type of them is used. One internal marker each, so that the using lines resolve.
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Messages
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Declaration
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Grammar
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Grammar.Terms
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.IEC
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.SafetyKeys
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lists
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.ModellingConstructs
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.ParserAuxilliary
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.PlcopenValues
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Setup
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Syntactical
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.SafetyChecker.ScopeFolding
{
    internal static class NamespaceMarker
    {
    }
}

