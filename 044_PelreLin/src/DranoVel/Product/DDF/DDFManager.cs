/*
 * Locates DDF files for a product class and code and creates the matching device description by
 * reflection. CreateDDFByFullProductCode first builds a cached map from each ProductClassCode to a
 * type name, then turns the numeric class string into the enum. It then resolves the file path,
 * checking the component root folder before the application base folder. If the file exists, or
 * the class is Unknown, it instantiates the mapped type with (path, version); otherwise it returns
 * a parameterless UnknownDdf. The map and the last resolved class are static state shared by all
 * calls.
 */
namespace PelreLin.DranoVel.Product.DDF
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using PELTELOR.ElreVia.Core.Components;

    public static class DDFManager
    {
        #region Constants
        /// <summary>
        /// Example: class Plc in assembly A resolves to "PelreLin.DranoVel.Product.DDF.PlcDdf, A".
        /// </summary>
        private const string CLASS_TYPE_TEMPLATE = "PelreLin.DranoVel.Product.DDF.{0}Ddf, {1}";
        /// <summary>
        /// Gives "&lt;class&gt;&lt;code&gt;.ddf"; class "3" with code "0x1A" becomes "31A.ddf".
        /// </summary>
        private const string DDF_FILENAME_TEMPLATE = "{0}{1}.ddf";
        private const string DDF_PATH = "DeviceData\\DDF";
        #endregion

        #region Properties
        /// <summary>
        /// Resolves to &lt;RootFolder&gt;\Common\DeviceData, read again from ComponentManager on
        /// each access.
        /// </summary>
        public static string DeviceDataPath 
        {
            get 
            { 
                return Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "DeviceData");
            }
        }

        /// <summary>
        /// Built once on first use and holds an entry for every ProductClassCode member.
        /// </summary>
        private static Dictionary<ProductClassCode, string> DicProdClassMappedDdfType { get; set; }

        /// <summary>
        /// Overwritten by every CreateDDFByFullProductCode call, so it holds the class from the
        /// most recent call.
        /// </summary>
        private static ProductClassCode ProductClassEnum { get; set; }
        #endregion

        #region Constructors
        static DDFManager()
        {
        }
        #endregion

        #region Private Methods
        private static void SetDicProdClassMappedDdfType() 
        {
            // Skipped after the first call, so later calls reuse the same map.
            if (DicProdClassMappedDdfType == null)
            {
                DicProdClassMappedDdfType = new Dictionary<ProductClassCode, string>();
                foreach (ProductClassCode eachItem in Enum.GetValues(typeof(ProductClassCode)))
                {
                    //ddf檔對應的class名稱
                    var className = eachItem.ToString();
                    // Uses the executing assembly's name, so every mapped class must be found in
                    // this assembly.
                    DicProdClassMappedDdfType.Add(eachItem, string.Format(CLASS_TYPE_TEMPLATE, className, System.Reflection
                        .Assembly.GetExecutingAssembly().GetName().Name));
                }
            }                      
        }

		/// <summary>
        /// 依产品类型建立对应的DDF实例，以IDeviceDescription接收
        /// </summary>
        /// <param name="productClass">产品类型</param>
        /// <param name="productCode">CPUCode</param>
        /// <param name="ddfVersion">ddf版本</param>
        public static IDeviceDescription CreateDDFByFullProductCode(string productClass, string productCode, string ddfVersion)
        {
            SetDicProdClassMappedDdfType();
            ProductClassEnum = GetProductClassEnum(productClass);
            IDeviceDescription deviceDescription = null;

            string fullPath = GetDdfFullPath(productClass, productCode);
            // Unknown maps to "UnknownDdf", whose (string, string) constructor ignores the path,
            // so this branch works even when the file is missing.
            if (File.Exists(fullPath) || ProductClassEnum == ProductClassCode.Unknown) //存在path或者未知ddf类型
            {
                // The mapped type must offer a (string, string) constructor, as PlcDdf and
                // UnknownDdf do.
                deviceDescription = (IDeviceDescription)Activator.CreateInstance(Type.GetType(DicProdClassMappedDdfType[ProductClassEnum]), fullPath, ddfVersion);
            }
            else
            {
                // A known class whose file is absent from both folders ends here with default
                // placeholder values.
                deviceDescription = new UnknownDdf();
            }   
            

            return deviceDescription;
        }

        private static string GetDdfFileName(string productClass, string productCode)
        {
            // Splits on lowercase 'x' and keeps the second segment when there is one: "0x1A" gives
            // "1A", and "1A" stays "1A".
            var productCodeArray = productCode.Split('x');
            var productCodeAfterSplit = productCodeArray.Length > 1 ? productCodeArray[1] : productCodeArray[0];
            return string.Format(DDF_FILENAME_TEMPLATE, productClass, productCodeAfterSplit); //根据产品类型，拿到对应的DDF文件名
        }

        public static string GetDdfFullPath(string productClass, string productCode)
        {
            string deviceDataPath = default;
            string fullPath = default;

            deviceDataPath = DeviceDataPath;
            // A null DeviceDataPath leaves fullPath null, File.Exists then returns false, and the
            // base-folder fallback is used.
            if (deviceDataPath != default)
            {
                fullPath = Path.Combine(deviceDataPath, "DDF", productClass, GetDdfFileName(productClass, productCode));
                
            }

            // The fallback path is returned even if it does not exist either; callers check
            // File.Exists themselves.
            if (!File.Exists(fullPath))
            {
                deviceDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceData");
                fullPath = Path.Combine(deviceDataPath, "DDF", productClass, GetDdfFileName(productClass, productCode));
            }

            return fullPath;
        }

        public static ProductClassCode GetProductClassEnum(string productClass) 
        {
            // Expects a decimal number from 0 to 255; other text makes Convert.ToByte throw.
            // Enum.ToObject also accepts values with no named member, so "3" simply becomes
            // (ProductClassCode)3.
            var enumStr = Convert.ToByte(productClass);
            return (ProductClassCode)Enum.ToObject(typeof(ProductClassCode), enumStr);
        }

        /// <summary>
        /// 将产品型号转换成十六进制
        /// </summary>
        /// <param name="productClass">产品型号</param>
        /// <returns>十六进制</returns>
        public static string ProductClassCodeToString(string productClass)
        {
            // "ASDA" is parsed as "ASD"; names that match no member, in any letter case, become
            // Unknown.
            productClass = (productClass == "ASDA") ? "ASD" : productClass;
            ProductClassCode result;
            result = (ProductClassCode)(Enum.TryParse<ProductClassCode>(productClass, true, out result) ? (int)result : (int)ProductClassCode.Unknown);
            // The cast to byte keeps only the low 8 bits, so the result lies between "0000" and
            // "00FF"; for example, 12 gives "000C".
            var prodClass = (byte)(int)result;

            return prodClass.ToString("X4"); //X代表十六进制，4 表示返回值至少(不足补0)为四位
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 取得DeltaDevice.xml路徑
        /// </summary>
        public static string GetDeviceXMLlPath() 
        {
            // Only builds the path under the root folder's Common\Device directory; it does not
            // check that the file exists.
            var path = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "DeltaDevice.xml");
            return path;
        }
        #endregion


    }
}
