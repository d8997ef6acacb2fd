/*
 * Exception for a missing required step input. The message names only the source id, through its
 * ToString. The source and target action names are kept in their own properties.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public class MissingStepInputException : ApplicationException
    {
        public string SourceActionName { get; }
        public string TargetActionName { get; }
        /// <summary>
        /// For example, a source id whose text is "X" gives the message "Required action is
        /// missing: X".
        /// </summary>
        public MissingStepInputException(IEntryId sourceId, string sourceActionName, string targetActionName) : base(string.Format("Required action is missing: {0}", sourceId))
        {
            SourceActionName = sourceActionName;
            TargetActionName = targetActionName;
        }
    }
}
