/*
 * Describes an automatic rural contract offer stored in MongoDB. It also holds two static rules:
 * whether a given NFe plan may be offered the contract or a discount coupon, and the price tier
 * for a number of XML documents.
 */
using Logic.Infrastructure;
using Logic.Plan;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace Logic.Contract.AutoContract
{
    public class RuralContract : IAutoContract
    {
        public RuralContract()
        {
            // Each new instance gets a fresh ObjectId string as its Mongo id.
            AutoContractId = ObjectId.GenerateNewId().ToString();
        }

        [BsonId]
        public string AutoContractId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public double OldPrice { get; set; }
        public double Price { get; set; }

        public static bool DisplayForHiringOrDiscountCoupon(int? nfePlanId)
        {
            if (nfePlanId == null)
                return false;

            var plan = IoC.Resolve<IPlanService>();

            var nfePlan = plan.GetNfePlanById(nfePlanId.Value);

            if (nfePlan == null)
                return false;

            // A missing observation means no restriction, so the offer is shown. It is hidden only
            // when Obs contains the {Rural} marker.
            if (nfePlan.Obs == null)
                return true;

            //Host Obs: {Rural}
            return !nfePlan.Obs.Contains("{Rural}");
        }

        public static double CalculatePrice(int numberOfXml)
        {

            // Upper bounds are inclusive: 500 gives 100, 501 gives 150, 1500 gives 200 and 60000
            // gives 450. Zero or negative counts fall in the first tier.
            if (numberOfXml <= 500)
                return 100;

            if (numberOfXml <= 1000)
                return 150;

            if (numberOfXml <= 2000)
                return 200;

            if (numberOfXml <= 5000)
                return 250;

            if (numberOfXml <= 10000)
                return 280;

            if (numberOfXml <= 20000)
                return 300;

            if (numberOfXml <= 50000)
                return 350;

            return 450;
        }
    }
}
