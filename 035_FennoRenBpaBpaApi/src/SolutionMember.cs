namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A folder, task or design that belongs to a solution. Changes are allowed only while the
    /// solution is unlocked; the solution root is its own root.
    /// </summary>
    internal abstract class SolutionMember
    {
        private readonly ISolutionRootFolder _solutionRoot;

        protected SolutionMember(ISolutionRootFolder solutionRoot)
        {
            _solutionRoot = solutionRoot;
        }

        public ISolutionRootFolder SolutionRoot => _solutionRoot ?? (ISolutionRootFolder)this;

        protected void ThrowIfSolutionIsLocked()
        {
            SolutionRoot.ThrowIfLocked();
        }
    }
}
