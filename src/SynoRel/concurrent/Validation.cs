/*
 * Covariant result holder exposing hasException, an exception and a value.
 */
using System;

namespace SynoRel.concurrent
{
    public interface Validation<out T> 
	{
		bool hasException { get; }
		Exception exception { get; }
		T value { get; }

	}
}
