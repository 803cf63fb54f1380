// Written for this build: part of the device description builder's code that was not shipped with 176 (adds a FilterFlags element).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Gives the builder's element its filter flags (one list only).</summary>
    internal class SetFilterHelper : HelperBase
    {
        bool _bSet;

        public SetFilterHelper(BuilderBase builder)
            : base(builder)
        {
        }

        /// <summary>The flags as the description lists them (e.g. "online offline").</summary>
        public void SetFilter(string stFilterList)
        {
            if (_bSet)
                throw new System.ApplicationException("Only one FilterFlags element per element is allowed");
            if (string.IsNullOrEmpty(stFilterList))
                return;
            _builder.InsertChild(new NodeBuilder("FilterFlags", stFilterList));
            _bSet = true;
        }
    }
}
