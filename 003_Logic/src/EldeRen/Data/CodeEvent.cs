/*
 * Plain settings holder with an Id, a Length and a Separator string.
 */
namespace Logic.EldeRen.Data
{
    public class CodeEvent
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public string Separator { get; set; }
    }
}
