/*
 * Id and zero-padding width; SettingsFolha.Index2 always writes the Id prefix.
 */
namespace Logic.EldeRen.Data
{
    public class Index2
    {
        public int Id { get; set; }
        public int Length { get; set; }
    }
}
