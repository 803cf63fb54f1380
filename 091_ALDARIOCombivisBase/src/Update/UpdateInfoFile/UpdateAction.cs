/*
 * Eight update operations, numbered 0 to 7 in declaration order because none is assigned a value.
 */
namespace ALDARIO.Combivis.Base.Update.UpdateInfoFile
{
    public enum UpdateAction
    {
        COPY,
        EXECUTE,
        INSTALL_DEVDESC,
        INSTALL_LIB,
        UNZIP_AND_COPY,
        UNZIP_AND_EXECUTE,
        UNZIP_AND_INSTALL_LIB,
        UNZIP_AND_INSTALL_DEVDESC
    }
}
