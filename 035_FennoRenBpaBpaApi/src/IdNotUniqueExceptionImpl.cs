/*
 * Reports a duplicate id with a message naming the scope and the id, e.g. Id is not unique(steps):
 * 'S1'.
 */
namespace FennoRen.Bpa.BpaApi
{
    class IdNotUniqueExceptionImpl : IdNotUniqueException
    {
        public IdNotUniqueExceptionImpl(string invalidId, string scope)
        {
            Message = "Id is not unique(" + scope + "): '" + invalidId + "'";
            InvalidId = invalidId;
        }

        public override string Message { get; }
        public override string InvalidId { get; }
    }
}
