// Stands in for UnityEngine.Assertions, which src only imports: the namespace exists.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
