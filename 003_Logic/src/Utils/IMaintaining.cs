/*
 * Declares a single maintenance call that takes a Company and is named for disabling companies
 * that exceed their limits.
 */
using Logic.Data;
using Logic.Setting;
using System.Resources;
using System.Data.OleDb;
using System.Xml.XPath;
using Logic.Users;
using Logic.Payment;
using Logic.Report;
using Ionic.Zip;
using Logic.PrinetecEmissor;

namespace Logic.Utils
{
    public interface IMaintaining
    {
        void DisabledCompaniesThatExceedLimits(Company comp);
    }
}
