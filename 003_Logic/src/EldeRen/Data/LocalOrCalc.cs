/*
 * Plain settings holder that has only an Id and a Length.
 */
namespace Logic.EldeRen.Data
{
    public class LocalOrCalc
    {
        public int Id { get; set; }
        public int Length { get; set; }
    }
}
