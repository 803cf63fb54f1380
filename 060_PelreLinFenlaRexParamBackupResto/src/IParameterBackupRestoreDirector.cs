/*
 * Runs an action as a series of steps. GetAllSteps describes them, and Execute runs them and
 * returns the messages produced.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System.Collections.Generic;

  internal interface IParameterBackupRestoreDirector
  {
    IEnumerable<StepInfo> GetAllSteps();

    IEnumerable<IMessage> Execute();
  }
}
