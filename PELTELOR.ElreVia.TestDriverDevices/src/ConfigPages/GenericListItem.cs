// Missing code of part 247 (not shipped with it), written for this build: an item of a combo box, a value shown by its text.
namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    internal class GenericListItem<T>
    {
        internal GenericListItem(T value, string stText)
        {
            Value = value;
            Text = stText;
        }

        public T Value { get; }

        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
