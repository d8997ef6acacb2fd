/*
 * Declares an exception type that adds no members to Exception.
 */
using System;

namespace BPAClientControl.BPAView.Templates
{
    public class SaveNotAllowedException : Exception
    {
        /// <summary>
        /// As the only constructor, it leaves Message at the base default.
        /// </summary>
        public SaveNotAllowedException()
        {
        }
    }
}
