// Stand-in for the Amazon SimpleDB SDK model (no package serves SimpleDB): just the request classes that
// 001/004 build and never send, with the members they set. No SimpleDB client is provided.
namespace Amazon.SimpleDB.Model
{
    public class SelectRequest
    {
    }

    public class PutAttributesRequest
    {
        public string DomainName { get; set; }
        public string ItemName { get; set; }
    }
}
