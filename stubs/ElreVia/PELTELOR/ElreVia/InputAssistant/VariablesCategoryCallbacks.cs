// Stand-in of the host (IDE core) type VariablesCategoryCallbacks: a plain replacement so the parts compile and run; not the real host.
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// The callback of a variables category, as the parts set it on IVariablesInputAssistantCategory. That interface
    /// has implementers in the repository without it (tests' doubles), so it is an extension member; the callback is
    /// kept per category, and the input assistant's variables category (179) asks it.
    /// </summary>
    public static class VariablesCategoryCallbacks
    {
        sealed class Box
        {
            public AcceptVariableEventHandler Callback;
        }

        static readonly ConditionalWeakTable<IVariablesInputAssistantCategory, Box> s_callbacks = new ConditionalWeakTable<IVariablesInputAssistantCategory, Box>();

        extension(IVariablesInputAssistantCategory category)
        {
            /// <summary>Asked for each variable offered (null: all are offered).</summary>
            public AcceptVariableEventHandler CallbackVariable
            {
                get { return s_callbacks.GetValue(category, c => new Box()).Callback; }
                set { s_callbacks.GetValue(category, c => new Box()).Callback = value; }
            }
        }
    }
}
