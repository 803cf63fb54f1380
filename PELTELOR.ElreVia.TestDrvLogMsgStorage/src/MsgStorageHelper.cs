// Missing code of part 264 (not shipped with it), written for this build with only the members its callers use.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestDrvLogMsgStorage;

namespace PELTELOR.ElreVia
{
    /// <summary>The categories and messages of the host's message storage.</summary>
    internal static class MsgStorageHelper
    {
        /// <summary>A new list of the storage's categories (callers narrow it in place).</summary>
        internal static List<IMessageCategory> GetCategories()
        {
            return APEnvironment.MessageStorage.Categories.ToList();
        }

        internal static IEnumerable<MsgStorageMessage> GetMsgStorageEntries(IMessageCategory category)
        {
            return APEnvironment.MessageStorage.GetMessages(category).Select(m => new MsgStorageMessage(m, category.Text)).ToList();
        }
    }
}
