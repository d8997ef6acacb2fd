/*
 * Keeps a list of token and object pairs shared by the derived trackers, which decide how tokens
 * are made and removed; lookups scan it linearly, GetObject throws KeyNotFoundException for an
 * unknown token, and GetToken, which matches by reference, throws InvalidOperationException for an
 * unregistered object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{

    internal abstract class ObjectTrackerBase<TTokenType> : IObjectTracker<TTokenType>
    {
		protected readonly List<Tuple<TTokenType, object>> _objects = new List<Tuple<TTokenType, object>>();
		
		protected ObjectTrackerBase()
		{ }
		
        public abstract TTokenType RegisterObject(object targetObject);

		public abstract void RemoveObject(TTokenType objectToken);
		
		public virtual object GetObject(TTokenType objectToken)
		{
			var objectOrNull = _objects.FirstOrDefault(o => o.Item1.Equals(objectToken))?.Item2;

		    if (objectOrNull == null)
		        throw new KeyNotFoundException(objectToken.ToString());

		    return objectOrNull;
		}
		
		public virtual TTokenType GetToken(object targetObject)
		{
			return _objects.First(o => o.Item2 == targetObject).Item1;
		}
	}
}
