/*
 * Plain settings holder with an Id, a Length and a fixed string value.
 */
namespace Logic.EldeRen.Data
{
    public class Medical
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public string ValueFixed { get; set; }
    }
}
