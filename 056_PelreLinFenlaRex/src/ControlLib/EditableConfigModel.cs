/*
 * Lets editable configuration models share one check before applying a change: while a project
 * comparison is running, CanChange shows an error and refuses the change.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ControlLib
{
    public class EditableConfigModel : ValidatableObservableObject
    {
        protected virtual bool CanChange<T>(T value)
        {
            if (HighSpeedIO.ProjectTreeService.Instance.InProjectCompare())
            {
                HighSpeedIO.APEnvironment.Engine.MessageService.Error(HighSpeedIO.Resources.ERROR_MSG_CANNOT_MODIFY_IN_PROJECT_COMPARE);
                return false;
            }

            return true;
        }
    }
}
