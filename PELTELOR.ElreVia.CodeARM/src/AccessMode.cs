// Written for this build: the scale value 174's ARM generator passes for an access without an index (not shipped with the part).
namespace PELTELOR.ElreVia.CodeARM
{
    /// <summary>The scale argument of a load or store.</summary>
    static class AccessMode
    {
        /// <summary>No index register, so no scale.</summary>
        public const int Undefined = -1;
    }
}
