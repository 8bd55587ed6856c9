/*
 * Id that SettingsFolha.TypeEvent puts before an EnumTypeValue name.
 */
using Logic.Utils;
using System.Data.Entity;
using System.Web;

namespace Logic.EldeRen.Data
{
    public class TypeEvent
    {
        public int Id { get; set; }
        public int Length { get; set; }
    }
}
