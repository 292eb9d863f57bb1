// Stands in for UnityEngine.Networking, which src only imports: the namespace exists, no network.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
