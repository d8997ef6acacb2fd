using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    public class TreeViewCtrlNoUIManaged : IDisposable
    {
        // private class variables 
        private IntPtr _pTreePtr;



        //Constructor
        public TreeViewCtrlNoUIManaged()
        {
            //Allocate the TreeViewCtrlNoUI native object 
            unsafe
            {
                // The native object is built in place in this 16-byte unmanaged block, which this
                // class owns and frees in DisposeIt.
                CTreeViewCtrlNoUI* pTreeView = (CTreeViewCtrlNoUI*)Marshal.AllocHGlobal(16);
                CTreeViewCtrlNoUI* pInitialized = null;
                bool initialized = false;
                try
                {
                    if (pTreeView != null)
                        pInitialized = TreeViewCtrlNoUINative.AllocateTreeCtrlNoUi(pTreeView);
                    // This is set only after the native call returns, so the finally block frees
                    // the block if that call throws.
                    initialized = true;
                }
                finally
                {
                    if (!initialized)
                        Marshal.FreeHGlobal((IntPtr)pTreeView);
                }
                // This stays zero when the block was null, and then DisposeIt does nothing.
                _pTreePtr = (IntPtr)pInitialized;
            }
        }

        //De-constructor 
        private void DisposeIt()
        {
            // Because the pointer is zeroed afterwards, a repeated Dispose does nothing.
            if (_pTreePtr != (IntPtr)0)
            {
                unsafe
                {
                    //Release the native object.
                    CTreeViewCtrlNoUI* pTempTree = (CTreeViewCtrlNoUI*)_pTreePtr;
                    if (pTempTree != null)
                    {
                        TreeViewCtrlNoUINative.ReleaseTreeViewCtrlNoUi(pTempTree);
                        // The native object is torn down before its memory is freed, so the
                        // release call never gets freed memory.
                        Marshal.FreeHGlobal((IntPtr)pTempTree);
                    }
                }
            }

            //Empty out the cached pointer.
            _pTreePtr = (IntPtr)0;
        }

        // This method returns the index of the root item in the Tree View Control 
        // This method always returns -65536, as the root item is not a tree item per se.
        public int GetRootIndex()
        {
            return -65536;
        }

        // This method returns the index for the tree item after the current tree item (as specified by the index). 
        public int Next(int item)
        {
            unsafe
            {
                CTreeViewCtrlNoUI* pTempTree = (CTreeViewCtrlNoUI*)_pTreePtr;
                // The cached pointer is used unchecked, so this must not be called after Dispose.
                return (int)TreeViewCtrlNoUINative.GetNextItem(pTempTree, item, 1u);
            }
        }

        // This method deletes a tree item at the index specified. It return true if the deletion was successful.
        public bool Delete(int item)
        {
            unsafe
            {
                CTreeViewCtrlNoUI* pTempTree = (CTreeViewCtrlNoUI*)_pTreePtr;
                // Any nonzero native result counts as success.
                return (TreeViewCtrlNoUINative.DeleteItem(pTempTree, item) != 0);
            }
        }

        // This method returns the pointer to the native object CTreeViewCtrlNoUI
        private unsafe CTreeViewCtrlNoUI* GetNativeTree()
        {
            CTreeViewCtrlNoUI* pTempTree = (CTreeViewCtrlNoUI*)_pTreePtr;
            return pTempTree;
        }


        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            // Native memory is released only on an explicit Dispose; with false, nothing is freed.
            if (disposing)
                DisposeIt();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

}
