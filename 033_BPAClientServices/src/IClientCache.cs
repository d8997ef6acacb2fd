namespace BPAClientServices
{
  using FennoRen.Bpa.BpaApi;
	using BPAClientServices.Model;

	/// <summary>
	/// small interface
	/// </summary>
	public interface IClientCache
	{
    // Process's main is currently a STA thread. We need to wait for all tasks
    // to complete (pending or still running) before actually exiting
    // the main loop.
    void Wait();
	}
}
