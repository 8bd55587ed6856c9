/*
 * Shapes stored through MongoDB's BSON serializer. Folha is keyed by an int and holds layout ids,
 * a first-access flag and FolhaObject entries. Each FolhaObject carries a file name, process type,
 * dates, companies, the Excel bytes and a Deleted flag.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace Logic.EldeRen.Data
{
    public class FolhaObject
    {
        public FolhaObject()
        {
            // Gives each new instance a unique ObjectId string as its key before it is stored.
            this.Id = ObjectId.GenerateNewId().ToString();
        }
        [BsonId]
        public string Id { get; set; }
        public string FileName { get; set; }
        public int TypeProcess { get; set; }
        public DateTime DateCompet { get; set; }
        public DateTime DateUpload { get; set; }
        public List<Company> ListCompany { get; set; }
        public byte[] Excel { get; set; }
        public bool Deleted { get; set; }
    }

    public class Folha
    {
        public Folha()
        {
        }
        [BsonId]
        public int Id { get; set; }
        public bool FirstAccess { get; set; }
        public List<int> LayoutsId { get; set; }
        public List<FolhaObject> ObjectFolha { get; set; }
    }
}
