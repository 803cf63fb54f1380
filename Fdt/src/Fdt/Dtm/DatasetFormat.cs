// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm
{
    /// <summary>The format of a DTM's data set (a DTM can read data sets of the formats it supports).</summary>
    public class DatasetFormat
    {
        public DatasetFormat()
        {
        }

        public DatasetFormat(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; set; }

        public string Name { get; set; }
    }
}
