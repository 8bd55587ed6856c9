/*
 * Fault settings: SettingsFolha multiplies values by 60 and pads them to Length, and starts
 * separate fault lines with ValueFixed.
 */
using Logic.Utils;
using System.Data.Entity;
using System.Web;

namespace Logic.EldeRen.Data
{
    public class Faults
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public bool LineSeparated { get; set; }
        public string ValueFixed { get; set; }
    }
}
