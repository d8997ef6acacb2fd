/*
 * Tracks objects under generated string tokens made of a fixed prefix, a new GUID and the UTC time
 * in the sortable "s" format; an object may be registered only once, and removal drops every entry
 * carrying the token.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
	internal class InterProcessObjectTracker : ObjectTrackerBase<string>, IInterProcessObjectTracker
	{
		private readonly ICurrentTime _currentTime;
	    readonly IGuidGenerator _guidGenerator;

		public InterProcessObjectTracker(ICurrentTime currentTime, IGuidGenerator guidGenerator)
		{
			_currentTime = currentTime;
		    _guidGenerator = guidGenerator;
		}
		
		public override string RegisterObject(object targetObject)
        {
			if (_objects.Exists(o => o.Item2 == targetObject))
				throw new ApplicationException("Object already registered");
			
            var token = $"x86only-{_guidGenerator.NewGuid()}-{_currentTime.UtcNow.ToString("s")}";

			_objects.Add(new Tuple<string, object>(token, targetObject));

			return token;
        }

		public override void RemoveObject(string objectToken)
		{
			_objects.RemoveAll(o => o.Item1 == objectToken);
		}
	}
}
