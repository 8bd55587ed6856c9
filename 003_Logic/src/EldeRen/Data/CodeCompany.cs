/*
 * Plain settings holder with an Id, a Length, a FillWith character and an IsRight flag.
 */
namespace Logic.EldeRen.Data
{
    public class CodeCompany
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public char FillWith { get; set; }
        public bool IsRight { get; set; }
    }
}
