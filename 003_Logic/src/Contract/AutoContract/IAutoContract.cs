/*
 * Describes an auto contract offer with name, description, image and old and new prices; BsonId
 * marks AutoContractId as the MongoDB document id.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace Logic.Contract.AutoContract
{
    public interface IAutoContract
    {
        [BsonId]
        string AutoContractId { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string ImageUrl { get; set; }
        double OldPrice { get; set; }
        double Price { get; set; }
    }
}
