// Written for this build (part 056's own missing code): the data-binding context of an editor page's validation rules
// (the family's resolver binds "{Name}" in a rule to the context's property of that name).
namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>A page context without data of its own.</summary>
    public class EditorPageViewModel
    {
    }

    /// <summary>A page context of one indexed item (e.g. the work index of a counter): the rules bind "{Index}".</summary>
    public class EditorPageViewModel<T> : EditorPageViewModel
    {
        public EditorPageViewModel(T index)
        {
            Index = index;
        }

        public T Index { get; }
    }
}
