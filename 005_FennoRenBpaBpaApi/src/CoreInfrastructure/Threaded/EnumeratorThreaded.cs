/*
 * Wraps an IEnumerator so that MoveNext, Reset and Current go through ThreadedBase's RunFunction
 * or RunVoid. Current passes each non-null element through the supplied wrapper function and
 * returns null unchanged.
 */
using System;
using System.Collections;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class EnumeratorThreaded : ThreadedBase<IEnumerator>, IEnumerator
	{
		private readonly Func<object, object> _currentWrapper;

		public EnumeratorThreaded(Func<object, object> currentWrapper, IEnumerator inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
			_currentWrapper = currentWrapper;
		}

		public object Current => RunFunction(() =>
		{
			var inner = Inner;
			var raw = inner.Current;

			if (raw == null)
			{
				return null;
			}

			return _currentWrapper(raw);
		});
		public bool MoveNext()
		{
			return RunFunction(() => Inner.MoveNext());
		}
		public void Reset()
		{
			RunVoid(() => Inner.Reset());
		}
	}
}
