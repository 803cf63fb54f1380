// Written for this build: the check of the DeleteObjects page's settings (the page is shipped with 252, the action is
// not): the number of objects and each object's path, as SelectObjects stores them.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    static class TestActionDeleteObjects
    {
        public static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 configHelper2 = (ITestConfigurationHelper2)Helpers.Configuration;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage message;
            if (!configHelper2.ValidateIntParameterValue(action, "NumObjects", true, true, out message))
            {
                messages.Add(message);
                return messages;
            }
            int nObjects = Helpers.CreateTestDataAccess(action).ReadInt("NumObjects");
            for (int i = 0; i < nObjects; i++)
                if (!configHelper2.ValidateStringParameterValue(action, string.Format("ObjectPath_{0}", i), true, out message))
                    messages.Add(message);
            return messages;
        }
    }
}
