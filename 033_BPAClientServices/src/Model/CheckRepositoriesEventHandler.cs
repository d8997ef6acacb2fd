/*
 * Event handler signature taking a sender and CheckRepositoriesArgs.
 */
namespace BPAClientServices.Model
{
	public delegate void CheckRepositoriesEventHandler(object sender, CheckRepositoriesArgs args);
}
