/*
 * Reports the user given at construction as the current user on every call, so the answer never
 * changes for one instance.
 */
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class TksxCurrentUserService: ICurrentUserProvider
    {
        private ITksxUser _tksxUser;

        public TksxCurrentUserService(ITksxUser tksxUser)
        {
            _tksxUser = tksxUser;
        }

        public IUser GetCurrentUser()
        {
            return _tksxUser;
        }
    }
}
