/*
 * Task concurrency modes Single, Multiple and Unlimited, implicitly valued 0 to 2.
 */
namespace BPAClientServices.Model
{
    public enum TaskConcurrency
    {
        Single,
        Multiple,
        Unlimited
    }
}
