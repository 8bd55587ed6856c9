/*
 * Reads and writes gallery playlists and videos in MongoDB and keeps two cached, trimmed video
 * lists for display. Save and UpInsertVideo hand an object to the shared MongoDB access along with
 * its context, while the query methods return deferred IQueryable results filtered on the Deleted
 * and Published flags. The two cache methods first check CofreStaticCache under a fixed key. On a
 * miss they run a query, copy each video into a VideoLibraryCache, and store the list with a
 * ten-minute expiry. Nothing in this class removes those entries, so writes appear in the cached
 * lists only after expiry.
 */
using Logic.Cache;
using Logic.MongoDb;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Caching;
using System.Web;
using Logic.VideosLibrary.Data;
using System.Xml.XPath;
using MongoDB.Bson;
using System.ServiceModel;
using System.Net.Http;
using System.Security.Policy;

namespace Logic.VideosLibrary
{
    public class VideoGalleryHelper
    {
        /// <summary>
        /// Key for the home list, which holds only videos with Detach set.
        /// </summary>
        private const string CACHE_VIDEO_KEY = "Video.Home.List";
        private const string CACHE_PAGE_VIDEO_KEY = "Video.PageVideos.List";
        /// <summary>
        /// Fixed to true, so both cache methods always read from and write to the cache.
        /// </summary>
        public static bool CacheEnabled { get { return true; } }

        public static void Save(PlaylistLibrary playlist)
        {
            MongoDBHelper.MongoDbAccess.SaveObject(MongoDbIxvetec.Context, playlist);
        }

        public static void Save(VideoLibrary video)
        {
            MongoDBHelper.MongoDbAccess.SaveObject(MongoDbIxvetec.Context, video);
        }

        public static void UpInsertVideo(VideoLibrary video)
        {
            // VideoId is passed as the key for the update-or-insert, so the id set in the
            // constructor decides which document is matched.
            MongoDBHelper.MongoDbAccess.UpdateOrInsertObject(MongoDbIxvetec.Context, video, video.VideoId);
        }

        public static void UpInsertVideo(PlaylistLibrary playlist)
        {
            MongoDBHelper.MongoDbAccess.UpdateOrInsertObject(MongoDbIxvetec.Context, playlist, playlist.PlaylistId);
        }

        public static List<VideoLibraryCache> GetListVideosHomeCache()
        {
            // A hit skips the database; a missing or expired entry falls through to the query
            // below.
            var cache = CofreStaticCache.Get(CACHE_VIDEO_KEY);
            if (CacheEnabled && cache != null)
            {
                return (List<VideoLibraryCache>)cache;
            }

            // Enumerating the IQueryable runs the query here, newest first, and the copied list
            // keeps that order.
            var list = GetVideosLibrariesDetach();
            var NewList = new List<VideoLibraryCache>();
            foreach (var item in list)
            {
                NewList.Add(new VideoLibraryCache 
                {
                    VideoId = item.VideoId,
                    PlaylistId = item.PlaylistId,
                    Title = item.Title,
                    Url = item.Url
                });
            }

            if (CacheEnabled)
                CofreStaticCache.Max(CACHE_VIDEO_KEY, NewList, (CacheDependency)null, DateTime.UtcNow.AddMinutes(10));

            return NewList;
        }

        public static List<VideoLibraryCache> GetListVideosPageCache()
        {
            var cache = CofreStaticCache.Get(CACHE_PAGE_VIDEO_KEY);
            if (CacheEnabled && cache != null)
            {
                return (List<VideoLibraryCache>)cache;
            }

            var list = GetVideosLibraries();
            var NewList = new List<VideoLibraryCache>();
            foreach (var item in list)
            {
                NewList.Add(new VideoLibraryCache
                {
                    VideoId = item.VideoId,
                    PlaylistId = item.PlaylistId,
                    Title = item.Title,
                    Url = item.Url
                });
            }

            if (CacheEnabled)
                CofreStaticCache.Max(CACHE_PAGE_VIDEO_KEY, NewList, (CacheDependency)null, DateTime.UtcNow.AddMinutes(10));

            return NewList;
        }

        public static IQueryable<PlaylistLibrary> GetPlaylistLibraries() {
            return MongoDBHelper.MongoDbAccess.Listing<PlaylistLibrary>(MongoDbIxvetec.Context).Where(i => !i.Deleted);
        }

        /// <summary>
        /// Unlike the video lookup, this does not check Deleted, so a deleted playlist is still
        /// returned for its id.
        /// </summary>
        public static PlaylistLibrary GetPlaylistLibrariesById(string id) {
            return MongoDBHelper.MongoDbAccess.Get<PlaylistLibrary>(MongoDbIxvetec.Context, id);
        }        

        public static IQueryable<VideoLibrary> GetVideosLibraries()
        {
            // The list is not paged, so every published, non-deleted video is returned, newest
            // CreatedOn first.
            return MongoDBHelper.MongoDbAccess.Listing<VideoLibrary>(MongoDbIxvetec.Context).Where(i => !i.Deleted && i.Published).OrderByDescending(p => p.CreatedOn);
        }

        public static IQueryable<VideoLibrary> GetVideosLibrariesDetach()
        {
            return MongoDBHelper.MongoDbAccess.Listing<VideoLibrary>(MongoDbIxvetec.Context).Where(i => !i.Deleted && i.Published && i.Detach).OrderByDescending(p => p.CreatedOn);
        }

        public static VideoLibrary GetVideoLibraryById(string id)
        {
            // Returns null when no video has this id or the match is marked deleted; Published is
            // not checked, so unpublished videos are still found.
            return MongoDBHelper.MongoDbAccess.Listing<VideoLibrary>(MongoDbIxvetec.Context).FirstOrDefault(i => i.VideoId == id && !i.Deleted);
        }
    }
}
