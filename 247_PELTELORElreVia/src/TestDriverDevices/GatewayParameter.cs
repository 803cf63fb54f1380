/*
 * Represents one gateway driver parameter as a leaf row of a two-column tree table, holding an id,
 * a type, a name and a value kept as text. A parameter is written to and read from a multipart
 * data string with the type in part 0, the name in part 1 and the value in part 2. The id is not
 * stored in that string and is passed in separately. Editing the value column updates the text and
 * raises a change event through the owning GatewayParameters model.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;

#endregion

namespace PELTELOR.ElreVia.TestDriverDevices
{
    #region public class GatewayParameter

    public class GatewayParameter : ITreeTableNode
    {
        private GatewayParameters _model;

        private long _lId;
        private string _stName;
        private ParamType _type;
        private string _stValue;

        #region  construction/destruction

        public GatewayParameter(long lId, ParamType type, string stName, object value, GatewayParameters model)
        {
            _model = model;
            _lId = lId;
            _type = type;
            _stName = stName;
            // A null value is stored as an empty string; any other value is stored as its ToString
            // text.
            _stValue = (value == null) ? string.Empty : value.ToString();
        }

        public GatewayParameter(long lId, string stConfiguration, GatewayParameters model)
        {
            _model = model;
            _lId = lId;
            IMultipartDataAccess multiData = APEnvironment.CreateMultipartDataAccess();
            multiData.SetData(stConfiguration);
            // Missing parts fall back to type 0, an empty name and an empty value. The type is not
            // checked against ParamType here; Validate does that check.
            _type = (ParamType)multiData.GetInt(0, 0);
            _stName = multiData.GetString(1, "");
            _stValue = multiData.GetString(2, "");
        }

        #endregion

        public string GetConfiguration()
        {
            IMultipartDataAccess multiData = APEnvironment.CreateMultipartDataAccess();
            multiData.UpdateInt(0, (int)_type);
            multiData.UpdateString(1, _stName);
            multiData.UpdateString(2, _stValue);
            return multiData.GetData();
        }

        #region  properties

        /// <summary>Gets this GatewayParameter's <see cref="long"/> id. </summary>
        /// <value> A <see cref="long"/> representing this GatewayParameter's id.</value>
        public long Id
        {
            get { return _lId; }
        }

        /// <summary>Gets this GatewayParameter's <see cref="ParamType"/>. </summary>
        /// <value> Type of the parameter. </value>
        public ParamType ParamType
        {
            get { return _type; }
        }

        public string Value
        {
            get { return _stValue; }
        }

        #endregion


        #region  operations

        /// <summary>
        /// Adds error messages to the list instead of throwing. One message is added when part 0
        /// holds an integer with no matching ParamType member, and another when part 1, the name,
        /// is missing or empty. Both checks always run, so one string can produce two messages.
        /// </summary>
        public static void Validate(string stConfigName, IMultipartDataAccess multiData, ICollection<IMessage> list)
        {
            int iType = multiData.GetInt(0, 0);
            if (!Enum.IsDefined(typeof(ParamType), (ParamType)iType))
                list.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_InvalidParameterType, stConfigName, iType.ToString()));
            if (string.IsNullOrEmpty(multiData.GetString(1, "")))
                list.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_ParameterNameIsEmpty, stConfigName, iType.ToString()));
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Column 0 is the name and column 1 is the value; any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: return _stName;
                case 1: return _stValue;
                default:
                    throw new IndexOutOfRangeException();
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return (nColumnIndex == 1); // 1 is the column that is editable
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 1)
            {
                // A value that is not a string fails this cast. The row's index under the model's
                // sentinel is looked up on every edit to build the change event.
                _stValue = (string)value;
                _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion

        #endregion
    }  // class GatewayParameter
    #endregion
}  // namespace PELTELOR.ElreVia.TestDriverDevices
