/*
 * Maps an ERP name to two things: an EnumTypeSystem value from SelectLayoutType, and a
 * SettingCompany from SelectSetting describing the parts of that ERP's payroll import layout.
 * SelectSetting sends the name to one private LayOut builder. Each builder creates a new
 * SettingCompany and attaches part objects (company, employee and event codes, dates, values,
 * separators and fixed literals), each with an Id and usually a Length, fill text, date pattern or
 * decimal-separator settings. The builders share no state and every call creates new part objects,
 * so two returned settings never share a part instance. Both switches use exact string equality,
 * and no call order is required.
 */
using Logic.EldeRen.Data;
using Logic.EldeRen.Enum;
using System;

namespace Logic.EldeRen
{
    /// <summary>
    /// Realiza operações em objetos para a criação dos layouts
    /// </summary>
    public static class FolhaObjectUtilityService
    {
        /// <summary>
        /// Realiza a descoberta do tipo de sistema correto
        /// </summary>
        public static EnumTypeSystem SelectLayoutType(string nameErp)
        {
            // A C# switch on a string uses ordinal, case-sensitive equality, so "advanced",
            // "ADVANCED" or " Advanced" match no case. A null name also matches no case and
            // reaches the default branch instead of throwing.
            switch(nameErp)
            {
                case "Advanced":
                    {
                        return EnumTypeSystem.Advanced;
                    }
                case "AlterData":
                    {
                        return EnumTypeSystem.AlterData;
                    }
                case "Asplan":
                    {
                        return EnumTypeSystem.Asplan;
                    }
                case "Athenas":
                    {
                        return EnumTypeSystem.Athenas;
                    }
                // The accented labels match only when every code point is the same. A "ç" or "ã"
                // typed in decomposed form (base letter plus combining mark) is not equal to these
                // literals and falls through to the default.
                case "Consisanet_Movimentação":
                    {
                        return EnumTypeSystem.Consisanet_Movimentação;
                    }
                case "Consisanet_Faltas":
                    {
                        return EnumTypeSystem.Contmatic_Rateio;
                    }
                case "Contmatic":
                    {
                        return EnumTypeSystem.Contmatic;
                    }
                case "Contmatic_Rateio":
                    {
                        return EnumTypeSystem.Contmatic_Rateio;
                    }
                case "Copan":
                    {
                        return EnumTypeSystem.Copan;
                    }
                case "Cordilheira":
                    {
                        return EnumTypeSystem.Cordilheira;
                    }
                case "Cpfolha":
                    {
                        return EnumTypeSystem.Cpfolha;
                    }
                case "DataCempro":
                    {
                        return EnumTypeSystem.DataCempro;
                    }
                case "DataMace":
                    {
                        return EnumTypeSystem.DataMace;
                    }
                case "Delta":
                    {
                        return EnumTypeSystem.Delta;
                    }
                case "Dexion":
                    {
                        return EnumTypeSystem.Dexion;
                    }
                case "Dominio":
                    {
                        return EnumTypeSystem.Dominio;
                    }
                case "DpComp":
                    {
                        return EnumTypeSystem.DpComp;
                    }
                case "DpCuca":
                    {
                        return EnumTypeSystem.DpCuca;
                    }
                case "Econtab":
                    {
                        return EnumTypeSystem.Econtab;
                    }
                // SuperSoft yields Econtab, the same value as the case above. SelectSetting also
                // sends both names to LayOutEContabAndSuperSoft, so the two names give the same
                // type and the same layout.
                case "SuperSoft":
                    {
                        return EnumTypeSystem.Econtab;
                    }
                case "Exactus":
                    {
                        return EnumTypeSystem.Exactus;
                    }
                case "FolhaMatic":
                    {
                        return EnumTypeSystem.FolhaMatic;
                    }
                case "Fortes":
                    {
                        return EnumTypeSystem.Fortes;
                    }
                case "GlanData":
                    {
                        return EnumTypeSystem.GlanData;
                    }
                case "Ipiranga":
                    {
                        return EnumTypeSystem.Ipiranga;
                    }
                case "MasterMaq":
                    {
                        return EnumTypeSystem.MasterMaq;
                    }
                case "Modulos":
                    {
                        return EnumTypeSystem.Modulos;
                    }
                case "NasaJon":
                    {
                        return EnumTypeSystem.NasaJon;
                    }
                case "Prosoft":
                    {
                        return EnumTypeSystem.Prosoft;
                    }
                case "Protheus":
                    {
                        return EnumTypeSystem.Protheus;
                    }
                case "Quarta":
                    {
                        return EnumTypeSystem.Quarta;
                    }
                case "QuestorLayout_01":
                    {
                        return EnumTypeSystem.QuestorLayout_01;
                    }
                case "QuestorLayout_02":
                    {
                        return EnumTypeSystem.QuestorLayout_02;
                    }
                case "Radar":
                    {
                        return EnumTypeSystem.Radar;
                    }
                case "Rubi":
                    {
                        return EnumTypeSystem.Rubi;
                    }
                case "SCI":
                    {
                        return EnumTypeSystem.SCI;
                    }
                // Tron has two names here, Tron_Referência and Tron_Valor, each with its own enum
                // member. In SelectSetting they lead to LayOutTronRef and LayOutTronVal, which
                // differ only in their value part.
                case "Tron_Referência":
                    {
                        return EnumTypeSystem.Tron_Referência;
                    }
                case "Tron_Valor":
                    {
                        return EnumTypeSystem.Tron_Valor;
                    }
                case "WGEP":
                    {
                        return EnumTypeSystem.WGEP;
                    }
                // Every name without a case ends here: empty text, null, a name in different case,
                // and the Apollo and JBSoftware names that SelectSetting does accept. So a result
                // of Advanced can also come from a name that was not recognized.
                default:
                    {
                        return EnumTypeSystem.Advanced;
                    }
            }
        }

