/*
 * Forwards get, set, rename and remove calls to the system variable accessor, always passing the
 * context string fixed at construction. RemoveVariable and GetVariable treat a COMException with
 * the not-found HResult as absence: removal then does nothing and get returns null. Any other
 * exception from those two calls propagates. SetVariable and RenameVariable pass every exception
 * through.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class VariablesAccessorBase
    {
        private const int VARIABLE_NOT_FOUND = -2147216127;
        private readonly string _context;
        private readonly ISystemVariableAccessor _isvAccessor;

        public VariablesAccessorBase(string context,
            ISystemVariableAccessor isvAccessor)
        {
            this._context = context;
            this._isvAccessor = isvAccessor;
        }

        public void SetVariable(string name, object value)
        {
            _isvAccessor.SetVariable(_context,
                name,value);
        }

        public void RenameVariable(string oldName, string newName)
        {
            _isvAccessor.RenameVariable(_context,
                oldName, 
                newName);
        }

        public void RemoveVariable(string name)
        {
            try
            {
                _isvAccessor.RemoveVariable(_context,
                    name);
            }
            catch (System.Runtime.InteropServices.COMException cex) when (cex.HResult == VARIABLE_NOT_FOUND)
            {
                return;
            }
        }

        public object GetVariable(string name)
        {
            try
            {
                object value;
                _isvAccessor.GetVariable(_context,
                    name,
                    out value);
                return value;
            }
            catch (System.Runtime.InteropServices.COMException cex) when (cex.HResult == VARIABLE_NOT_FOUND)
            {
                
            }
            // Reached only when the variable was not found.
            return null; ;
        }
    }
}
