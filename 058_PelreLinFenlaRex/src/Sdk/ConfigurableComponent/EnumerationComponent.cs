/*
 * Stores an enumeration parameter as an int and builds display items of type T from the provider's
 * enumeration metadata. GetEnumerationValues creates one T per enumeration value, holding its
 * visible name and parsed integer. GetEnumerationDefault then finds, in such a list, the item
 * whose integer equals the current Value. Loading and parsing use the base IEC integer conversion,
 * in the same way as IntComponent.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，枚举类型。
    /// </summary>
    public class EnumerationComponent<T> : ConfigurableComponent<int>, IEnumerationComponent<T> where T : EnumerationClass
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public EnumerationComponent(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        public ObservableCollection<T> GetEnumerationValues()
        {
            ObservableCollection<T> enumerationList = new ObservableCollection<T>();
            IEnumerationDataElement enumData = ParameterProvider.GetParamEnumDataElement();

            IEnumerationValue[] enumValueArray = ParameterProvider.GetParameterEnumArray();

            foreach (var item in enumValueArray)
            {
                // The data element gives each value as text, which must be a plain integer;
                // int.Parse throws on anything else, and that fails the whole list.
                int ddfVal = int.Parse(enumData.GetValueForEnumeration(item));
                // Activator needs T to have a public parameterless constructor.
                EnumerationClass enumItem = (EnumerationClass)Activator.CreateInstance(typeof(T));
                enumItem.VisibleName = item.VisibleName;
                enumItem.DDFValue = ddfVal;

                // The item is created as T itself, so the cast keeps the entry.
                enumerationList.Add(enumItem as T);
            }

            return enumerationList;
        }

        public T GetEnumerationDefault(ObservableCollection<T> enumerationValues)
        {
            EnumerationClass enumerationValue = null;

            IEnumerationDataElement enumData = ParameterProvider.GetParamEnumDataElement();

            IEnumerationValue[] enumValueArray = ParameterProvider.GetParameterEnumArray();


            // Walks the provider's values, not the passed list, to find the one matching Value.
            // Returns null if none matches or if the list has no item with that number. For
            // example, with Value 2 and list items 1, 2 and 3, the item with DDFValue 2 is
            // returned.
            foreach (var val in enumValueArray)
            {
                int ddfVal = int.Parse(enumData.GetValueForEnumeration(val));
                // object.Equals boxes both ints and compares them by value.
                if (object.Equals(ddfVal, this.Value))
                {
                    var query = from item in enumerationValues
                    where ((EnumerationClass)item).DDFValue.Equals(ddfVal)
                    select item;

                    if (!query.Any())
                    {
                        break;
                    }

                    enumerationValue = (EnumerationClass)query.First();
                    break;
                }
            }

            return enumerationValue as T;
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时抛出异常。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <returns>转换结果。</returns>
        /// <exception cref="FormatException">带转换的字符串代表的内容与当前类型无法进行相互转换时。</exception>
        protected override int ParseValue(string value)
        {
            int result;
            if (int.TryParse(this.ConvertFromIECValue(value), out result))
            {
                return result;
            }
            throw new FormatException(string.Format("Failed to parse Int from {0}", value == null ? string.Empty : value));
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out int result)
        {
            return int.TryParse(this.ConvertFromIECValue(value), out result);
        }
    }
}
