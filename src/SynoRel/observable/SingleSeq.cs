/*
 * Seq narrowed to one content element, read either directly or through tryGetContent.
 */
using UnityEngine;

namespace SynoRel.observable
{
    public interface SingleSeq<T> : Seq<T>
    {
        T content { get; }
        bool tryGetContent(out T content);
	}


}
