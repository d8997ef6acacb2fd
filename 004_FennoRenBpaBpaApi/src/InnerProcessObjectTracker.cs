/*
 * Tracks objects for in-process use by handing out each object's COM IUnknown pointer as its
 * token; registering adds a reference to that pointer and removing releases it, so the two calls
 * must be paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal class InnerProcessObjectTracker: ObjectTrackerBase<IntPtr>, IInnerProcessObjectTracker
    {
		public override IntPtr RegisterObject(object targetObject)
		{
			var token = Marshal.GetIUnknownForObject(targetObject);
			_objects.Add(new Tuple<IntPtr, object>(token, targetObject));

			return token;
		}

        public override void RemoveObject(IntPtr objectToken)
        {
            var objectsToRemove =
                _objects.Where(o => (IntPtr)o.Item1 == objectToken).ToList();
            foreach (var objectToRemove in objectsToRemove)
            {
                _objects.Remove(objectToRemove);
                // One Release per removed entry balances the reference taken by
                // GetIUnknownForObject for that entry at registration.
                Marshal.Release(objectToRemove.Item1);
            }
		}
		
		public override object GetObject(IntPtr objectToken)
		{
		    // Turns the pointer straight back into its managed object without consulting the
		    // tracked list.
		    var targetObject = Marshal.GetObjectForIUnknown(objectToken);
			return targetObject;
		}
    }
}
