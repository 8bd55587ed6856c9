/*
 * Lists five report kinds, numbered 1 to 5, for buyer, sales and time comparisons.
 */
namespace Logic.Report
{
    public enum ReportTypeEnum
    {
        BuyersByValue = 1,
        BuyersByTotalOfBuys = 2,
        SalesByTotal = 3,
        SalesByTotalOfBuys = 4,
        ComparationOfTimeGeneral = 5,
    }
}
