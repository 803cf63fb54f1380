/*
 * Declares an empty internal class with no members inside this namespace.
 */
namespace ALDARIO.Search.Interfaces
{
    internal class NamespaceDoc
    { }
}
