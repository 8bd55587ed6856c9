/*
 * Id prefix; SettingsFolha.TypeEmploye adds a leading zero when Length is not 1.
 */
using Logic.Utils;
using System.Data.Entity;
using System.Web;

namespace Logic.EldeRen.Data
{
    public class TypeEmploye
    {
        public int Id { get; set; }
        public int Length { get; set; }
    }
}
