// Stands in for TextMesh Pro (TMPro), which src only imports: the namespace exists.
namespace TMPro
{
    public class TMP_Dropdown : UnityEngine.UI.Selectable { }
}
