/*
 * Reaches an object held by a tracker through a string token that holds its integer handle.
 */
using System;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;

namespace FennoRen.Bpa.BpaApi
{
    internal class InProcessX86ObjectProxy : IInProcessX86ObjectProxy
    {
        private readonly IInnerProcessObjectTracker _objectTracker;
        private readonly string _objectToken;

        public InProcessX86ObjectProxy(string objectToken, IInnerProcessObjectTracker objectTracker)
        {
            _objectToken = objectToken;
            _objectTracker = objectTracker;
        }

        /// <summary>
        /// The token is parsed as an int on every access; a non-numeric token throws
        /// FormatException.
        /// </summary>
        object IInProcessX86ObjectProxy.TargetObject => _objectTracker.GetObject(new IntPtr(int.Parse(_objectToken)));

        public void Dispose()
        {
            _objectTracker.RegisterObject(_objectToken);
        }
    }

}
