/*
 * Exception for moving a folder into its own descendant, with a fixed message.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public class MoveToDescendantException:ApplicationException
    {
        public MoveToDescendantException() : base("Cannot move folder to its descendant")
        {
        }
    }
    
}
