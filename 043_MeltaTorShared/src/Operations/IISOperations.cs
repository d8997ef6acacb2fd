/*
 * Records whether IIS5, IIS6 or IIS7 is installed, setting one storage flag per method from an
 * IISHelper probe. The IIS info flows pick a single method by OS flags, so a refresh writes at
 * most one of the three flags and the others keep their previous values.
 */
using MeltaTor.Shared.Attributes;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.Shared.Operations
{
    public class IISOperations : InternalOperationsBase<IBaseIISInfoStorage>
    {
        public IISOperations(IBaseIISInfoStorage storage)
            : base(storage)
        {
        }

        [CoreDisplayDescriptionAttr(547, "<Checking if IIS5 is installed>")]
        public void CheckIfIIS5Installed()
        {
            _storage.IsIIS5Installed = IISHelper.IsInstalledIIS5();
        }

        [CoreDisplayDescriptionAttr(548, "<Checking if IIS6 is installed>")]
        public void CheckIfIIS6Installed()
        {
            _storage.IsIIS6Installed = IISHelper.IsInstalledIIS6();
        }

        [CoreDisplayDescriptionAttr(549, "<Checking if IIS7 is installed>")]
        public void CheckIfIIS7Installed()
        {
            _storage.IsIIS7Installed = IISHelper.IsInstalledIIS7();
        }
    }
}
