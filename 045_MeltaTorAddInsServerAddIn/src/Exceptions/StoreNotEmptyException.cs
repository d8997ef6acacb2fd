using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class StoreNotEmptyException : BaseAddInException
    {
        /// <summary>
        /// Error code 184, for a migration into a store that already holds data (HRESULT 0x8004160B).
        /// </summary>
        public StoreNotEmptyException() : base(184, "<The target store is not empty. Choose an empty target or connect to the existing store.>")
        {
        }
    }
}
