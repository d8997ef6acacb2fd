/*
 * Wraps an ITCAPIContext so that GetUserEntryID runs through RunVoid; the user id comes back
 * through a local because the lambda cannot capture the out parameter.
 */
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class TCAPIContextThreaded : ThreadedBase<ITCAPIContext>, ITCAPIContext
	{
		public TCAPIContextThreaded(ITCAPIContext inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
		}

		public void GetUserEntryID(out IWENTRYID_DOMAIN peidUser)
		{
			var peidUserOut = default(IWENTRYID_DOMAIN);
			this.RunVoid(() => this.Inner.GetUserEntryID(out peidUserOut));
			peidUser = peidUserOut;
		}
	}
}
