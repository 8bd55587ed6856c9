/*
 * Saves a playlist and three videos through VideoGalleryHelper: one published and detached, one
 * published, and a draft with no URL. It renames the first through UpInsertVideo and then checks
 * the listings. GetVideosLibraries leaves out the draft, and GetListVideosHomeCache keeps only the
 * detached video. A lookup by id still finds the draft.
 */
using System;
using System.Linq;
using Logic.VideosLibrary;
using Logic.VideosLibrary.Data;
using Xunit;

namespace Logic.Tests
{
    public class VideoGalleryTests
    {
        [SkippableFact]
        public void VideosAndPlaylistsAreSavedAndListed()
        {
            LogicEnvironment.Start();
            var playlist = new PlaylistLibrary { Name = "Primeiros passos", Order = 1, CreatedOn = DateTime.Now };
            // Save fills in PlaylistId, which the videos below reference, so the playlist must be
            // saved first.
            VideoGalleryHelper.Save(playlist);
            var home = new VideoLibrary { Title = "Enviando XMLs", Url = "https://videos.cofre.test/1", PlaylistId = playlist.PlaylistId, Published = true, Detach = true, CreatedOn = DateTime.Now };
            var page = new VideoLibrary { Title = "Baixando XMLs", Url = "https://videos.cofre.test/2", PlaylistId = playlist.PlaylistId, Published = true, CreatedOn = DateTime.Now.AddMinutes(1) };
            var draft = new VideoLibrary { Title = "Rascunho", PlaylistId = playlist.PlaylistId, CreatedOn = DateTime.Now };
            VideoGalleryHelper.Save(home);
            VideoGalleryHelper.Save(page);
            VideoGalleryHelper.Save(draft);
            home.Title = "Enviando XMLs pelo Cofre";
            // UpInsertVideo updates the row with the existing VideoId instead of adding another,
            // since the listing then holds one video with the new title.
            VideoGalleryHelper.UpInsertVideo(home);

            Assert.Contains(VideoGalleryHelper.GetPlaylistLibraries(), p => p.PlaylistId == playlist.PlaylistId);
            Assert.Equal("Primeiros passos", VideoGalleryHelper.GetPlaylistLibrariesById(playlist.PlaylistId).Name);
            Assert.Equal(new[] { "Baixando XMLs", "Enviando XMLs pelo Cofre" }, VideoGalleryHelper.GetVideosLibraries().Where(v => v.PlaylistId == playlist.PlaylistId).Select(v => v.Title));
            // Only the video saved with Detach set appears in the home list.
            Assert.Equal(new[] { home.VideoId }, VideoGalleryHelper.GetListVideosHomeCache().Where(v => v.PlaylistId == playlist.PlaylistId).Select(v => v.VideoId));
            Assert.Equal("Rascunho", VideoGalleryHelper.GetVideoLibraryById(draft.VideoId).Title);
        }
    }
}
