// Written for this build: 170's data exchange pipe, of which its callers use only the instance CGlobal keeps
// (CGlobal.gclsPipe). The pipe served the stand-alone configurator; in the plug-in nothing is exchanged through it.
namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc
{
    /// <summary>The configurator's data exchange pipe; the editor plug-in sends and receives nothing through it.</summary>
    public class CdataExchangePipe
    {
    }
}
