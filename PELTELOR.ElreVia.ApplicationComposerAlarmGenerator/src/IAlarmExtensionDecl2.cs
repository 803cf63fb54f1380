// Written for this build: part of 001's own code that was not shipped (the alarm extension declaration with the embedded alarm visualization).
namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>The alarm extension declaration with the module's embedded alarm visualization (null when it declares none).</summary>
    public interface IAlarmExtensionDecl2 : IAlarmExtensionDecl
    {
        IEmbeddedAlarmVisu EmbeddedAlarmVisu { get; }
    }
}
