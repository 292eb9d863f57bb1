/*
 * Future contract exposing a value, an exception, completion and success flags and a message,
 * composed through map, flatmap and andThen, with completion, success and failure handlers.
 * FutureWithProgress adds a float progress and overloads that carry progress through each step.
 */
using System;

namespace SynoRel.concurrent
{
	public interface FutureWithProgress<A>: Future<A>
	{
		float progress { get; }

		FutureWithProgress<B> map<B>(Function<A, B> fn);

		FutureWithProgress<B> flatmap<B>(Function<A, Future<B>> fn);

		FutureWithProgress<B> map<B>(Function<A, B> fn, Function<float, float> mapProgressFn);
		FutureWithProgress<B> flatmap<B>(Function<A, Future<B>> fn, Function<float, float> mapProgressFn);
		/// <summary>
		/// combine pairs this future with futureB, joining the two results with combineFn and the
		/// two progress values with combineProgressFn.
		/// </summary>
		FutureWithProgress<C> combine<B,C>(FutureWithProgress<B> futureB, Function<A, B, C> combineFn, Function<float, float, float> combineProgressFn);
	}

	public interface Future<A>
	{
		A value { get; }

		Exception exception { get; }

		bool isCompleted { get; }

		bool isSuccess { get; }

		bool isFailure { get; }

		string message { get; }

		Future<B> map<B>(Function<A, B> fn);

		Future<A> andThen(Procedure<Validation<A>> fn);

		Future<B> flatmap<B>(Function<A, Future<B>> fn);

		void onComplete(Procedure<Validation<A>> handler);

		void onSuccess(Procedure<A> handler);

		void onFailure(Procedure<Exception> handler);

	}
}
