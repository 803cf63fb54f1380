/*
 * Stores one named parameter value as a persistent object. Name, numeric id and value text are
 * serialized through the storage attributes and can only be read after construction.
 * LanguageModelService.ParamInitCode reads all three to write one initializer assignment.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ObjectStorage;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    [TypeGuid("{C9C64D92-B0EA-4B4E-A279-9D6257E4E146}")]
    [StorageVersion("1.0.0.1")]
    [System.Diagnostics.DebuggerDisplay("{Name}#{Id} <- {Value}")]
    public class ParameterValue :GenericObject2, PelreLin.FenlaRex.AxisGroup.Itf.IDiaParameterValue
    {
       
        [DefaultSerialization("Name")]
        [StorageVersion("1.0.0.1")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        string _stName;

        /// <summary>
        /// There is no zero check on this id, unlike AxisGroupObject.Id.
        /// </summary>
        [DefaultSerialization("Id")]
        [StorageVersion("1.0.0.1")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        uint _id;

        [DefaultSerialization("Value")]
        [StorageVersion("1.0.0.1")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        string _stValue;

      /// <summary>
      /// Default Konstruktor. Wird von den Serialisierungsmechanismen verwendet. 
      /// </summary>
      public ParameterValue()
      {
        
      }
      /// <summary>
      /// Konstruktor
      /// </summary>
      public ParameterValue(string stName, uint id, string stValue)
      {
        _stName = stName;
        _id = id;
        _stValue = stValue;
      }

      #region Access to Data

            
      #region Implementation of IDiaParameterValue
      /// <summary>
      /// An id value of parameter
      /// </summary>
      public uint Id
      {
        get { return _id; }
      }

      /// <summary>
      /// An name of parameter
      /// </summary>
      public string Name
      {
        get { return _stName; }
      }

      /// <summary>
      /// An value of parameter
      /// </summary>
      public string Value
      {
        // The value is kept as source text and is copied into generated code unchanged.
        get { return _stValue; }
      }
      #endregion
      #endregion
      
  }
}
