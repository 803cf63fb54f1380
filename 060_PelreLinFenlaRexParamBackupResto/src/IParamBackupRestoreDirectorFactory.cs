/*
 * Returns the director that carries out the given backup or restore action type.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  internal interface IParamBackupRestoreDirectorFactory
  {
    IParameterBackupRestoreDirector GetDirector(ActionType actionType);
  }
}
