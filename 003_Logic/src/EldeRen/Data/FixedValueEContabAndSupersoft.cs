/*
 * Plain holder of an Id and a fixed string Value.
 */
namespace Logic.EldeRen.Data
{
    public class FixedValueEContabAndSupersoft
    {
        public int Id { get; set; }
        public string Value { get; set; }
    }
}
