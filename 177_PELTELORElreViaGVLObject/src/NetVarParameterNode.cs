/*
 * Wraps one network-variable parameter as a leaf row of a three-column tree table: name, current
 * value and default value. The table reads cells through GetValue and writes them through
 * SetValue, and only the value column accepts edits. An edited value is trimmed and checked by
 * CheckValue against the parameter's type string before it is stored. After a value is stored, the
 * model is told that the row changed. Checking uses one scanner and parser pair held in static
 * fields and shared by every node, so each check re-initialises the scanner before reading tokens.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
using System.Net;

namespace PELTELOR.ElreVia.GVLObject 
{
    /// <summary>
    /// Описывает узел таблицы параметров сетевой переменной
    /// </summary>
    internal class NetVarParameterNode : ITreeTableNode
    {
        #region Константы
        /// <summary>
        /// Column indexes used by GetValue, SetValue and IsEditable; any other index makes those
        /// three methods throw ArgumentOutOfRangeException.
        /// </summary>
        private const int COLIDX_PARAMETERNAME = 0;
        private const int COLIDX_PARAMETERVALUE = 1;
        private const int COLIDX_PARAMETEDEFAULTVALUE = 2;
        #endregion

        private INetVarParameter _nwParam;
        private NetVarParameterModel _model;
        /// <summary>
        /// Token slot passed by reference to the shared scanner's GetNext, which fills it; being
        /// static, it is shared by all nodes.
        /// </summary>
        private static IToken s_token;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="nwParam">Параметр сетевой переменной</param>
        /// <param name="model">Модель таблицы</param>
        public NetVarParameterNode(INetVarParameter nwParam, NetVarParameterModel model)
        {
            _nwParam = nwParam;
            _model = model;
        }

        #region ITreeTableNode
        
        /// <summary>
        /// Метод не используется
        /// </summary>
        public bool HasChildren
        {
            // Parameters are flat rows, so the node reports no children; ChildCount, GetChild,
            // GetIndex and Parent follow the same leaf shape.
            get { return false; }
        }

        /// <summary>
        /// Метод не используется
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Помещает в столбец таблицы параметры сетевой переменной
        /// </summary>
        /// <param name="nColumnIndex">Номер столбца</param>
        /// <returns></returns>
        public object GetValue(int nColumnIndex)
        {
            // Returns the parameter's properties as they are, with no formatting or conversion.
            switch (nColumnIndex) {
            case COLIDX_PARAMETERNAME:
                return _nwParam.Name;
            case COLIDX_PARAMETERVALUE:
                return _nwParam.Value;
            case COLIDX_PARAMETEDEFAULTVALUE:
                return _nwParam.DefaultValue;
            default:
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Вводит в ячейку таблицы значение параметра сетевой переменной
        /// </summary>
        /// <param name="nColumnIndex">Номер столбца</param>
        /// <param name="value">Значение сетевой переменной</param>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex) {
            case COLIDX_PARAMETERVALUE:
                // The cast yields null for a non-string value. The text is trimmed before
                // checking, so surrounding spaces neither fail the check nor get stored.
                string stValue = value as string;
                stValue = stValue.Trim();
                // A rejected value is dropped without notice: the parameter keeps its old value
                // and no change event is raised.
                if (CheckValue(stValue)) {
                _nwParam.Value = stValue;
                
                // The model is notified with this node's position in its Sentinel, so the view can
                // refresh this row; the event is raised only after the value is stored.
                _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
                }
                break;
            // Name and default value are read-only, matching IsEditable, so writes to them are
            // ignored rather than rejected.
            case COLIDX_PARAMETERNAME:
            case COLIDX_PARAMETEDEFAULTVALUE:
                /* nothing to do*/
                break;
            default:
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Метод не используется
        /// </summary>
        /// <param name="node">Addressed tree node</param>
        /// <returns>return -1</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Метод не используется
        /// </summary>
        /// <param name="nIndex1">Первый индекс</param>
        /// <param name="nIndex2">Второй индекс</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            /*nothing to do*/
        }

        /// <summary>
        /// Метод не используется
        /// </summary>
        /// <param name="nIndex">Индекс</param>
        /// <returns>Выбрасывает исключение</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // A leaf has no child at any index, so every request is out of range.
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Возвращает, возможна ли редакция столбца
        /// </summary>
        /// <param name="nColumnIndex">Номер столбца</param>
        /// <returns>Возможна (истина) или невозможна (ложь) редакция столбца</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Only the value column is editable, which matches SetValue storing only that column.
            switch (nColumnIndex) {
            case COLIDX_PARAMETERNAME:
                return false;
            case COLIDX_PARAMETERVALUE:
                return true;
            case COLIDX_PARAMETEDEFAULTVALUE:
                return false;
            default:
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Метод не используется
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        #endregion

        #region Методы для извлечения значения переменной
        /// <summary>
        /// Создание сканера
        /// </summary>
        private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        /// <summary>
        /// Создание парсера
        /// </summary>
        private static IParser3 s_parser3 = APEnvironment.LanguageModelMgr.CreateParser(s_scanner) as IParser3;

        /// <summary>
        /// Проверяет, является ли введенное значение 
        /// допустимым для типа сетевой переменной
        /// </summary>
        /// <param name="stValuePrm">Введенное значение</param>
        /// <returns>Является ли значение допустимым для определенного типа</returns>
        private bool CheckValue(string stValuePrm)
        {
            string stValue = stValuePrm;

            if (_nwParam.Type.ToUpperInvariant() == "IPADDRESS") {
                try {
                    string[] fourValues = stValue.Split(new char[] { '.' });
                    if (fourValues.Length != 4) {
                        return false;
                    }
                    IPAddress.Parse(stValue);
                    return true;
                }
                catch {
                    return false;
                } 
            }

            // Подготовка к сравнению
            bool bError = false;
            Operator myOperator = Operator.None;
            bool bPositive = false;
            ulong ulValue = 0;
            ICompiledType td;

            // The type string itself is scanned and parsed as a type declaration to find its type
            // class; if the type cannot be parsed, every value is rejected.
            s_scanner.Initialize(_nwParam.Type);
            td = (s_parser3 as IParser3).ParseTypeDeclaration();
            if (td == null) {
                return false;
            }
            TypeClass type = (td as IType).Class;

            switch(type)
            {
                // Числовой
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.LWord:
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.ULInt:
                    // Integer types are checked by scanning a typed literal built from the type
                    // name. For type INT, input 42 becomes INT#42 and input 16#FF becomes
                    // INT#16#FF. The value passes only if the scanner produces a based-integer
                    // token and GetInteger reports no error.
                    s_scanner.Initialize(_nwParam.Type + "#" + stValue);
                    s_scanner.GetNext(ref s_token);
                    if (s_token.Type == TokenType.BasedInteger) {
                        s_scanner.GetInteger(s_token, ref ulValue, ref bPositive, ref myOperator, ref bError);
                        if (bError) {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                    break;
                // Булевый
                case TypeClass.Bool:
                    // Booleans are scanned as typed; the first token must be a boolean literal.
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(ref s_token);
                    if (s_token.Type != TokenType.Bool) {
                        return false;
                    }
                    break;
                // Строковый
                case TypeClass.String:
                    // Single quotes at either end are stripped and one pair is added back, so abc,
                    // 'abc' and ''abc'' all become the literal 'abc'.
                    stValue = stValue.Trim(new char[] { '\'' });
                    stValue = stValue.Insert(0, "\'");
                    stValue += "\'";
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(ref s_token);
                    if (s_token.Type != TokenType.String) {
                        return false;
                    }
                    break;
                // wstring
                case TypeClass.WString:
                    // Same handling as STRING but with double quotes, producing a wide-string
                    // literal.
                    stValue = stValue.Trim(new char[] { '"' });
                    stValue = stValue.Insert(0, "\"");
                    stValue += "\"";
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(ref s_token);
                    if (s_token.Type != TokenType.WString) {
                        return false;
                    }
                    break;
                // Численные
                case TypeClass.Real:
                case TypeClass.LReal:
                    // Reals use the same typed-literal prefix as integers, e.g. REAL#1.5, and must
                    // yield a based-float token that GetReal converts without error.
                    s_scanner.Initialize(_nwParam.Type + "#" + stValue);
                    s_scanner.GetNext(ref s_token);
                    if (s_token.Type == TokenType.BasedFloat) {
                        double value = new double();
                        s_scanner.GetReal(s_token, ref value, ref myOperator, ref bError);
                        if (bError) {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                    break;
                // Время
                case TypeClass.Time:
                    // Durations are scanned without a prefix, so the full literal must be typed.
                    // The converted value is thrown away; only the error flag counts.
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(ref s_token);
                    if (s_token.Type == TokenType.Duration) {
                        uint duration = new uint();
                        s_scanner.GetDuration(s_token, ref duration, ref bError);
                        if (bError) {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                    break;
                // Long time
                case TypeClass.LTime:
                    // Long durations reuse ulValue only as a throwaway target for the conversion.
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(ref s_token);
                    if (s_token.Type == TokenType.LDuration) {
                        s_scanner.GetLDuration(s_token, ref ulValue, ref bError);
                        if (bError) {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                    break;
                // Time of Day
                case TypeClass.TimeOfDay:
                    // Time of day and date-and-time values are accepted on token type alone, with
                    // no conversion step.
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(ref s_token);
                    if (s_token.Type != TokenType.TOD) {
                        return false;
                    }
                    break;
                // Date&Time
                case TypeClass.DateAndTime:
                    s_scanner.Initialize(stValue);
                    s_scanner.GetNext(ref s_token);
                    if (s_token.Type != TokenType.DT) {
                        return false;
                    }
                    break;
                // Any type class not listed above has all of its values rejected, so such
                // parameters cannot be changed through the table.
                default:
                    return false;
            }
            
            // After the one expected token the input must end. This rejects trailing text such as
            // TRUE FALSE or 5 6, which would otherwise pass on their first token.
            if (s_scanner.GetNext(ref s_token) != TokenType.EOS)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
