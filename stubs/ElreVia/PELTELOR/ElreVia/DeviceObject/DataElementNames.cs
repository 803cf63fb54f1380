// Stand-in of the host (IDE core): IParameter3/IParameter5/IDataElement4.SetName as part 058 calls them. Those interfaces
// have implementers in the repository without it (tests' stubs), so it is an extension member: an element that is an
// IDataElement8 (the device object plug-in's) takes the name; another takes none.
namespace PELTELOR.ElreVia.DeviceObject
{
    public static class DataElementNames
    {
        extension(IDataElement element)
        {
            public void SetName(IStringRef name)
            {
                var element8 = element as IDataElement8;
                if (element8 == null)
                    throw new System.NotSupportedException("The data element takes no name.");
                element8.SetName(name);
            }
        }
    }
}
