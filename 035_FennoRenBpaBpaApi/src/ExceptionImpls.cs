namespace FennoRen.Bpa.BpaApi
{
    internal class ChunkNotFoundExceptionImpl : ChunkNotFoundException
    {
        public ChunkNotFoundExceptionImpl() : this("Chunk not found")
        {
        }

        public ChunkNotFoundExceptionImpl(string message) : base(message)
        {
        }
    }

    internal class EntryLockedExceptionImpl : EntryLockedException
    {
        public EntryLockedExceptionImpl(string message) : base(message)
        {
        }
    }
}
