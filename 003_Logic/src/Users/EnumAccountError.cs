/*
 * Outcome codes 1 to 11 that ICompanyService.AccountVerification hands back through its out
 * errorCode. compisok is 1.
 */
namespace Logic.Users
{
    public enum EnumAccountError
    {
        compisok = 1,
        compcancelled = 2,
        compinactive = 3,
        cusinactive = 4,
        cusdeleted = 5,
        cusnocontract = 6,
        exceedlimits = 7,
        compnotactivefordownloadxml = 8,
        testisover = 9,
        modulonotactive = 10,
        cuscannotaccessthismodule = 11,
    }
}
