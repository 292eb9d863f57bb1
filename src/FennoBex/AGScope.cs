namespace FennoBex
{
    /// <summary>
    /// A panel's scope: it holds the panel model's map (LandeRia claims it by name).
    /// </summary>
    public class AGScope : MonoScope
    {
        protected override bool namespaced
        {
            get { return false; }
        }
    }
}
