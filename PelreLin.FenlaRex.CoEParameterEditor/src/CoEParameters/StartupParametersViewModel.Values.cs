// Written for this build: the missing half of the part's StartupParametersViewModel (partial): the value of an imported
// startup entry from the bytes of its Data element.
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService;
    using PelreLin.FenlaRex.CoEParameterEditor.ESIParser;

    internal partial class StartupParametersViewModel
    {
        /// <summary>
        /// A list (IsList) keeps its bytes as a list ("1,2,3"); another value is read by the entry's type (little-endian):
        /// a real as a real, a string as its bytes, any other (an entry with no known type as an unsigned number) as an integer.
        /// </summary>
        private void LoadSdoValue(bool isList, SDOItem sdoItem, byte[] data)
        {
            if (isList)
            {
                sdoItem.Value = ConvertHelper.ConvertArrayToString(data);
                return;
            }

            ICompiledType compiledType = ETCHelper.GetCompiledType(sdoItem.DataType);
            TypeClass typeClass = compiledType == null ? TypeClass.ULInt : compiledType.Class;
            SetNonArraySDOItemValue(sdoItem, data, IsSignedType(typeClass), typeClass);
        }
    }
}
