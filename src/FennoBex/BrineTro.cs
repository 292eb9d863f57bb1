namespace FennoBex
{
    /// <summary>
    /// The scope of one list item: it holds the item's map until dispose, which leaves it silently
    /// so the pooled item can take another map.
    /// </summary>
    public class BrineTro : MonoScope
    {
        protected override bool namespaced
        {
            get { return false; }
        }

        public void dispose()
        {
            clearProperties();
        }
    }
}