        /// <summary>
        /// Seleciona o layout do ERP selecionado
        /// </summary>
        /// <param name="nameErp">ERP selecionado</param>
        public static SettingCompany SelectSetting(string nameErp)
        {
            // This starting object is what the method returns when no case matches. An unknown,
            // differently cased or null name therefore gives a setting with no parts assigned by
            // this code, not an exception. Every matched case replaces it with the builder's own
            // new object.
            SettingCompany setting = new SettingCompany();
                // Each case only picks a builder; the switch has no default branch. Names map one
                // to one to builders, except that Contmatic and Contmatic_Rateio share
                // LayOutContmatic, Econtab and SuperSoft share LayOutEContabAndSuperSoft, and
                // Dominio is served by LayOutDominioNovo.
                switch(nameErp)
                {
                    case "Advanced":
                        {
                            setting = LayOutAdvanced();
                            break;
                        }
                    case "AlterData": 
                        {
                            setting = LayOutAlterData();
                            break;
                        }
                    case "Apollo":
                        {
                            setting = LayOutApollo();
                            break;
                        }
                    case "Asplan":
                        {
                            setting = LayOutAsplan();
                            break;
                        }
                    case "Athenas":
                        {
                            setting = LayOutAthenas();
                            break;
                        }
                    case "Consisanet_Movimentação": 
                        {
                            setting = LayOutConsisanet();
                            break;
                        }
                    case "Consisanet_Faltas":
                        {
                            setting = LayOutConsisanetFaults();
                            break;
                        }
                    case "Contmatic":
                        {
                            setting = LayOutContmatic();
                            break;
                        }
                    // Contmatic_Rateio reuses the plain Contmatic builder, so both names produce
                    // identical part sets, Ids and widths. A change to LayOutContmatic affects
                    // both.
                    case "Contmatic_Rateio":
                        {
                            setting = LayOutContmatic();
                            break;
                        }
                    case "Copan":
                        {
                            setting = LayOutCopan();
                            break;
                        }
                case "Cordilheira":
                    {
                        setting = LayOutCordilheira();
                        break;
                    }
                case "Cpfolha":
                    {
                        setting = LayOutCpfolha();
                        break;
                    }
                case "DataCempro":
                    {
                        setting = LayOutDataCempro();
                        break;
                    }
                case "DataMace":
                    {
                        setting = LayOutDataMace();
                        break;
                    }
                case "Delta":
                    {
                        setting = LayOutDelta();
                        break;
                    }
                case "Dexion":
                    {
                        setting = LayOutDexion();
                        break;
                    }
                case "Dominio":
                    {
                        // The Dominio name is built by LayOutDominioNovo. That layout includes the
                        // Medical part at Id 18 on top of the company, employee, date, event,
                        // document type, value and faults parts.
                        setting = LayOutDominioNovo();
                        break;
                    }
                case "DpComp":
                    {
                        setting = LayOutDpComp();
                        break;
                    }
                case "DpCuca":
                    {
                        setting = LayOutDpCuca();
                        break;
                    }
                // Econtab and SuperSoft both reach the same builder. A width or separator change
                // there applies to both names at once.
                case "Econtab":
                    {
                        setting = LayOutEContabAndSuperSoft();
                        break;
                    }
                case "SuperSoft":
                    {
                        setting = LayOutEContabAndSuperSoft();
                        break;
                    }
                case "Exactus":
                    {
                        setting = LayOutExactus();
                        break;
                    }
                case "FolhaMatic":
                    {
                        setting = LayOutFolhaMatic();
                        break;
                    }
                case "Fortes":
                    {
                        setting = LayOutFortes();
                        break;
                    }
                case "GlanData":
                    {
                        setting = LayOutGlanData();
                        break;
                    }
                case "Ipiranga":
                    {
                        setting = LayOutIpiranga();
                        break;
                    }
                case "JBSoftware":
                    {
                        setting = LayOutJBSoftware();
                        break;
                    }
                case "MasterMaq":
                    {
                        setting = LayOutMasterMaq();
                        break;
                    }
                case "Modulos":
                    {
                        setting = LayOutModulos();
                        break;
                    }
                case "NasaJon":
                    {
                        setting = LayOutNasaJon();
                        break;
                    }
                case "Prosoft":
                    {
                        setting = LayOutProsoft();
                        break;
                    }
                case "Protheus":
                    {
                        setting = LayOutProtheus();
                        break;
                    }
                case "Quarta":
                    {
                        setting = LayOutQuarta();
                        break;
                    }
                case "QuestorLayout_01":
                    {
                        setting = LayOutQuestor();
                        break;
                    }
                case "QuestorLayout_02":
                    {
                        setting = LayOutQuestor2();
                        break;
                    }
                case "Radar":
                    {
                        setting = LayOutRadar();
                        break;
                    }
                case "Rubi":
                    {
                        setting = LayOutRubi();
                        break;
                    }
                case "SCI":
                    {
                        setting = LayOutSCI();
                        break;
                    }
                // Tron_Referência gets the layout whose numeric slot is ValueOrQnt. Tron_Valor,
                // below, gets the one whose slot is Value.
                case "Tron_Referência":
                    {
                        setting = LayOutTronRef();
                        break;
                    }
                case "Tron_Valor":
                    {
                        setting = LayOutTronVal();
                        break;
                    }
                case "WGEP":
                    {
                        setting = LayOutWGEP();
                        break;
                    }
            }
            // Returns either the builder's object or the unconfigured starting object. The caller
            // receives a new instance on every call.
            return setting;
        }

        /// <summary>
        /// Advanced layout with four parts in Id order 10 to 13: company code, employee code, event
        /// code and a combined value-or-quantity field. Delimiter is empty, like most builders
        /// here. Only Cordilheira and EContab/SuperSoft use "|", Questor, Questor2, Radar and WGEP
        /// use ";", and the two Tron builders use four spaces.
        /// </summary>
        private static SettingCompany LayOutAdvanced()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            // CodeCompany takes its fill as a char ('0'), while CodeEmployee below takes a string
            // ("0"). Swapping the quote styles would not compile, since C# has no implicit
            // conversion between char and string. Company code width here is 3.
            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 3,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            // The employee code is 5 wide and filled with "0", the most common fill in this file.
            // Only Dexion and EContab/SuperSoft fill employee codes with a space.
            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 5,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            // TransfMin is set to false explicitly. DecimalPlaces and SeparatorDecimal are left
            // unset, so the ValueOrQnt type's own defaults apply to them. The field is 10 wide.
            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 10,
                ContainsSeparator = false,
                TransfMin = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            return setting;
        }

        /// <summary>
        /// AlterData has the widest part set among the fixed-width builders. Besides the codes and
        /// the value, it carries an Index, initial and final reference dates, faults, worked hours,
        /// working days and a document type. Ids run 10 to 20, but not in source order: ValueOrQnt
        /// takes 18 and CodeEmployee 19, even though CodeEmployee is created first.
        /// </summary>
        private static SettingCompany LayOutAlterData()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            // Index with Length 6 appears only here and in GlanData. It is the first part, at Id
            // 10, ahead of the company code.
            Index index = new Index()
            {
                Id = 10,
                Length = 6,
            };
            setting.Index = index;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 11,
                Length = 5,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            // Both reference dates use the custom .NET pattern dd-MM-yy: two-digit day, two-digit
            // month and two-digit year, with the hyphens copied literally into the output.
            DateRefInitial dateRefInitial = new DateRefInitial()
            {
                Id = 12,
                Format = "dd-MM-yy",
                Length = 6,
            };
            setting.DateRefInitial = dateRefInitial;

