/*
 * Void delegates taking zero to four arguments, contravariant in each, so a handler written for a
 * base type also fits a derived one.
 */
namespace SynoRel.concurrent
{
    public delegate void Procedure();
    public delegate void Procedure<in A>(A a);
    public delegate void Procedure<in A, in B>(A a, B b);
    public delegate void Procedure<in A, in B, in C>(A a, B b, C c);
    public delegate void Procedure<in A, in B, in C, in D>(A a, B b, C c, D d);
}
