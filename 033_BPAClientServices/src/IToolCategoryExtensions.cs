/*
 * Copies the native array of category records returned by IToolCategory into a managed list.
 */
using BPAClientServices.Model;
using IWTYPESLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BPAClientServices
{
    public static class IToolCategoryExtensions
    {
        public static unsafe IList<TOOLCATEGORYINFO> GetCategories(this IToolCategory toolCategory)
        {
            IList<TOOLCATEGORYINFO> categories = new List<TOOLCATEGORYINFO>();

            var ptr = IntPtr.Zero;
            // The native call writes the array address into the local ptr through its address, and
            // writes the number of records into count.
            toolCategory.GetCategories(out var count, new IntPtr(&ptr));

            try
            {
                var currentPtr = ptr;
                // Records are read one after another, advancing by the marshaled size of
                // TOOLCATEGORYINFO. For example, a count of 3 reads offsets 0, one size and twice
                // the size.
                for (var i = 0; i < count; i++)
                {
                    TOOLCATEGORYINFO info = Marshal.PtrToStructure<TOOLCATEGORYINFO>(currentPtr);
                    categories.Add(info);
                    currentPtr += Marshal.SizeOf(typeof(TOOLCATEGORYINFO));
                }
            }
            finally
            {
                // The block is released with FreeCoTaskMem inside finally, so it is freed even
                // when reading a record throws. A zero pointer means no block was returned, so
                // there is nothing to free.
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(ptr);
                }
            }
            return categories;
        }
    }
}
