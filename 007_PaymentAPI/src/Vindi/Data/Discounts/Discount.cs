using Newtonsoft.Json;

namespace Payment.API.Vindi.Data.Discounts
{
    /// <summary>
    /// A discount as embedded in a product item's "discounts": the same JSON object as
    /// DiscountResource.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Discount : DiscountResource
    {
    }
}
