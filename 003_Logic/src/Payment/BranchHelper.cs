/*
 * Lists, converts and names EnumBranch values, both for display and for choosing a billing branch.
 * Only Recife and SaoPaulo count as Vindi branches. GetCorrespondentVindiBranchId sends every
 * other branch, and any null or unknown id, to SaoPaulo, and IsSpVindiBranch is true for exactly
 * the seven branches mapped that way. FilialName gives state abbreviations, GetBranchName gives
 * spaced and accented names, and BranchName gives the bare enum name. BindBranchsOnDropDownList
 * fills a web list control from ListOfBranchs and uses each numeric value as the item value.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace Logic.Payment
{
    public class BranchHelper
    {
        /// <summary>
        /// Holds every declared value, in the order of the underlying numbers.
        /// </summary>
        public static EnumBranch[] ListOfBranchs()
        {
            return (EnumBranch[])Enum.GetValues(typeof(EnumBranch));
        }

        public static List<EnumBranch> ListBranchsVindi()
        {
            var branchsVindi = new List<EnumBranch>() { 
                EnumBranch.Recife,
                EnumBranch.SaoPaulo
            };
            return branchsVindi;
        }

        /// <summary>
        /// Throws InvalidOperationException when branch is null.
        /// </summary>
        public static EnumBranch CastBranch(EnumBranch? branch)
        {
            return branch.Value;
        }

        public static EnumBranch CastBranch(int branch)
        {
            return (EnumBranch)branch;
        }

        /// <summary>
        /// A null value throws InvalidOperationException; any int, even one with no enum member,
        /// passes through unchanged.
        /// </summary>
        public static EnumBranch CastBranch(int? branch)
        {
            return (EnumBranch)branch;
        }

        /// <summary>
        /// For example, SaoPaulo gives "SP"; null or any value outside the nine listed gives "-".
        /// </summary>
        public static string FilialName(EnumBranch? branchId)
        {
            if (!branchId.HasValue)
                return "-";
            else if (branchId == EnumBranch.Recife)
                return "PE";
            else if (branchId == EnumBranch.SaoPaulo)
                return "SP";
            else if (branchId == EnumBranch.RioDeJaneiro)
                return "RJ";
            else if (branchId == EnumBranch.MinasGerais)
                return "MG";
            else if (branchId == EnumBranch.Ceara)
                return "CE";
            else if (branchId == EnumBranch.Bahia)
                return "BA";
            else if (branchId == EnumBranch.SantaCatarina)
                return "SC";
            else if (branchId == EnumBranch.RioGrandeDoSul)
                return "RS";
            else if (branchId == EnumBranch.Para)
                return "PA";
            else
                return "-";
        }

        /// <summary>
        /// An int with no enum member prints as its number, so 99 gives "99".
        /// </summary>
        public static string BranchName(int? branchId)
        {
            if (!branchId.HasValue)
                return "-";
            else
                return ((EnumBranch)branchId).ToString();
        }

        public static string GetBranchName(EnumBranch enumBranch)
        {
            switch (enumBranch)
            {
                case EnumBranch.Recife: return "Recife";
                case EnumBranch.SaoPaulo: return "São Paulo";
                case EnumBranch.RioDeJaneiro: return "Rio de Janeiro";
                case EnumBranch.MinasGerais: return "Minas Gerais";
                case EnumBranch.Ceara: return "Ceará";
                case EnumBranch.Bahia: return "Bahia";
                case EnumBranch.SantaCatarina: return "Santa Catarina";
                case EnumBranch.RioGrandeDoSul: return "Rio Grande do Sul";
                case EnumBranch.Para: return "Pará";
                default: return "-";
            }
        }

        /// <summary>
        /// For example, Bahia gives SaoPaulo and Recife gives Recife; null also falls to the
        /// default, SaoPaulo.
        /// </summary>
        public static int GetCorrespondentVindiBranchId(int? branchId)
        {
            switch (branchId)
            {
                case (int)EnumBranch.Recife: return (int)EnumBranch.Recife;
                case (int)EnumBranch.SaoPaulo: return (int)EnumBranch.SaoPaulo;
                case (int)EnumBranch.RioDeJaneiro: return (int)EnumBranch.SaoPaulo;
                case (int)EnumBranch.MinasGerais: return (int)EnumBranch.SaoPaulo;
                case (int)EnumBranch.Ceara: return (int)EnumBranch.SaoPaulo;
                case (int)EnumBranch.Bahia: return (int)EnumBranch.SaoPaulo;
                case (int)EnumBranch.SantaCatarina: return (int)EnumBranch.SaoPaulo;
                case (int)EnumBranch.RioGrandeDoSul: return (int)EnumBranch.SaoPaulo;
                case (int)EnumBranch.Para: return (int)EnumBranch.SaoPaulo;
                default: return (int)EnumBranch.SaoPaulo;
            }
        }

        /// <summary>
        /// Recife and SaoPaulo return false, matching the two branches that keep their own id in
        /// GetCorrespondentVindiBranchId.
        /// </summary>
        public static bool IsSpVindiBranch(EnumBranch b)
        {
            if (b == EnumBranch.RioDeJaneiro) return true;
            if (b == EnumBranch.MinasGerais) return true;
            if (b == EnumBranch.Ceara) return true;
            if (b == EnumBranch.Bahia) return true;
            if (b == EnumBranch.SantaCatarina) return true;
            if (b == EnumBranch.RioGrandeDoSul) return true;
            if (b == EnumBranch.Para) return true;
            return false;
        }

        public static void BindBranchsOnDropDownList(ListControl ddl, bool addAllOption = false)
        {
            // Items are appended without clearing ddl, so a second call adds them all again, with
            // "Todas" first when requested.
            if (addAllOption)
                ddl.Items.Add(new ListItem("Todas", "0"));
            foreach (EnumBranch item in BranchHelper.ListOfBranchs())
            {
                // The item text is the enum name, not the accented name from GetBranchName.
                ddl.Items.Add(new ListItem(item.ToString(), ((int)item).ToString()));
            }
        }
    }
}
