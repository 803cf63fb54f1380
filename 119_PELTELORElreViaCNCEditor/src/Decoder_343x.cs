using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
    public partial class Decoder_343x : IDecoder
    {
    }
}
