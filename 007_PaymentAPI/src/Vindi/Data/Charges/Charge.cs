using Newtonsoft.Json;

namespace Payment.API.Vindi.Data.Charges
{
    /// <summary>
    /// A charge as embedded in a bill's "charges": the same JSON object as ChargesResource.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Charge : ChargesResource
    {
    }
}
