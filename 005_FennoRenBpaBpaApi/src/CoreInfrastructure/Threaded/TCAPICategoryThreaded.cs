/*
 * Wraps one category so that each read of Name or Description goes through RunFunction on the
 * shared scheduler.
 */
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class TCAPICategoryThreaded : ThreadedBase<ITCAPICategory>, ITCAPICategory
	{
		public TCAPICategoryThreaded(ITCAPICategory inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
		}

		public string Name => this.RunFunction(() => this.Inner.Name);
		public string Description => this.RunFunction(() => this.Inner.Description);
	}
}
