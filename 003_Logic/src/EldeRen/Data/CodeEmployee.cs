/*
 * Plain settings holder with an Id, a Length, a Separator and a FillWith string.
 */
namespace Logic.EldeRen.Data
{
    public class CodeEmployee
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public string Separator { get; set; }
        public string FillWith { get; set; }
    }
}
