/*
 * A generic factory whose CreateProduct<T> builds a class T that must implement IProductT.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  internal interface IFactoryBase<IProductT>
  {
    T CreateProduct<T>() where T : class, IProductT;
  }
}
