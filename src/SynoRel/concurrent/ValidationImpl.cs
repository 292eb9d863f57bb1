using System;

namespace SynoRel.concurrent
{
	/// <summary>
	/// The immutable outcome of a future: a value, or the exception it failed with.
	/// </summary>
	public class ValidationImpl<T> : Validation<T>
	{
		public ValidationImpl (T value)
		{
			this.value = value;
		}

		public ValidationImpl (Exception exception)
		{
			this.exception = exception;
		}

		public bool hasException {
			get { return exception != null; }
		}

		public Exception exception { get; private set; }

		public T value { get; private set; }
	}
}
