/*
 * Defines the two document shapes stored in MongoDB for the video gallery: playlists, and videos
 * that point to a playlist through PlaylistId. Each constructor gives a new instance a fresh
 * ObjectId string as its key, so the object has an id before it is ever saved.
 */
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;


namespace Logic.VideosLibrary.Data
{
    public class PlaylistLibrary
    {
        public PlaylistLibrary() { PlaylistId = ObjectId.GenerateNewId().ToString(); }

        [BsonId]
        public string PlaylistId { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        public bool Deleted { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}

namespace Logic.VideosLibrary.Data
{
    public class VideoLibrary
    {
        public VideoLibrary(){VideoId = ObjectId.GenerateNewId().ToString();}

        [BsonId]        
        public string VideoId { get; set; }
        public string Title { get; set; }
        public byte[] Image { get; set; }
        public string Url { get; set; }
        public string PlaylistId { get; set; }
        public bool Published { get; set; }
        public bool First { get; set; }
        /// <summary>
        /// Videos with this set, and also published and not deleted, make up the home list that
        /// VideoGalleryHelper caches.
        /// </summary>
        public bool Detach { get; set; }
        public bool Deleted { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
