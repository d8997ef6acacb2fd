/*
 * Solution folder below the root; it passes the root to the base so that every child it wraps
 * shares the same root.
 */
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Scopes.Solutions;

namespace FennoRen.Bpa.BpaApi
{
  internal class SolutionSubFolder : SolutionFolderBase, ISolutionSubFolder
  {
    private readonly ISolutionRootFolder _solutionRoot;

    public SolutionSubFolder(ISolutionRootFolder solutionRoot, 
                             IRegularFolder inner,
                             SolutionSubFolderFactory solutionSubFolderFactory,
                             FolderSolutionSubFoldersFactory folderSolutionSubFoldersFactory,
                             SolutionFolderTasksFactory solutionFolderTasksFactory,
                             TaskSetExporterFactory taskSetExporterFactory) : base(inner, solutionSubFolderFactory, folderSolutionSubFoldersFactory, solutionFolderTasksFactory, solutionRoot, taskSetExporterFactory)
    {
      _solutionRoot = solutionRoot;
    }

    #region IFolder

    /// <summary>
    /// An empty replacement for the base method: calls on a SolutionSubFolder reference do no lock
    /// check and no inner verification.
    /// </summary>
    public new void VerifyCanMoveTo(IFolder targetFolder)
    {
    }

    #endregion

    public override bool IsSolutionRoot => false;

    public override bool IsSolutionSubFolder => true;

    /// <summary>
    /// Unlike the root, a subfolder can be deleted only while the solution is unlocked.
    /// </summary>
    protected override void VerifyCanDelete()
    {
      ThrowIfSolutionIsLocked();
    }

  }
}
