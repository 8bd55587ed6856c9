/*
 * Defines the codes used for Folha imports: employee kinds, company identifier kinds, sheet
 * periods, process kinds, the accounting systems whose layouts can be read or chosen, and value
 * kinds. Every member has an explicit number, so stored values stay fixed when members are added
 * or reordered.
 */
using System;

namespace Logic.EldeRen.Enum
{
    /// <summary>
    /// Starts at 1, so the default value 0 matches no member.
    /// </summary>
    public enum EnumTypeEmployee
    {

        /// <summary>
        /// <para>Employee</para>
        /// </summary>
        Employee = 1,
        Partner = 2,
        Domestic = 3,
        SelfEmployed = 4, //<para>Autonomo</para>
        Cooperator = 5,   //<para>Cooperado</para>
    }

    public enum EnumTypeIdentCompany
    {
        CNPJ = 1,           
        CPF = 2,
        CEI = 3,   
        CodComp = 4,     //<para>Codigo Company</para>        
        PIS = 5,    
        INSS = 6,   
        CodEmployee = 7 // <para>Codigo Employee</para>        
    }

    /// <summary>
    /// Runs 1 to 9 without gaps: one monthly, one supplementary, four numbered weekly slots plus
    /// SemanalLast, and two fortnightly slots.
    /// </summary>
    public enum EnumTypeSheet
    {
        Mensal = 1,
        Complementar = 2,
        Semanal1 = 3,
        Semanal2 = 4,
        Semanal3 = 5,
        Semanal4 = 6,
        SemanalLast = 7,
        Quinzenal1 = 8,
        Quinzenal2 = 9
    }

    /// <summary>
    /// Values are grouped by tens: 10 to 15 for the regular processes, 20 to 22 for the 13º salary
    /// items, 30 to 32 for the Cons entries.
    /// </summary>
    public enum EnumTypeProcess
    {
        Sheet = 10,         //<para>Folha</para>
        Termination = 11,   //<para>Rescisão</para>
        Vacation = 12,      //<para>Ferias</para>
        Advance = 13,       //<para>Adiantamento</para>
        Monthly = 14,       //<para>Consignado</para>
        Profits = 15,       //<para>Lucros</para>        
        Dec1 = 20,          //<para>1ª Parcela do 13º salario</para>
        Dec2 = 21,          //<para>2ª Parcela do 13º salario</para>
        AdDec13 = 22,       //<para>Adiantamento da 2ª Parcela do 13º salario</para>
        CM = 30,            //<para>Cons do mês</para>
        CR = 31,            //<para>Cons rescisão 13º</para>
        CF = 32             //<para>Cons férias</para>
    }

    public enum EnumErpSelected
    {
        Dominio =  1,
        EContabSuperSoft = 2,
        Radar = 3,
        AlterData = 4
    }

    /// <summary>
    /// Numbers skip 3, 6 and 26, so values are not positions; Dominio and AlterData also appear in
    /// EnumErpSelected with other numbers (17 vs 1, 2 vs 4).
    /// </summary>
    public enum EnumTypeSystem
    {
        Advanced = 1,
        AlterData = 2,
        Asplan = 4,
        Athenas = 5,
        Consisanet_Movimentação = 7,
        Contmatic = 8,
        Contmatic_Rateio = 9,
        Copan = 10,
        Cordilheira = 11,
        Cpfolha = 12,
        DataCempro = 13,
        DataMace = 14,
        Delta = 15,
        Dexion = 16,
        Dominio = 17,
        DpComp = 18,
        DpCuca = 19,
        Econtab = 20,
        Exactus = 21,
        FolhaMatic = 22,
        Fortes = 23,
        GlanData = 24,
        Ipiranga = 25,
        MasterMaq = 27,
        Modulos = 28,
        NasaJon = 29,
        Prosoft = 30,
        Protheus = 31,
        Protheus_Rateio = 32,
        Quarta = 33,
        QuestorLayout_01 = 34,
        QuestorRateio = 35,
        QuestorLayout_02 = 36,
        Radar = 37,
        Rubi = 38,
        SCI = 39,
        SuperSoft = 40,
        Tron_Referência = 41,
        Tron_Valor = 42,
        WGEP = 43,
    }

    /// <summary>
    /// Mixes letter codes at multiples of 10 with members named after their own values (100, 440,
    /// 480) and Default at 0, so a cast from int may land in either group.
    /// </summary>
    public enum EnumTypeValue
    {
        H = 10,
        D = 20,
        V = 30,
        P = 40,
        R = 50,

        Mult480 = 480,
        Mult100 = 100,
        Default = 0,
        x440 = 440
    }
}
