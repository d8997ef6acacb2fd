/*
 * Icon indexes that the data source tree nodes assign to their images.
 */
namespace ElvoRia
{
    class Images
    {
        public const int Source = 0;
        public const int Table = 1;
        public const int TextColumn = 2;
        public const int NumberColumn = 3;
    }
}
