/*
 * Plain settings holder with an Id, a Length and a Format string.
 */
namespace Logic.EldeRen.Data
{
    public class DateRefFinal
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public string Format { get; set; }
    }
}
