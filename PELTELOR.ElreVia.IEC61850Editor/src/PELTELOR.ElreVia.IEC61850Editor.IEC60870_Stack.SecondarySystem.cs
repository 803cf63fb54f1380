// Written for this build: a namespace of the IEC 61850 editor (170) that its using lines name but of which no type
// was shipped or is used; this internal marker lets those lines stand.
namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SecondarySystem
{
    internal static class NamespaceMarker
    {
    }
}
