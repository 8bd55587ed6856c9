/*
 * Id prefix and zero-padding width for SettingsFolha.WorkedHours.
 */
using Logic.Utils;
using System.Data.Entity;
using System.Web;

namespace Logic.EldeRen.Data
{
    public class WorkedHours
    {
        public int Id { get; set; }
        public int Length { get; set; }
    }
}
