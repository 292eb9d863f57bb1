/*
 * Mutating list operations by index or at either end, including in-place update of an element.
 */
namespace SynoRel.observable
{
    public interface ListOps<V>
	{
		void insert(int idx, V value);
		void prepend(V value);
		void append(V value);
		void removeAt(int idx);
		void removeFirst();
		void removeLast();
		void update(int idx, V newValue);
	}

}
