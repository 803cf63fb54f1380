/*
 * Imports and exports variable declarations as a legacy binary Excel workbook (.xls) through
 * NPOI's HSSF classes. The first sheet's name carries the object type, row one is a header naming
 * the columns, and each later row holds one variable. On load, the header may list the columns in
 * any order. It is mapped onto a fixed logical order, and the rows are read through that mapping.
 * Save always writes the columns in the fixed order. The online state of the device decides which
 * column set is used, online adding CurrentValue, so the two modes do not read each other's files.
 */
using System.Collections.Generic;
using System.IO;
using System;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Text;
using PELTELOR.ElreVia.VarDeclObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.Archive
{
    internal class VarExcelFile : IVarArchiveFile
    {
        /// <summary>
        /// The offline column set, in the order Save writes it. Its positions must match
        /// VarColumnIndex, and AddVariable must write cells in this same order.
        /// </summary>
        private readonly List<string> _columnNameList = new List<string>() 
        {
            "Scope",
            "Flags",
            "Name",
            "Address",
            "DataType", 
            "InitValue",
            "Comment", 
            "Attributes"
        };

        /// <summary>
        /// The online column set, which adds CurrentValue after InitValue; positions must match
        /// OnlineVarColumnIndex.
        /// </summary>
        private readonly List<string> _onlineColumnNameList = new List<string>() 
        {
            "Scope",
            "Flags",
            "Name",
            "Address",
            "DataType", 
            "InitValue",
            "CurrentValue",
            "Comment", 
            "Attributes"
        };

        /// <summary>
        /// Logical slots in the offline column list, used to index the header-to-sheet mapping
        /// built in LoadAllVariables.
        /// </summary>
        private enum VarColumnIndex
        {
            ColumnScope = 0,
            ColumnFlags = 1,
            ColumnName = 2,
            ColumnAddress = 3,
            ColumnDataType = 4,
            ColumnInitValue = 5,
            ColumnComment =6,
            ColumnAttributes=7
        }

        /// <summary>
        /// Logical slots in the online column list; from CurrentValue onward each value is one
        /// higher than its offline counterpart.
        /// </summary>
        private enum OnlineVarColumnIndex
        {
            ColumnScope = 0,
            ColumnFlags = 1,
            ColumnName = 2,
            ColumnAddress = 3,
            ColumnDataType = 4,
            ColumnInitValue = 5,
            ColumnCurrentValue = 6,
            ColumnComment = 7,
            ColumnAttributes = 8
        }

        /// <summary>
        /// Holds the message from the most recent failure. It is never cleared, so it is meaningful
        /// only after a false result.
        /// </summary>
        private string _resultErrorMessage = String.Empty;

        public string ErrorMessage
        {
            get
            {
                return _resultErrorMessage;
            }
        }

        
        /// <summary>
        /// Checks run in order: the first sheet must exist, its name must be a supported object
        /// type, and the name must equal objType ignoring case. Then the header and rows are
        /// parsed. Any exception, including an unreadable or non-.xls file, is reported as an
        /// import failure with the exception text.
        /// </summary>
        public bool Load(string filePath, string objType, out IList<VarDeclaration> allVariables)
        {
            allVariables = new List<VarDeclaration>();

            try
            {
                using (FileStream strmFile = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // HSSFWorkbook reads only the binary .xls format; an .xlsx file throws here
                    // and ends up in the catch below.
                    HSSFWorkbook workbook = new HSSFWorkbook(strmFile);
                    ISheet sheet = workbook.GetSheetAt(0);
                    if (null == sheet)
                    {
                        _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.VARIABLE_IMPORT_ERROR_NO_DATA;
                        return false;
                    }

                    // The sheet name is used as the object type, matching Save, which names the
                    // sheet after objType.
                    var fileType = sheet.SheetName;
                    if (!VarDeclareEditorHelper.IsSupportedObjType(fileType))
                    {
                        _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.VARIABLE_IMPORT_ERROR_UNSUPPORTED_SCOPE;
                        return false;
                    }
                    if (!String.Equals(objType, fileType, StringComparison.OrdinalIgnoreCase))
                    {
                        // The selected target file cannot apply this variable.
                        _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.VARIABLE_IMPORT_ERROR_INCOMPATIBLE_SCOPE;
                        return false;
                    }
                    return LoadAllVariables(sheet, allVariables);
                }
            }
            catch (Exception e)
            {
                _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.VARIABLE_IMPORT_FAILURE + Environment.NewLine + e.Message;
            }
            
            return false;
        }

        /// <summary>
        /// The first row is treated as the header and the remaining rows as variables. Every header
        /// cell must name a column from the active set, and no name may repeat, ignoring case.
        /// Since the header also needs at least as many cells as the set has columns, it ends up
        /// holding exactly that set in some order.
        /// </summary>
        private bool LoadAllVariables(ISheet sheet, IList<VarDeclaration> allVariables)
        {
            
            bool isOnline = Utilities.IsDeviceOnline();

            IRow fristRow = sheet.GetRow(sheet.FirstRowNum);
            // LastCellNum is one past the last cell index, so it works as a count for the header
            // width check.
            List<string> columnList = isOnline ? _onlineColumnNameList : _columnNameList;

            // 驗證column數量
            if (fristRow.LastCellNum < columnList.Count)
            {
                _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.INVALID_ARCHIVE_FILE_MSG;
                return false;
            }

            // 指定column的順序
            int[] indexArray = new int[_columnNameList.Count];
            if (isOnline)
            {
                // indexArray maps a logical slot to a physical sheet column; its length follows
                // the active column set.
                indexArray = new int[_onlineColumnNameList.Count];
            }

            //驗證Online的必要column有沒有被帶入
            bool isContainHeader = false;
            List<string> listCheckName = new List<string>();
            for (int iColumn = 0; iColumn < fristRow.LastCellNum; ++iColumn)
            {
                // A blank header cell reads as an empty string, matches no column name, and fails
                // the file.
                var columnName = GetCellValue(fristRow, iColumn);
                if (columnName.Equals("CurrentValue", StringComparison.OrdinalIgnoreCase))
                {
                    isContainHeader = true;
                }

                // 比對column名稱，這邊因為檔案指定只有1個sheet，所以只需檢查excel有沒有與當次所需要的columns列完全相符 
                int realColumnIndex = columnList.FindIndex(name => String.Equals(columnName, name, StringComparison.OrdinalIgnoreCase));
                if (realColumnIndex == -1)
                {
                    // An online-only sheet opened offline gets a dedicated message; every other
                    // unknown header name gets the generic invalid-file message.
                    if (string.Equals(columnName, "CurrentValue", StringComparison.OrdinalIgnoreCase) && !isOnline)
                    {
                        _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.VARIABLE_ONLINE_XLS_INVALID;
                    }
                    else
                    {
                        _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.INVALID_ARCHIVE_FILE_MSG;
                    }
                    return false;
                }

                // For a header "Name, Scope, …", Name is logical slot 2 and sits in sheet column
                // 0, so indexArray[2] = 0; Scope sets indexArray[0] = 1.
                indexArray[realColumnIndex] = iColumn;

                // A header name seen twice, ignoring case, rejects the file; the new name is
                // recorded after this check.
                if (-1 != listCheckName.FindIndex(name => String.Equals(columnName, name, StringComparison.OrdinalIgnoreCase)))
                {
                    _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.INVALID_ARCHIVE_FILE_MSG;
                    return false;
                }
                listCheckName.Add(columnName);
            }

            //驗證所有column名稱都有被設定
            foreach (var col in listCheckName)
            {
                if (-1 == listCheckName.FindIndex(name => String.Equals(col, name, StringComparison.OrdinalIgnoreCase)))
                {
                    _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.INVALID_ARCHIVE_FILE_MSG;
                    return false;
                }
            }

            //線上模式但是id 沒有CurrentValue
            if (isOnline && !isContainHeader)
            {
                _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.INVALID_ARCHIVE_FILE_MSG;
                return false;
            }

            // Data rows run from just after the header up to LastRowNum inclusive. Rows that were
            // never created come back as null and are skipped, and rows with an empty Scope
            // produce no variable.
            for (int iRow = sheet.FirstRowNum + 1; iRow <= sheet.LastRowNum; ++iRow)
            {
                IRow row = sheet.GetRow(iRow);
                if (null == row)
                {
                    continue;
                }

                VarDeclaration varObj = null;
                if (isOnline)
                {
                    varObj = CreateOnlineVarDeclaration(row, indexArray);
                }
                else
                {
                    varObj = CreateVarDeclaration(row, indexArray);
                }

                if (null != varObj)
                {
                    allVariables.Add(varObj);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads every field of a data row through indexArray, so it works whatever the column
        /// order in the sheet. Missing cells read as empty strings, never null.
        /// </summary>
        protected VarDeclaration CreateOnlineVarDeclaration(IRow rowData, int[] indexArray)
        {
            // Check if there's any item should be included
            var strScope = GetCellValue(rowData, indexArray[(int)OnlineVarColumnIndex.ColumnScope]);
            // A row whose Scope cell is empty or missing yields null, and the caller skips it.
            if (string.IsNullOrEmpty(strScope))
            {
                return null;
            }

            var strName = GetCellValue(rowData, indexArray[(int)OnlineVarColumnIndex.ColumnName]);
            var strDataType = GetCellValue(rowData, indexArray[(int)OnlineVarColumnIndex.ColumnDataType]);

            VarDeclaration varObj = new VarDeclaration();
            {
                varObj.Name = strName.Trim();
                varObj.Type = strDataType.Trim();

                VarDeclarationScope scope;
                // Scope parsing is case-sensitive and falls back to None, while Flags below is
                // parsed ignoring case.
                if (!Enum.TryParse(strScope, out scope))
                {
                    scope = VarDeclarationScope.None;
                }
                varObj.Scope = scope;

                string strFlags = GetCellValue(rowData, indexArray[(int)OnlineVarColumnIndex.ColumnFlags]);
                VarDeclarationFlags flags;
                if (!string.IsNullOrEmpty(strFlags) && Enum.TryParse(strFlags, true, out flags))
                {
                    varObj.Flags = flags;
                }

                string strAddr = GetCellValue(rowData, indexArray[(int)OnlineVarColumnIndex.ColumnAddress]);
                varObj.SetAddress(strAddr);

                string strInitValue = GetCellValue(rowData, indexArray[(int)OnlineVarColumnIndex.ColumnInitValue]);
                varObj.InitValue = strInitValue;

                string VaValue = GetCellValue(rowData, indexArray[(int)OnlineVarColumnIndex.ColumnCurrentValue]);
                varObj.Value = VaValue;
                // String-typed current values are wrapped in single quotes, as in the XML archive.
                // Type "STRING(10)" with cell text abc gives 'abc'; "WSTRING(10)" is left as is.
                if (varObj.Type.Equals("STRING", StringComparison.OrdinalIgnoreCase) ||
                    (varObj.Type.Contains("STRING") && !varObj.Type.Contains("WSTRING")))
                {
                    varObj.Value = varObj.Value = "'" + varObj.Value + "'";
                }

                string strComments = GetCellValue(rowData, indexArray[(int)OnlineVarColumnIndex.ColumnComment]);
                varObj.SetComment(strComments);

                string strPragmas = GetCellValue(rowData, indexArray[(int)OnlineVarColumnIndex.ColumnAttributes]);
                varObj.SetPragmas(strPragmas);
            }

            return varObj;
        }


        /// <summary>
        /// Builds a variable the same way as CreateOnlineVarDeclaration, reading through the
        /// offline slots and leaving Value unset.
        /// </summary>
        protected VarDeclaration CreateVarDeclaration(IRow rowData, int[] indexArray)
        {
            // Check if there's any item should be included
            var strScope = GetCellValue(rowData, indexArray[(int)VarColumnIndex.ColumnScope]);
            if (string.IsNullOrEmpty(strScope))
            {
                return null;
            }

            var strName = GetCellValue(rowData, indexArray[(int)VarColumnIndex.ColumnName]);
            var strDataType = GetCellValue(rowData, indexArray[(int)VarColumnIndex.ColumnDataType]);

            VarDeclaration varObj = new VarDeclaration();
            {
                varObj.Name = strName.Trim();
                varObj.Type = strDataType.Trim();

                VarDeclarationScope scope;
                if (!Enum.TryParse(strScope, out scope))
                {
                    scope = VarDeclarationScope.None;
                }
                varObj.Scope = scope;

                string strFlags = GetCellValue(rowData, indexArray[(int)VarColumnIndex.ColumnFlags]);
                VarDeclarationFlags flags;
                if (!string.IsNullOrEmpty(strFlags) && Enum.TryParse(strFlags, true ,out flags))
                {
                    varObj.Flags = flags;
                }

                string strAddr = GetCellValue(rowData, indexArray[(int)VarColumnIndex.ColumnAddress]);
                varObj.SetAddress(strAddr);

                string strInitValue = GetCellValue(rowData, indexArray[(int)VarColumnIndex.ColumnInitValue]);
                varObj.InitValue = strInitValue;

               
                string strComments = GetCellValue(rowData, indexArray[(int)VarColumnIndex.ColumnComment]);
                varObj.SetComment(strComments);

                string strPragmas = GetCellValue(rowData, indexArray[(int)VarColumnIndex.ColumnAttributes]);
                varObj.SetPragmas(strPragmas);
            }

            return varObj;
        }

        private string GetCellValue(IRow rowData, int index) 
        {
            // GetCell returns null for a cell that was never created, and "as HSSFCell" gives null
            // for any other cell type; either way the result is an empty string.
            return GetCellValue(rowData.GetCell(index) as HSSFCell);
        }

        private string GetCellValue(HSSFCell cell)
        {
            if (null == cell)
            {
                return string.Empty;
            }

            // The result is the cell's text form. Numeric cells use double.ToString in the current
            // culture, and Boolean cells give "True" or "False".
            switch (cell.CellType)
            {
                case CellType.Numeric:
                    return cell.NumericCellValue.ToString();
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Formula:
                    // A formula cell returns its formula text prefixed with "=", not its computed
                    // result.
                    return "=" + cell.CellFormula;
                case CellType.Blank:
                    return string.Empty;
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString();
                case CellType.Error:
                    return cell.ErrorCellValue.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the whole workbook in memory: one sheet named objType, a header row from the
        /// active column list, and one row per variable in input order, starting at row 1. It then
        /// writes the file, overwriting any existing one. Any exception is reported as an export
        /// failure.
        /// </summary>
        public bool Save(string filePath, IEnumerable<VarDeclaration> variables, string objType)
        {
            try
            {
                HSSFWorkbook workbook = new HSSFWorkbook();
                // The sheet name is what Load later compares against objType, so the two must
                // agree for a round trip.
                ISheet sheet = workbook.CreateSheet(objType);

                IRow rootRow = sheet.CreateRow(0);
                bool isOnline = Utilities.IsDeviceOnline();
                if (isOnline) // online列表
                {
                    for (int iColumn = 0; iColumn < _onlineColumnNameList.Count; ++iColumn)
                    {
                        rootRow.CreateCell(iColumn).SetCellValue(_onlineColumnNameList[iColumn]);
                    }
                }
                else
                {
                    for (int iColumn = 0; iColumn < _columnNameList.Count; ++iColumn)
                    {
                        rootRow.CreateCell(iColumn).SetCellValue(_columnNameList[iColumn]);
                    }
                }

                //Create Variable Rows
                int iRowIndex = 1;
                // Every variable gets its own row, unlike the XML archive, which drops unnamed or
                // None-scoped entries.
                foreach (VarDeclaration variable in variables)
                {
                    IRow row = sheet.CreateRow(iRowIndex++);
                    AddVariable(row, variable, isOnline);
                }
                //Resize the cells
                for (int iColumn = 0; iColumn < _columnNameList.Count; ++iColumn)
                {
                    sheet.AutoSizeColumn(iColumn);
                }

                // FileMode.Create truncates an existing file or creates a new one.
                using (FileStream strmFile = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(strmFile);
                    strmFile.Flush();
                }
                
            }
            catch (Exception e)
            {
                _resultErrorMessage = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.VARIABLE_EXPORT_RESULT_FAILURE + Environment.NewLine + e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null or empty values create no cell. Load reads a missing cell back as an empty string,
        /// so null and empty are not distinguished after a round trip.
        /// </summary>
        private void CreateCell(IRow rowData, int columnIndex, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            rowData.CreateCell(columnIndex).SetCellValue(value);
        }

        /// <summary>
        /// Writes cells by position in the same order as the column lists, placing CurrentValue at
        /// column 6 only when online. If this order and the lists fall out of step, Load maps
        /// columns wrongly.
        /// </summary>
        private void AddVariable(IRow rowData, VarDeclaration variable, bool isOnline)
        {
            int iColumnIndex = 0;
            //Scope
            CreateCell(rowData, iColumnIndex++, variable.Scope.ToString());
            // Flags
            CreateCell(rowData, iColumnIndex++, variable.GetFlagsFormatText());
            // Name
            CreateCell(rowData, iColumnIndex++, variable.Name);
            //Address
            CreateCell(rowData, iColumnIndex++, variable.Address);
            //DataType
            CreateCell(rowData, iColumnIndex++, variable.Type);
            //InitialValue
            CreateCell(rowData, iColumnIndex++, variable.InitValue);
            //Online CurrentValue
            if (isOnline)
            {
                CreateCell(rowData, iColumnIndex++, variable.Value);
            }

            //Comment
            CreateCell(rowData, iColumnIndex++, variable.Comment);
            //Attributes
            StringBuilder attributesTxt = new StringBuilder();
            foreach (var attr in variable.PragmaList)
            {
                attributesTxt.Append(attr);
                attributesTxt.AppendLine();
            }
            CreateCell(rowData, iColumnIndex, attributesTxt.ToString());
           
        }
    }
}
