/*
 * Interface with no access modifier, so internal to its assembly: a value holder with get, set and
 * handler registration.
 */
using SynoRel.concurrent;

namespace SynoRel.datastructure
{

    interface IVariable<T>
    {
        void handle(Procedure<T> handler);
        Registration explicitHandle(Procedure<T> handler);
        void unhandle();
        T getValue { get; }
        void setValue(T newValue);
    }


}