            DateRefFinal dateRef  = new DateRefFinal()
            {
                Id = 13,
                Format = "dd-MM-yy",
                Length = 6,
            };
            setting.DateRefFinal = dateRef;

            // Faults here sets only Id and Length. Copan and DominioNovo also set LineSeparated
            // and ValueFixed on their Faults parts.
            Faults faults = new Faults()
            {
                Id = 14,
                Length = 6,
            };
            setting.Faults = faults;

            // WorkedHours and WorkingDays are configured only in this layout, 6 and 2 wide, at Ids
            // 15 and 16.
            WorkedHours workedHours = new WorkedHours()
            {
                Id = 15,
                Length = 6,
            };
            setting.WorkedHours = workedHours;

            WorkingDays workingDays = new WorkingDays()
            {
                Id = 16,
                Length = 2,
            };
            setting.WorkingDays = workingDays;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 17,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            // The employee code gets Id 19, one above the ValueOrQnt created after it. Reordering
            // the source lines does not change the Ids; only the numbers assigned here do.
            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 19,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            // This is the only layout that sets DecimalPlaces to 4 together with TransfMin true.
            // FolhaMatic sets DecimalPlaces 6, and Quarta sets TransfMin without DecimalPlaces.
            // The field is 14 wide.
            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 18,
                Length = 14,
                ContainsSeparator = false,
                TransfMin = true,
                DecimalPlaces = 4,
            };
            setting.ValueOrQnt = valueOrQnt;

            // DocumentType is tagged with the ERP it belongs to through EnumErpSelected.
            // AlterData, DominioNovo, EContab/SuperSoft and Radar are the layouts here that
            // configure one; widths are 1 or 2.
            DocumentType docType = new DocumentType()
            {
                Id = 20,
                Length = 1,
                Erp = EnumErpSelected.AlterData,
            };
            setting.DocumentType = docType;

            return setting;
        }

        private static SettingCompany LayOutApollo()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };
            return setting;
        }

        /// <summary>
        /// Asplan: company 4 wide, employee 5, a 4-wide Separator of spaces, event 3, a second
        /// 4-wide space separator, a 3-wide Discount and a 14-wide value, with Ids 10 to 16 in
        /// source order.
        /// </summary>
        private static SettingCompany LayOutAsplan()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 5,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            // Separator's fields are set by separate assignments after construction rather than
            // with an initializer. Because they are all set before the part is attached, the
            // outcome matches the initializer style used elsewhere.
            Separator separator = new Separator();
            separator.Id = 12;
            separator.Length = 4;
            separator.Value = " ";
            setting.Separator = separator;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 13,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            Separator2 separator2 = new Separator2();
            separator2.Id = 14;
            setting.Separator2 = separator2;
            separator2.Length = 4;
            separator2.Value = " ";

            // Asplan is the only layout here that configures a Discount part. It sits between the
            // second separator and the value, at Id 15.
            Discount discount = new Discount()
            {
                Id = 15,
                Length = 3,
            };
            setting.Discount = discount;

            // Only ContainsSeparator is set explicitly on this value, so no decimal separator text
            // is configured. DecimalPlaces and TransfMin keep the type's defaults.
            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 16,
                Length = 14,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            return setting;
        }

        /// <summary>
        /// Athenas has no company code. It starts with a 7-wide employee code, then a final
        /// reference date, a 4-wide event code, a 3-wide separator of "0", a 6-wide ValueOrQnt and
        /// a 15-wide Value, at Ids 10 to 15.
        /// </summary>
        private static SettingCompany LayOutAthenas()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 10,
                Length = 7,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            // dd-MM-yyyy gives two-digit day and month with a four-digit year, joined by literal
            // hyphens.
            DateRefFinal dateRef = new DateRefFinal()
            {
                Id = 11,
                Format = "dd-MM-yyyy",
                Length = 8,
            };
            setting.DateRefFinal = dateRef;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            // The separator's text is "0" rather than a space. Cordilheira, Dexion, Prosoft and
            // Rubi also use "0" separators; Quarta uses "2".
            Separator separator = new Separator()
            {
                Id = 13,
                Length = 3,
                Value = "0"
            };
            setting.Separator = separator;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 14,
                Length = 6,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            // Value is configured alongside ValueOrQnt, giving two numeric slots. No
            // ContainsSeparator is set on this Value, so its type default applies.
            Value value = new Value()
            {
                Id = 15,
                Length = 15,
            };
            setting.Value = value;

            return setting;
        }

        /// <summary>
        /// Consisanet_Movimentação uses wide code fields: company code 14, employee code 10 and
        /// event code 5. These are followed by a 6-wide ValueOrQnt and a 7-wide Value, Ids 10 to 14
        /// in source order.
        /// </summary>
        private static SettingCompany LayOutConsisanet()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 14,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 10,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 5,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 6,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 14,
                Length = 7,
            };
            setting.Value = value;

            return setting;
        }

        private static SettingCompany LayOutConsisanetFaults()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };
            return setting;
        }

        /// <summary>
        /// Used for both Contmatic and Contmatic_Rateio. Like several other builders, it attaches a
        /// FixedValue2 with Id 0 holding a name literal. The same Id 0 pattern appears in
        /// Cordilheira, DpCuca, EContab/SuperSoft, Exactus, Fortes, GlanData, Prosoft, Protheus,
        /// Radar, both Tron builders and WGEP.
        /// </summary>
        private static SettingCompany LayOutContmatic()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "Contimatic",
            };
            setting.FixedValue2 = fixedValue;

            // In this layout the employee code (Id 10, 10 wide) comes before the company code (Id
            // 11, 5 wide), the reverse of most builders.
            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 10,
                Length = 10,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 11,
                Length = 5,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 5,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 15,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            // TypeEmploye appears only here (2 wide) and in Rubi (1 wide).
            TypeEmploye typeEmploye = new TypeEmploye()
            {
                Id = 14,
                Length = 2,
            };
            setting.TypeEmploye = typeEmploye;

            // In a .NET custom pattern, '/' is not a literal slash. It is replaced by the date
            // separator of the culture used when formatting, so dd/MM/yyyy prints slashes only
            // under a culture whose separator is '/'.
            DateRef dateRef = new DateRef()
            {
                Id = 15,
                Format = "dd/MM/yyyy",
                Length = 10,
            };
            setting.DateRef = dateRef;

            // The layout closes with a 50-wide space separator at Id 16 and then the fixed text
            // "00" at Id 17.
            Separator separator = new Separator()
            {
                Id = 16,
                Length = 50,
                Value = " "
            };
            setting.Separator = separator;

            FixedValue fixedValue1 = new FixedValue()
            {
                Id = 17,
                Value = "00",
            };
            setting.FixedValue = fixedValue1;

            return setting;
        }

        /// <summary>
        /// Copan: employee 6 wide, final reference month and year, event 3, ValueOrQnt 12, and a
        /// Faults part flagged to go on its own line with fixed text "F". Ids run 10 to 14 in
        /// source order, and there is no company code.
        /// </summary>
        private static SettingCompany LayOutCopan()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 10,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            // MM/yyyy uses the culture date separator for '/', as in the Contmatic pattern, so the
            // character between month and year depends on the formatting culture.
            DateRefFinal dateRef = new DateRefFinal()
            {
                Id = 11,
                Format = "MM/yyyy",
                Length = 7,
            };
            setting.DateRefFinal = dateRef;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 12,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            // LineSeparated and ValueFixed are set on Faults here and in LayOutDominioNovo, which
            // uses "11" instead of "F". AlterData's Faults sets neither.
            Faults faults = new Faults()
            {
                Id = 14,
                Length = 6,
                LineSeparated = true,
                ValueFixed = "F",
            };
            setting.Faults = faults;

            return setting;
        }

        /// <summary>
        /// Cordilheira is one of two builders with "|" as Delimiter. The event code is created last
        /// at Id 15, after employee, a "0" separator, ValueOrQnt, Value and Bond, so Ids and source
        /// order agree.
        /// </summary>
        private static SettingCompany LayOutCordilheira()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "|",
            };

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "Cordilheira",
            };
            setting.FixedValue2 = fixedValue;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 10,
                Length = 5,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            Separator separator = new Separator()
            {
                Id = 11,
                Length = 3,
                Value = "0"
            };
            setting.Separator = separator;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 12,
                Length = 5,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            // Value sets ContainsSeparator false explicitly. Its 11-character width matches the
            // Value widths in Cpfolha, DataMace, Delta and DpComp.
            Value value = new Value()
            {
                Id = 13,
                Length = 11,
                ContainsSeparator = false,
            };
            setting.Value = value;

            // Bond is configured only in this layout, 20 wide, at Id 14.
            Bond bond = new Bond()
            {
                Id = 14,
                Length = 20,
            };
            setting.Bond = bond;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 15,
                Length = 5,
            };
            setting.CodeEvent = codeEvent;

            return setting;
        }

        /// <summary>
        /// Cpfolha: company 4, employee 7, event 3, ValueOrQnt 5, Value 11, then a final reference
        /// date and a 43-wide space filler, Ids 10 to 16. Delta follows the same shape with a
        /// 6-wide employee code and a different date pattern.
        /// </summary>
        private static SettingCompany LayOutCpfolha()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 7,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 5,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 14,
                Length = 11,
            };
            setting.Value = value;

            // MM-yyyy writes the two-digit month, a literal hyphen and the four-digit year.
            DateRefFinal dateRef = new DateRefFinal()
            {
                Id = 15,
                Format = "MM-yyyy",
                Length = 6,
            };
            setting.DateRefFinal = dateRef;

            // The 43-wide space separator is the last part, at Id 16, the same width and position
            // as in Delta.
            Separator separator = new Separator()
            {
                Id = 16,
                Length = 43,
                Value = " "
            };
            setting.Separator = separator;

            return setting;
        }

        /// <summary>
        /// DataCempro has no company code: a 10-wide employee code, a 4-wide event code, a 6-wide
        /// quantity that uses a colon as its decimal separator, and the fixed text ":00" at Id 13.
        /// </summary>
        private static SettingCompany LayOutDataCempro()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 10,
                Length = 10,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 11,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            // ':' as SeparatorDecimal occurs only here. The other layouts with ContainsSeparator
            // true use ',' or '.'.
            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 12,
                Length = 6,
                ContainsSeparator = true,
                SeparatorDecimal = ":",
            };
            setting.ValueOrQnt = valueOrQnt;

            // The fixed text ":00" takes Id 13, directly after the colon-separated quantity at Id
            // 12.
            FixedValue fixedValue = new FixedValue()
            {
                Id = 13,
                Value = ":00"
            };
            setting.FixedValue = fixedValue;

            return setting;
        }

        /// <summary>
        /// DataMace uses the same part sequence and widths as DpComp (employee 6, event 3,
        /// ValueOrQnt 5, Value 11). The only difference is the company code width, 3 here against 4
        /// there.
        /// </summary>
        private static SettingCompany LayOutDataMace()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };
            
            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 3,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 5,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 14,
                Length = 11,
            };
            setting.Value = value;

            return setting;
        }

        /// <summary>
        /// Delta matches Cpfolha part for part (company 4, event 3, ValueOrQnt 5, Value 11, date at
        /// Id 15, 43-wide space separator at Id 16). It differs in the employee code width, 6, and
        /// in the date pattern.
        /// </summary>
        private static SettingCompany LayOutDelta()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 5,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 14,
                Length = 11,
            };
            setting.Value = value;

            // dd-MM-yyyy writes two-digit day and month and a four-digit year with literal
            // hyphens.
            DateRefFinal dateRef = new DateRefFinal()
            {
                Id = 15,
                Format = "dd-MM-yyyy",
                Length = 6,
            };
            setting.DateRefFinal = dateRef;

            Separator separator = new Separator()
            {
                Id = 16,
                Length = 43,
                Value = " ",
            };
            setting.Separator = separator;

            return setting;
        }

        /// <summary>
        /// Dexion places three "0" separators between its codes: 14 wide after the 3-wide company
        /// code, 2 wide after the space-filled employee code, and 3 wide after the 5-wide
        /// ValueOrQnt. Ids run 10 to 16 in source order.
        /// </summary>
        private static SettingCompany LayOutDexion()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 3,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            Separator separator = new Separator()
            {
                Id = 11,
                Length = 14,
                Value = "0",
            };
            setting.Separator = separator;

            // This employee code is filled with a space instead of "0". EContab/SuperSoft is the
            // only other layout that does this.
            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 12,
                Length = 4,
                FillWith = " ",
            };
            setting.CodeEmployee = codeEmployee;

            Separator2 separator2 = new Separator2()
            {
                Id = 13,
                Length = 2,
                Value = "0",
            };
            setting.Separator2 = separator2;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 14,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 15,
                Length = 5,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            // Separator3 ends the layout at Id 16. It is used only here and in GlanData.
            Separator3 separator3 = new Separator3()
            {
                Id = 16,
                Length = 3,
                Value = "0",
            };
            setting.Separator3 = separator3;

            return setting;
        }

        private static SettingCompany LayOutDominio()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            FixedValue fixedValue = new FixedValue()
            {
                Id = 10,
                Value = "10",
            };
            setting.FixedValue = fixedValue;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 10,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            DateRefFinal dateRef = new DateRefFinal()
            {
                Id = 12,
                Format = "yyyy-MM",
                Length = 6,
            };
            setting.DateRefFinal = dateRef;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 13,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            DocumentType documentType = new DocumentType()
            {
                Id = 14,
                Length = 2,
                Erp = EnumErpSelected.Dominio,
            };
            setting.DocumentType = documentType;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 15,
                Length = 9,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 16,
                Length = 10,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            Faults faults = new Faults()
            {
                Id = 17,
                Length = 6,
                LineSeparated = true,
                ValueFixed = "11",
            };
            setting.Faults = faults;

            return setting;
        }

        /// <summary>
        /// Dominio layout, selected for the "Dominio" name. It starts with fixed text "10" at Id
        /// 10, then employee code 10 wide, a year-month date, event 4, a 2-wide Dominio document
        /// type and a 9-wide value. The company code comes late at Id 16, followed by Faults at Id
        /// 17 and Medical at Id 18.
        /// </summary>
        private static SettingCompany LayOutDominioNovo()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            FixedValue fixedValue = new FixedValue()
            {
                Id = 10,
                Value = "10",
            };
            setting.FixedValue = fixedValue;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 10,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            // yyyy-MM writes the four-digit year first, then a literal hyphen and the two-digit
            // month.
            DateRefFinal dateRef = new DateRefFinal()
            {
                Id = 12,
                Format = "yyyy-MM",
                Length = 6,
            };
            setting.DateRefFinal = dateRef;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 13,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            // The document type is tagged with EnumErpSelected.Dominio and is 2 wide, the same
            // width as Radar's and wider than the 1-wide ones in AlterData and EContab/SuperSoft.
            DocumentType documentType = new DocumentType()
            {
                Id = 14,
                Length = 2,
                Erp = EnumErpSelected.Dominio,
            };
            setting.DocumentType = documentType;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 15,
                Length = 9,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            // The company code is 10 wide with '0' fill and sits after the value at Id 16. It is
            // not the first code in this layout.
            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 16,
                Length = 10,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            // Faults is flagged LineSeparated with fixed text "11", the same shape as Copan's
            // Faults but with different text.
            Faults faults = new Faults()
            {
                Id = 17,
                Length = 6,
                LineSeparated = true,
                ValueFixed = "11",
            };
            setting.Faults = faults;

            // Medical is configured only in this layout. Its ValueFixed "20" sits next to Faults'
            // "11"; it sets Length 6 like Faults but does not set LineSeparated.
            Medical medical = new Medical()
            {
                Id = 18,
                Length = 6,
                ValueFixed = "20",
            };
            setting.Medical = medical;


            return setting;
        }

        /// <summary>
        /// DpComp: company 4, employee 6, event 3, ValueOrQnt 5 and Value 11, Ids 10 to 14. This is
        /// the same sequence as DataMace with a wider company code.
        /// </summary>
        private static SettingCompany LayOutDpComp()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 5,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 14,
                Length = 11,
            };
            setting.Value = value;

            return setting;
        }

        /// <summary>
        /// All parts are built first and attached in one SettingCompany initializer at the end. The
        /// result is the same as assigning each property in turn, as the other builders do. There
        /// is no company code, and apart from FixedValue2 at Id 0 the Ids start at 11, not 10.
        /// </summary>
        private static SettingCompany LayOutDpCuca()
        {
            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "DpCuca",
            };

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 5,
                FillWith = "0",
            };

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 4,
            };

            // ddMMyyyy has no separators, so it always renders eight digits, which matches Length
            // 8.
            DateRef dateRef = new DateRef()
            {
                Id = 13,
                Format = "ddMMyyyy",
                Length = 8,
            };

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 14,
                Length = 5,
                ContainsSeparator = false,
            };

            // The Delimiter is set in the same initializer as the parts. Leaving a part out of
            // this list means the setting never receives it, even though the object was built
            // above.
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
                FixedValue2 = fixedValue,
                CodeEmployee = codeEmployee,
                CodeEvent = codeEvent,
                DateRef = dateRef,
                ValueOrQnt = valueOrQnt,
            };
            return setting;
        }

        /// <summary>
        /// Shared by Econtab and SuperSoft. It uses "|" as Delimiter and has two parts at Id 0,
        /// DateRef and FixedValue2. Ids 11 and 18 are skipped, and the layout ends with a special
        /// fixed-value part at Id 21.
        /// </summary>
        private static SettingCompany LayOutEContabAndSuperSoft()
        { 
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "|",
            };

            // yyyyMM gives the four-digit year and two-digit month with no separator, six
            // characters, which matches Length 6.
            DateRef dateRef = new DateRef()
            {
                Id = 0,
                Format = "yyyyMM",
                Length = 6,
            };
            setting.DateRef = dateRef;

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "EcontabSuperSoft",
            };
            setting.FixedValue2 = fixedValue;

            // IsRight is set only in this layout, together with a space fill character and an
            // 8-wide company code.
            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 8,
                FillWith = ' ',
                IsRight = true,
            };
            setting.CodeCompany = codeCompany;

            // The employee code uses a space as its fill string, like Dexion, instead of the usual
            // "0".
            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 12,
                Length = 4,
                FillWith = " ",
            };
            setting.CodeEmployee = codeEmployee;

            FixedValue fixedValue1 = new FixedValue()
            {
                Id = 13,
                Value = "NUL",
            };
            setting.FixedValue = fixedValue1;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 14,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            // The pattern "MM" yields just the two-digit month, while Length is 3.
            DateRefInitial dateRefInitial = new DateRefInitial()
            {
                Id = 15,
                Length = 3,
                Format = "MM",
            };
            setting.DateRefInitial = dateRefInitial;

            FixedValue3 fixedValue3 = new FixedValue3()
            {
                Id = 16,
                Value = "0",
            };
            setting.FixedValue3 = fixedValue3;

            // This 1-wide document type is tagged EnumErpSelected.EContabSuperSoft and sits at Id
            // 17, between the fixed "0" and the value fields.
            DocumentType documentType = new DocumentType()
            {
                Id = 17,
                Length = 1,
                Erp = EnumErpSelected.EContabSuperSoft,
            };
            setting.DocumentType = documentType;

            // Both numeric parts here use ',' as the decimal separator and a space as fill. This
            // is the only layout that sets FillWith on ValueOrQnt or Value.
            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 19,
                Length = 8,
                ContainsSeparator = true,
                SeparatorDecimal = ",",
                FillWith = " ",
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 20,
                Length = 9,
                ContainsSeparator = true,
                SeparatorDecimal = ",",
                FillWith = " ",
            };
            setting.Value = value;

            // Only the Id, 21, is set on this part; no Value or Length is given in this builder,
            // unlike the other fixed-value parts.
            FixedValueEContabAndSupersoft fixedValue0850 = new FixedValueEContabAndSupersoft();
            fixedValue0850.Id = 21;
            setting.FixedValueEContabAndSupersoft = fixedValue0850;

            return setting;
        }

        /// <summary>
        /// Exactus puts the final reference date first at Id 10 with pattern MM-yy, four digits
        /// plus a hyphen. It is followed by employee 5, company 3, event 4, a 1-wide TypeEvent and
        /// a 10-wide ValueOrQnt.
        /// </summary>
        private static SettingCompany LayOutExactus()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "Exactus",
            };
            setting.FixedValue2 = fixedValue;

            DateRefFinal dateRef = new DateRefFinal()
            {
                Id = 10,
                Format = "MM-yy",
                Length = 4,
            };
            setting.DateRefFinal = dateRef;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 5,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 12,
                Length = 3,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 13,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            // TypeEvent is configured only here and in Protheus, 1 wide in both.
            TypeEvent typeEvent = new TypeEvent()
            {
                Id = 14,
                Length = 1,
            };
            setting.TypeEvent = typeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 15,
                Length = 10,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            return setting;
        }

        /// <summary>
        /// FolhaMatic: employee 6, event 4, a 14-wide ValueOrQnt with DecimalPlaces 6, a 2-wide
        /// space separator, and a 14-wide Value, with no company code. Ids 10 to 14 follow source
        /// order.
        /// </summary>
        private static SettingCompany LayOutFolhaMatic()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 10,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 11,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            // DecimalPlaces 6 is the highest setting in this file; AlterData is the only other
            // layout that sets DecimalPlaces, with 4.
            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 12,
                Length = 14,
                ContainsSeparator = false,
                DecimalPlaces = 6,
            };
            setting.ValueOrQnt = valueOrQnt;

            Separator separator = new Separator()
            {
                Id = 13,
                Length = 2,
                Value = " ",
            };
            setting.Separator = separator;

            Value value = new Value()
            {
                Id = 14,
                Length = 14,
                ContainsSeparator = false,
            };
            setting.Value = value;

            return setting;
        }

        /// <summary>
        /// Fortes puts both FixedValue2 and CodeCompany at Id 0. The numbered parts start with
        /// fixed text "1" at Id 10, then employee 6, event 3, and ValueOrQnt (10) and Value (15),
        /// both using '.' as decimal separator.
        /// </summary>
        private static SettingCompany LayOutFortes()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "Fortes",
            };
            setting.FixedValue2 = fixedValue;

            // The company code uses Id 0 here, not a position among the numbered parts as in most
            // builders.
            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 0,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            FixedValue fixedValue1 = new FixedValue()
            {
                Id = 10,
                Value = "1",
            };
            setting.FixedValue = fixedValue1;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 10,
                ContainsSeparator = true,
                SeparatorDecimal = ".",
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 14,
                Length = 15,
                ContainsSeparator = true,
                SeparatorDecimal = ".",
            };
            setting.Value = value;

            return setting;
        }

        /// <summary>
        /// GlanData is the longest layout. Six parts share Id 0: FixedValue2, a 6-wide company
        /// code, a 759-wide space separator, an initial date, an Index and a 780-wide space
        /// separator. The numbered parts 10 to 17 follow: fixed "20 4 ", employee 6, six spaces,
        /// event 4, ValueOrQnt 14, a 755-wide space separator, Index2 and a final space.
        /// </summary>
        private static SettingCompany LayOutGlanData()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            FixedValue2 fixedValue2 = new FixedValue2
            {
                Id = 0,
                Value = "Glan",
            };
            setting.FixedValue2 = fixedValue2;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 0,
                Length = 6,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            Separator separator = new Separator
            {
                Id = 0,
                Length = 759,
                Value = " ",
            };
            setting.Separator = separator;

            // MMyyyy gives the two-digit month then the four-digit year with no separator, six
            // digits matching Length 6.
            DateRefInitial dateRefInitial = new DateRefInitial()
            {
                Id = 0,
                Format = "MMyyyy",
                Length = 6,
            };
            setting.DateRefInitial = dateRefInitial;

            Index index = new Index()
            {
                Id = 0,
                Length = 6,
            };
            setting.Index = index;

            Separator2 separator2 = new Separator2
            {
                Id = 0,
                Length = 780,
                Value = " ",
            };
            setting.Separator2 = separator2;

            // The fixed text is five characters: two digits, a space, one digit and a trailing
            // space. The trailing space is part of the value.
            FixedValue fixedValue = new FixedValue()
            {
                Id = 10,
                Value = "20 4 ",
            };
            setting.FixedValue = fixedValue;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            // FixedValue3 holds exactly six spaces at Id 12, between the employee code and the
            // event code.
            FixedValue3 fixedValue3 = new FixedValue3()
            {
                Id = 12,
                Value = "      ",
            };
            setting.FixedValue3 = fixedValue3;

            // This is the only CodeEvent in the file that sets a Separator, a single space.
            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 13,
                Length = 4,
                Separator = " ",
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 14,
                Length = 14,
                ContainsSeparator = true,
                SeparatorDecimal = ".",
            };
            setting.ValueOrQnt = valueOrQnt;

            // Separator4 and Index2 appear only in this layout. The 755-wide space run comes just
            // before Index2 at Id 16.
            Separator4 separator4 = new Separator4
            {
                Id = 15,
                Length = 755,
                Value = " ",
            };
            setting.Separator4 = separator4;

            Index2 index2 = new Index2()
            {
                Id = 16,
                Length = 6,
            };
            setting.Index2 = index2;

            Separator3 separator3 = new Separator3()
            {
                Id = 17,
                Length = 1,
                Value = " ",
            };
            setting.Separator3 = separator3;

            return setting;
        }

        /// <summary>
        /// Ipiranga has three parts: a 5-wide employee code, a 4-wide event code and a 7-wide
        /// ValueOrQnt, at Ids 10 to 12.
        /// </summary>
        private static SettingCompany LayOutIpiranga()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 10,
                Length = 5,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 11,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 12,
                Length = 7,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            return setting;
        }

        private static SettingCompany LayOutJBSoftware()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };
            return setting;
        }

        /// <summary>
        /// MasterMaq puts the employee code (6) before a 2-wide company code. It then has event 3,
        /// and ValueOrQnt (7) and Value (13), both using '.' as decimal separator.
        /// </summary>
        private static SettingCompany LayOutMasterMaq()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 10,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 11,
                Length = 2,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 7,
                ContainsSeparator = true,
                SeparatorDecimal = ".",
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 14,
                Length = 13,
                ContainsSeparator = true,
                SeparatorDecimal = ".",
            };
            setting.Value = value;

            return setting;
        }

        /// <summary>
        /// Modulos: company 4, employee 6, a 4-wide LocalOrCalc, a 10-wide space separator held in
        /// Separator2 (the plain Separator slot stays unset), event 3, ValueOrQnt 5 and Value 14,
        /// Ids 10 to 16.
        /// </summary>
        private static SettingCompany LayOutModulos()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            // A LocalOrCalc object is stored in the setting property named Local. Protheus (2
            // wide) and Rubi (4 wide) do the same.
            LocalOrCalc localOrCalc = new LocalOrCalc()
            {
                Id = 12,
                Length = 4,
            };
            setting.Local = localOrCalc;

            Separator2 separator2 = new Separator2()
            {
                Id = 13,
                Length = 10,
                Value = " ",
            };
            setting.Separator2 = separator2;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 14,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 15,
                Length = 5,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 16,
                Length = 14,
                ContainsSeparator = false,
            };
            setting.Value = value;
            return setting;
        }

        /// <summary>
        /// NasaJon sets each property with separate statements instead of initializers, with the
        /// same outcome. The company code is filled with a space char, 5 wide. Then come employee
        /// 6, event 4 and a 14-wide ValueOrQnt with ',' as decimal separator.
        /// </summary>
        private static SettingCompany LayOutNasaJon()
        {
            SettingCompany setting = new SettingCompany();
            setting.Delimiter = "";

            // Here the company fill is the char ' ' instead of '0'; EContab/SuperSoft is the only
            // other builder that fills the company code with a space.
            CodeCompany codeCompany = new CodeCompany();
            codeCompany.Id = 10;
            codeCompany.Length = 5;
            codeCompany.FillWith = ' ';
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee();
            codeEmployee.Id = 11;
            codeEmployee.Length = 6;
            codeEmployee.FillWith = "0";
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent();
            codeEvent.Id = 12;
            codeEvent.Length = 4;
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 14,
                ContainsSeparator = true,
                SeparatorDecimal = ",",
            };
            setting.ValueOrQnt = valueOrQnt;

            return setting;
        }

        /// <summary>
        /// Prosoft: company 4, employee 5, event 3, a 12-wide ValueOrQnt, and a closing 3-wide "0"
        /// separator at Id 14.
        /// </summary>
        private static SettingCompany LayOutProsoft()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "Prosoft",
            };
            setting.FixedValue2 = fixedValue;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 5,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 12,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Separator separator = new Separator()
            {
                Id = 14,
                Length = 3,
                Value = "0",
            };
            setting.Separator = separator;

            return setting;
        }

        /// <summary>
        /// Protheus has no company code. It has employee 6, event 3, a 1-wide TypeEvent, ValueOrQnt
        /// and Value each 7 wide without separators, and a 2-wide LocalOrCalc last at Id 15.
        /// </summary>
        private static SettingCompany LayOutProtheus()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            FixedValue2 fixedValue = new FixedValue2
            {
                Id = 0,
                Value = "Protheus",
            };
            setting.FixedValue2 = fixedValue;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 10,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 11,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            TypeEvent typeEvent = new TypeEvent()
            {
                Id = 12,
                Length = 1,
            };
            setting.TypeEvent = typeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 7,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 14,
                Length = 7,
                ContainsSeparator = false,
            };
            setting.Value = value;

            LocalOrCalc localOrCalc = new LocalOrCalc()
            {
                Id = 15,
                Length = 2,
            };
            setting.Local = localOrCalc;

            return setting;
        }

        /// <summary>
        /// Quarta: company 3, employee 6, event 3, a 1-wide separator holding "2", a year-month
        /// date, then Value before ValueOrQnt. Value is 10 wide with '.' decimals, and ValueOrQnt
        /// is 6 wide with TransfMin true.
        /// </summary>
        private static SettingCompany LayOutQuarta()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 3,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            Separator separator = new Separator()
            {
                Id = 13,
                Length = 1,
                Value = "2"
            };
            setting.Separator = separator;

            // yyMM gives two-digit year and month with no separator, four digits, which matches
            // Length 4.
            DateRefFinal dateRef = new DateRefFinal()
            {
                Id = 14,
                Format = "yyMM",
                Length = 4,
            };
            setting.DateRefFinal = dateRef;

            Value value = new Value()
            {
                Id = 15,
                Length = 10,
                ContainsSeparator = true,
                SeparatorDecimal = ".",
            };
            setting.Value = value;

            // TransfMin true is set here and in AlterData only. Unlike AlterData, DecimalPlaces is
            // left at the type default.
            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 16,
                Length = 6,
                ContainsSeparator = false,
                TransfMin = true,
            };
            setting.ValueOrQnt = valueOrQnt;

            return setting;
        }

        /// <summary>
        /// QuestorLayout_01 uses ";" as Delimiter. Its fixed texts ("0" at Id 10, "000" at Id 13,
        /// "0000" at Id 16) surround the company code (4), employee code (9) and event code (4),
        /// and ValueOrQnt and Value (both 11) close at Ids 17 and 18. No part uses Id 12.
        /// </summary>
        private static SettingCompany LayOutQuestor()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = ";",
            };

            FixedValue fixedValue = new FixedValue()
            {
                Id = 10,
                Value = "0",
            };
            setting.FixedValue = fixedValue;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 11,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            // In this layout FixedValue2 holds a numeric string at Id 13 instead of a name literal
            // at Id 0.
            FixedValue2 fixedValue2 = new FixedValue2()
            {
                Id = 13,
                Value = "000",
            };
            setting.FixedValue2 = fixedValue2;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 14,
                Length = 9,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 15,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            FixedValue3 fixedValue3 = new FixedValue3()
            {
                Id = 16,
                Value = "0000",
            };
            setting.FixedValue3 = fixedValue3;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 17,
                Length = 11,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 18,
                Length = 11,
                ContainsSeparator = false,
            };
            setting.Value = value;

            return setting;
        }

        /// <summary>
        /// QuestorLayout_02 keeps the Ids of the first Questor layout for its shared parts (company
        /// 10, employee 14, event 15, ValueOrQnt 17, Value 18). It drops all fixed texts and
        /// narrows the widths: employee 6, event 3, ValueOrQnt 5, Value 9.
        /// </summary>
        private static SettingCompany LayOutQuestor2()
        { 
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = ";",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 14,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 15,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 17,
                Length = 5,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 18,
                Length = 9,
                ContainsSeparator = false,
            };
            setting.Value = value;

            return setting;
        }

        /// <summary>
        /// Radar uses ";" as Delimiter. It has both initial and final MM/yyyy dates, a 2-wide Radar
        /// document type, two text literals in FixedValue and FixedValue3, a 2-wide employee code,
        /// event 4, ValueOrQnt and Value (7 wide, ',' decimals) and a trailing 4-wide space
        /// separator, Ids 10 to 19.
        /// </summary>
        private static SettingCompany LayOutRadar()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = ";",
            };

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "Radar",
            };
            setting.FixedValue2 = fixedValue;

            // Both dates use MM/yyyy, so the character between month and year is the culture date
            // separator, not necessarily '/'.
            DateRefInitial date1 = new DateRefInitial()
            {
                Id = 10,
                Format = "MM/yyyy",
                Length = 6,
            };
            setting.DateRefInitial = date1;

            DateRefFinal dateRef = new DateRefFinal()
            {
                Id = 11,
                Format = "MM/yyyy",
                Length = 6,
            };
            setting.DateRefFinal = dateRef;

            DocumentType docType = new DocumentType()
            {
                Id = 12,
                Length = 2,
                Erp = EnumErpSelected.Radar,
            };
            setting.DocumentType = docType;

            // FixedValue and FixedValue3 hold plain text literals here, at Ids 13 and 14, ahead of
            // the employee code.
            FixedValue fixedValue1 = new FixedValue()
            {
                Id = 13,
                Value = "Ignorar rubricas anteriores",
            };
            setting.FixedValue = fixedValue1;

            FixedValue3 fixedValue3 = new FixedValue3()
            {
                Id = 14,
                Value = "RubricaProgramada",
            };
            setting.FixedValue3 = fixedValue3;

            // The employee code is only 2 wide here, the narrowest in this file.
            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 15,
                Length = 2,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 16,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 17,
                Length = 7,
                ContainsSeparator = true,
                SeparatorDecimal = ",",
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 18,
                Length = 7,
                ContainsSeparator = true,
                SeparatorDecimal = ",",
            };
            setting.Value = value;

            Separator separator = new Separator()
            {
                Id = 19,
                Length = 4,
                Value = " ",
            };
            setting.Separator = separator;


            return setting;
        }

        /// <summary>
        /// Rubi fills Ids 10 to 21 with no gaps and is the only layout that uses all three
        /// fixed-value slots. It has "01" at 10, company 4, a 1-wide TypeEmploye, employee 9, a
        /// 4-wide Local, a 3-wide CodeEventTab, event 4, a 9-wide "0" separator, "01" again at 18,
        /// ValueOrQnt and Value (11 each) and "I" at 21.
        /// </summary>
        private static SettingCompany LayOutRubi()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            FixedValue fixedValue = new FixedValue()
            {
                Id = 10,
                Value = "01",
            };
            setting.FixedValue = fixedValue;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 11,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            TypeEmploye employeType = new TypeEmploye()
            {
                Id = 12,
                Length = 1,
            };
            setting.TypeEmploye = employeType;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 13,
                Length = 9,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            LocalOrCalc local = new LocalOrCalc()
            {
                Id = 14,
                Length = 4,
            };
            setting.Local = local;

            // CodeEventTab appears only in this layout, 3 wide at Id 15, immediately before the
            // 4-wide CodeEvent.
            CodeEventTab codeEventTab = new CodeEventTab()
            {
                Id = 15,
                Length = 3,
            };
            setting.CodeEventTab = codeEventTab;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 16,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            Separator separator = new Separator()
            {
                Id = 17,
                Length = 9,
                Value = "0",
            };
            setting.Separator = separator;

            // FixedValue2 carries "01" at Id 18 here instead of a name literal at Id 0.
            FixedValue2 fixedValue2 = new FixedValue2()
            {
                Id = 18,
                Value = "01",
            };
            setting.FixedValue2 = fixedValue2;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 19,
                Length = 11,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value
            {
                Id = 20,
                Length = 11,
                ContainsSeparator = false,
            };
            setting.Value = value;

            FixedValue3 fixedValue3 = new FixedValue3()
            {
                Id = 21,
                Value = "I",
            };
            setting.FixedValue3 = fixedValue3;

            return setting;
        }

        /// <summary>
        /// SCI: company 4, employee 6, event 4 and an 8-wide ValueOrQnt using ',' as decimal
        /// separator, Ids 10 to 13.
        /// </summary>
        private static SettingCompany LayOutSCI()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "",
            };

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 4,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 6,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 4,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 13,
                Length = 8,
                ContainsSeparator = true,
                SeparatorDecimal = ",",
            };
            setting.ValueOrQnt = valueOrQnt;

            return setting;
        }

        /// <summary>
        /// Tron_Valor layout with a four-space Delimiter. Company, employee and event codes are
        /// each 10 wide, and the numeric part is Value at Id 19, so no ValueOrQnt is configured.
        /// LayOutTronRef is identical except that it uses ValueOrQnt at the same Id.
        /// </summary>
        private static SettingCompany LayOutTronVal()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "    ",
            };

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "TronVal",
            };
            setting.FixedValue2 = fixedValue;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 10,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 10,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;
            
            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 10,
            };
            setting.CodeEvent = codeEvent;

            // Id 19 leaves Ids 13 to 18 unused in this layout. The same gap exists in
            // LayOutTronRef.
            Value value = new Value()
            {
                Id = 19,
                Length = 11,
                ContainsSeparator = false,
            };
            setting.Value = value;

            return setting;
        }

        /// <summary>
        /// Tron_Referência layout. It mirrors LayOutTronVal (four-space Delimiter, three 10-wide
        /// codes), but its numeric slot is an 11-wide ValueOrQnt at Id 19 instead of a Value.
        /// </summary>
        private static SettingCompany LayOutTronRef()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = "    ",
            };

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "TronRef",
            };
            setting.FixedValue2 = fixedValue;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 10,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 11,
                Length = 10,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 12,
                Length = 10,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 19,
                Length = 11,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            return setting;
        }

        /// <summary>
        /// WGEP uses ";" as Delimiter: company 3 at Id 10, employee 5 at Id 12 (Id 11 unused),
        /// event 3, ValueOrQnt 5 and Value 11, neither with a decimal separator.
        /// </summary>
        private static SettingCompany LayOutWGEP()
        {
            SettingCompany setting = new SettingCompany()
            {
                Delimiter = ";",
            };

            FixedValue2 fixedValue = new FixedValue2()
            {
                Id = 0,
                Value = "WGEP",
            };
            setting.FixedValue2 = fixedValue;

            CodeCompany codeCompany = new CodeCompany()
            {
                Id = 10,
                Length = 3,
                FillWith = '0',
            };
            setting.CodeCompany = codeCompany;

            CodeEmployee codeEmployee = new CodeEmployee()
            {
                Id = 12,
                Length = 5,
                FillWith = "0",
            };
            setting.CodeEmployee = codeEmployee;

            CodeEvent codeEvent = new CodeEvent()
            {
                Id = 13,
                Length = 3,
            };
            setting.CodeEvent = codeEvent;

            ValueOrQnt valueOrQnt = new ValueOrQnt()
            {
                Id = 14,
                Length = 5,
                ContainsSeparator = false,
            };
            setting.ValueOrQnt = valueOrQnt;

            Value value = new Value()
            {
                Id = 15,
                Length = 11,
                ContainsSeparator = false,
            };
            setting.Value = value;

            return setting;
        }
    }
}
