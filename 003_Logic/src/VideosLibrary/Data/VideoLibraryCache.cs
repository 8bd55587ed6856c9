/*
 * Holds the four video fields kept in the cached gallery lists, without the image bytes or flags.
 */
namespace Logic.VideosLibrary.Data
{
    public class VideoLibraryCache
    {
        public string VideoId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string PlaylistId { get; set; }
    }
}
