/*
 * Turns layout settings and values into field text, mostly shaped "Id - value". Each public method
 * takes one settings object plus a value, pads or formats the value and prefixes the setting's Id;
 * several skip the prefix when Id is 0. Amounts go from float.Parse through ConvertValueTxt, where
 * H values written as hours,minutes become decimal hours, and then through padding and
 * decimal-mark replacement. Some methods write back into the settings object they receive
 * (FillWith, Separator), so later calls see the change. Parsing and formatting use the current
 * culture while the code splits and replaces on ',', so a comma decimal separator is expected.
 */
using System;
using Logic.EldeRen.Data;
using Logic.EldeRen.Enum;
using Logic.Utils;

namespace Logic.EldeRen.Settings
{
    internal class SettingsFolha
    {
        /// <summary>
        /// Id 0 gives just the padded value; otherwise IsRight picks the padding side. For example,
        /// Id 1, Length 5, FillWith '0' and "42" give "1 - 00042". Padding never truncates, so a
        /// longer value passes through whole.
        /// </summary>
        public string CodeCompany(CodeCompany code, string value)
        {
            if (code.Id == 0)
            {
                return value.PadLeft(code.Length, code.FillWith);
            }
            if (code.IsRight)
            {
                return code.Id + " - " + value.PadRight(code.Length, code.FillWith);
            }
            else
            {
                return code.Id + " - " + value.PadLeft(code.Length, code.FillWith);
            }
        }

        /// <summary>
        /// Always prefixed and left-padded; Convert.ToChar needs FillWith to be exactly one
        /// character or it throws.
        /// </summary>
        public string CodeEmployee(CodeEmployee emp, string value)
        {
            return emp.Id + " - " + value.PadLeft(emp.Length, Convert.ToChar(emp.FillWith));
           
        }
        /// <summary>
        /// A null Separator is replaced on the settings object itself and is then appended after
        /// the zero-padded code. For example, Id 3, Length 4, "12" and Separator ";" give "3 -
        /// 0012;".
        /// </summary>
        public string CodeEvent(CodeEvent cdEvent, string value)
        {
            if (cdEvent.Separator == null) cdEvent.Separator = string.Empty;
            return cdEvent.Id + " - " + value.PadLeft(cdEvent.Length, '0') + cdEvent.Separator;
        }
        /// <summary>
        /// Same rule as CodeEvent, applied to the tab event code.
        /// </summary>
        public string CodeEventTab(CodeEventTab cdEvent, string value)
        {
            if (cdEvent.Separator == null) cdEvent.Separator = string.Empty;
            return cdEvent.Id + " - " + value.PadLeft(cdEvent.Length, '0') + cdEvent.Separator;
        }
        /// <summary>
        /// Formats the value-or-quantity field. The value is normalized to two decimals and
        /// converted by type in ConvertValueTxt. If a Value setting exists and the type is V, the
        /// field is written as zero, because Value formats that amount. Otherwise the value is
        /// rescaled by DecimalPlaces, the default type or x440, then padded and given the layout's
        /// decimal mark.
        /// </summary>
        public string ValueOrQnt(ValueOrQnt valueOrQnt, Value valSet, EnumTypeValue type, string value, FixedValue2 valFix)
        {
            // An unparsable value throws FormatException; "12,5" becomes "12,50".
            float test = float.Parse(value);
            value = string.Format("{0:0.00}", test);

            value = ConvertValueTxt(value, type, valFix, valueOrQnt);
            // Any FillWith other than a single space, null included, becomes "0" on the shared
            // settings object.
            if (valueOrQnt.FillWith != " ")
            {
                valueOrQnt.FillWith = "0";
            }
            if (valSet != null && type == EnumTypeValue.V)
            {
                // The layout string tested here writes a fixed 1,00 with no padding.
                if (valFix?.Value == "Radar") return valueOrQnt.Id + " - 1,00";
                value = "0,00";
                if (valueOrQnt.ContainsSeparator)
                {
                    if (valueOrQnt.IsRight)
                    {
                        return valueOrQnt.Id + " - " + value.PadRight(valueOrQnt.Length, Convert.ToChar(valueOrQnt.FillWith)).Replace(",", valueOrQnt.SeparatorDecimal);
                    }
                    return valueOrQnt.Id + " - " + value.PadLeft(valueOrQnt.Length, Convert.ToChar(valueOrQnt.FillWith)).Replace(",", valueOrQnt.SeparatorDecimal);
                }
                // Without ContainsSeparator, the zero goes through Common.EnsureNumericOnly before
                // padding.
                value = Common.EnsureNumericOnly(value);
                if (valueOrQnt.IsRight)
                {
                    return valueOrQnt.Id + " - " + value.PadRight(valueOrQnt.Length, Convert.ToChar(valueOrQnt.FillWith));
                }
                if (valFix?.Value == "Radar") return valueOrQnt.Id + " - " + Convert.ToDecimal(value).ToString("N2");
                return valueOrQnt.Id + " - " + value.PadLeft(valueOrQnt.Length, Convert.ToChar(valueOrQnt.FillWith));
            }
            // DecimalPlaces 3 turns "12,50" into "12,500".
            if (valueOrQnt.DecimalPlaces != 0)
            {
                value = Convert.ToDouble(value).ToString("F" + valueOrQnt.DecimalPlaces);
            }
            // If no type is set, the value gets two decimals and no group separator, such as
            // "1234,50", so the layout's decimal separator is the only one.
            if (type == default(EnumTypeValue))
            {
                value = Convert.ToDouble(value).ToString("F2");
            }
            // x440 keeps two decimals, so "1,50" becomes "660,00".
            if (type == EnumTypeValue.x440)
            {
                value = (Convert.ToDouble(value) * 440).ToString("F2");
            }

            // In this branch the result is always left-padded, whatever IsRight says.
            if (!valueOrQnt.ContainsSeparator)
            {
                value = Common.EnsureNumericOnly(value);
                return valueOrQnt.Id + " - " + value.PadLeft(valueOrQnt.Length, Convert.ToChar(valueOrQnt.FillWith));
            }
            // N2 adds current-culture group separators and skips padding.
            if (valFix?.Value == "Radar") return valueOrQnt.Id + " - " + Convert.ToDecimal(value).ToString("N2");
            // Padding comes before Replace, so the width counts the comma. For example, Length 8
            // with SeparatorDecimal "." turns "12,50" into "00012,50" and then "00012.50".
            if (valueOrQnt.IsRight)
            {
                return valueOrQnt.Id + " - " + value.PadRight(valueOrQnt.Length, Convert.ToChar(valueOrQnt.FillWith)).Replace(",", valueOrQnt.SeparatorDecimal);
            }
               
                return valueOrQnt.Id + " - " + value.PadLeft(valueOrQnt.Length, Convert.ToChar(valueOrQnt.FillWith)).Replace(",", valueOrQnt.SeparatorDecimal);
        }
        /// <summary>
        /// Counterpart of ValueOrQnt for the amount field: only type V keeps the real amount, and
        /// any other type is written as zero. It skips ConvertValueTxt and DecimalPlaces.
        /// </summary>
        public string Value(Value valueSet, string value, EnumTypeValue type, FixedValue2 valFix)
        {
            float test = float.Parse(value);
            value = string.Format("{0:0.00}", test);

            // Same FillWith rewrite as in ValueOrQnt, also kept on valueSet.
            if (valueSet.FillWith != " ")
            {
                valueSet.FillWith = "0";
            }
             if (type != EnumTypeValue.V)
            {
                // The layout string tested here leaves only the Id followed by blanks.
                if (valFix?.Value == "Radar") return valueSet.Id + " -     ";
                value = "0,00";
                if (valueSet.ContainsSeparator)
                {
                    if (valueSet.IsRight)
                    {
                        return valueSet.Id + " - " + value.PadRight(valueSet.Length, Convert.ToChar(valueSet.FillWith)).Replace(",", valueSet.SeparatorDecimal);
                    }
                    return valueSet.Id + " - " + value.PadLeft(valueSet.Length, Convert.ToChar(valueSet.FillWith)).Replace(",", valueSet.SeparatorDecimal);
                }
                value = Common.EnsureNumericOnly(value);
                if (valueSet.IsRight)
                {
                    return valueSet.Id + " - " + value.PadRight(valueSet.Length, Convert.ToChar(valueSet.FillWith));
                }
                return valueSet.Id + " - " + value.PadLeft(valueSet.Length, Convert.ToChar(valueSet.FillWith));
            }
            if (type == default(EnumTypeValue))
            {
                value = Convert.ToDouble(value).ToString("F2");
            }
            if (type == EnumTypeValue.x440)
            {
                value = (Convert.ToDouble(value) * 440).ToString();
            }
            // For that layout string, V amounts get N2 text and no padding.
            if (valFix?.Value == "Radar") return valueSet.Id + " - " + Convert.ToDecimal(value).ToString("N2");
            // Unlike the same branch in ValueOrQnt, IsRight still picks the padding side here.
            if (!valueSet.ContainsSeparator)
            {
                value = Common.EnsureNumericOnly(value);
                if (valueSet.IsRight)
                {
                    return valueSet.Id + " - " + value.PadRight(valueSet.Length, Convert.ToChar(valueSet.FillWith));
                }
                return valueSet.Id + " - " + value.PadLeft(valueSet.Length, Convert.ToChar(valueSet.FillWith));
            }
            // IsRight pads on the right. Otherwise, for example, Length 7, FillWith "0" and
            // SeparatorDecimal "." turn "250,00" into "0250,00" and then "0250.00".
            if (valueSet.IsRight)
            {
                return valueSet.Id + " - " + value.PadRight(valueSet.Length, Convert.ToChar(valueSet.FillWith)).Replace(",", valueSet.SeparatorDecimal);
            }
            return valueSet.Id + " - " + value.PadLeft(valueSet.Length, Convert.ToChar(valueSet.FillWith)).Replace(",", valueSet.SeparatorDecimal);

        }

        /// <summary>
        /// Id 0 drops the prefix: Length 4 and value 7 give "0007", while Id 2 gives "2 - 0007".
        /// </summary>
        public string Index(Index emp, int value)
        {
            if (emp.Id == 0)
            {
                return value.ToString().PadLeft(emp.Length, '0');
            }
           
            return emp.Id + " - " + value.ToString().PadLeft(emp.Length, '0');
        }
        /// <summary>
        /// Same padding as Index, but the Id prefix is always written.
        /// </summary>
        public string Index2(Index2 emp, int value)
        {
            return emp.Id + " - " + value.ToString().PadLeft(emp.Length, '0');
        }
        /// <summary>
        /// Any day is moved to the first of its month before formatting, and hyphens are stripped.
        /// So Format "dd-MM-yyyy" always starts with "01" and has no dashes.
        /// </summary>
        public string DateRefInitial(DateRefInitial emp, DateTime date)
        {
            DateTime firstDayOfMonth = new DateTime(date.Year, date.Month, 1);
            string refe = firstDayOfMonth.ToString(emp.Format).Replace("-", "");
            if (emp.Id == 0)
            {
                return refe;
            }
            return emp.Id + " - " + refe;
        }

        /// <summary>
        /// Keeps the given day; DateTime.MinValue ignores Format and becomes "00/00/0000".
        /// </summary>
        public string DateRef(DateRef emp, DateTime date)
        {
            DateTime firstDayOfMonth = new DateTime(date.Year, date.Month, date.Day);
            string refe = firstDayOfMonth.ToString(emp.Format).Replace("-", "");
            if (date == DateTime.MinValue)
            {
                refe = "00/00/0000";
            }
            if (emp.Id == 0)
            {
                return refe;
            }
            return emp.Id + " - " + refe;
        }
        /// <summary>
        /// Overload of Index for DateRefFinal. It moves to the last day of the month through
        /// DaysInMonth, so a leap-year February ends on 29. It then strips hyphens and always
        /// prefixes the Id.
        /// </summary>
        public string Index(DateRefFinal emp, DateTime date)
        {
            DateTime lastDayOfMonth = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            string refe = lastDayOfMonth.ToString(emp.Format).Replace("-", "");
            return emp.Id + " - " + refe;
        }
        /// <summary>
        /// Multiplies by 60 in the current culture, so "1,5" becomes "90", then zero-pads to
        /// Length. A result that is not whole keeps its decimal separator.
        /// </summary>
        public string Faults(Faults faults, string value)
        {
            value = (Convert.ToDouble(value) * 60).ToString();
            return faults.Id + " - " + value.PadLeft(faults.Length, '0');
        }
        /// <summary>
        /// Builds the line for one day of the date's month. ValueFixed "11" gives "11" followed by
        /// yyyyMMdd. Any other ValueFixed is followed by codeEmp without its first five characters,
        /// then dd/MM/yyyy. codeEmp needs at least five characters and day must exist in that
        /// month, or an exception is thrown.
        /// </summary>
        public string FaultLinesSeparated(Faults faults, int day, string codeEmp, DateTime date)
        {
            DateTime dateReturn = new DateTime(date.Year, date.Month, day);
            string dateString = string.Empty;
            if (faults.ValueFixed == "11")
            {
                dateString = dateReturn.ToString("yyyyMMdd");
                return string.Format("{0}{1}", faults.ValueFixed, dateString);
            }

            dateString = dateReturn.ToString("dd/MM/yyyy");
            return string.Format("{0}{1}{2}", faults.ValueFixed, codeEmp.Substring(5, codeEmp.Length - 5), dateString);
        }
        /// <summary>
        /// Zero-padded and prefixed, the same as WorkingDays and Discount.
        /// </summary>
        public string WorkedHours(WorkedHours hours, string value)
        {
            return hours.Id + " - " + value.PadLeft(hours.Length, '0');
        }
        /// <summary>
        /// No Id prefix: ValueFixed is followed by the agreement's CNPJ, passed through
        /// Common.EnsureNumericOnly and zero-padded to the 14 digits a CNPJ has.
        /// </summary>
        public string Medical(Medical medicalSettings, AgreementMedical medicalObject)
        {
            return medicalSettings.ValueFixed + Common.EnsureNumericOnly(medicalObject.CnpjMedical).PadLeft(14, '0');
        }
        public string WorkingDays(WorkingDays days, string value)
        {
            return days.Id + " - " + value.PadLeft(days.Length, '0');
        }
        public string Discount(Discount disc, string value)
        {
            return disc.Id + " - " + value.PadLeft(disc.Length, '0');
        }
        /// <summary>
        /// Unlike the methods around it, this pads with spaces.
        /// </summary>
        public string Bond(Bond bond, string value)
        {
            return bond.Id + " - " + value.PadLeft(bond.Length, ' ');
        }
        /// <summary>
        /// Id 0 gives the bare Value; FixedValue2 and FixedValue3 follow the same rule.
        /// </summary>
        public string FixedValue(FixedValue val)
        {
            if (val.Id == 0) return val.Value;
            return val.Id + " - " + val.Value;
        }
        public string FixedValue2(FixedValue2 val)
        {
            if (val.Id == 0) return val.Value;
            return val.Id + " - " + val.Value;
        }
        public string FixedValue3(FixedValue3 val)
        {
            if (val.Id == 0) return val.Value;
            return val.Id + " - " + val.Value;
        }

        /// <summary>
        /// Appends the enum's name, not its number: Id 5 with H gives "5 - H".
        /// </summary>
        public string TypeEvent(TypeEvent type, EnumTypeValue value)
        {
            return type.Id + " - " + value;
        }
        /// <summary>
        /// Uses the enum's number, and any Length other than 1 adds one leading zero. For example,
        /// Id 4, Length 2 and value 3 give "4 - 03".
        /// </summary>
        public string TypeEmploye(TypeEmploye type, EnumTypeEmployee value)
        {
            if (type.Length == 1)
                return type.Id + " - " + (int)value;

            return type.Id + " - 0" + (int)value;
        }
        /// <summary>
        /// A null or empty value becomes Length spaces instead of zeros.
        /// </summary>
        public string CodeLocal(LocalOrCalc codeLocal, string value)
        {
            char before = '0';
            if (string.IsNullOrEmpty(value))
            {
                value = "";
                before = ' ';
            }
            return codeLocal.Id + " - " + value.PadLeft(codeLocal.Length, before);
        }
        /// <summary>
        /// The value must be exactly one character, and Convert.ToChar also uses it as the fill:
        /// ";" with Length 3 gives ";;;". With a non-zero Id, "100" is returned unpadded before
        /// that conversion.
        /// </summary>
        public string Separator(Separator separator, string value)
        {
            if (separator.Id == 0)
            {
                return value.PadLeft(separator.Length, Convert.ToChar(value));
            }
            if (value == "100")
            {
                return separator.Id + " - " + value;
            }
            return separator.Id + " - " + value.PadLeft(separator.Length, Convert.ToChar(value));
        }
        /// <summary>
        /// Same as Separator without the "100" case; Separator3 and Separator4 repeat it.
        /// </summary>
        public string Separator2(Separator2 separator, string value)
        {
            if (separator.Id == 0)
            {
                return value.PadLeft(separator.Length, Convert.ToChar(value));
            }

            return separator.Id + " - " + value.PadLeft(separator.Length, Convert.ToChar(value));
        }
        public string Separator3(Separator3 separator, string value)
        {
            if (separator.Id == 0)
            {
                return value.PadLeft(separator.Length, Convert.ToChar(value));
            }
            return separator.Id + " - " + value.PadLeft(separator.Length, Convert.ToChar(value));
        }
        public string Separator4(Separator4 separator, string value)
        {
            if (separator.Id == 0)
            {
                return value.PadLeft(separator.Length, Convert.ToChar(value));
            }
            return separator.Id + " - " + value.PadLeft(separator.Length, Convert.ToChar(value));
        }
        /// <summary>
        /// Writes the document type number as it is.
        /// </summary>
        public string DocumentTypeDominio(DocumentType type, int value)
        {
            return type.Id + " - " + value;
        }
        /// <summary>
        /// Maps codes 10 to 18 to codes padded to four characters with trailing spaces. Any other
        /// code returns an empty string, without the Id.
        /// </summary>
        public string DocumentTypeEContSuper(DocumentType type, int value)
        {
            if (value == 10) return type.Id + " - F   ";
            if (value == 11) return type.Id + " - M   ";
            if (value == 12) return type.Id + " - R   ";
            if (value == 13) return type.Id + " - 13  ";
            if (value == 14) return type.Id + " - AD  ";
            if (value == 15) return type.Id + " - AD13";
            if (value == 16) return type.Id + " - CM  ";
            if (value == 17) return type.Id + " - CR  ";
            if (value == 18) return type.Id + " - CF  ";
            return string.Empty;
        }

        /// <summary>
        /// Maps codes 10 to 18 to descriptive labels; any other code gives an empty string.
        /// </summary>
        public string DocumentTypeRadar(DocumentType type, int value)
        {
            if (value == 10) return type.Id + " - Mensal";
            if (value == 11) return type.Id + " - Complementar";
            if (value == 12) return type.Id + " - Semanal (1ª Semana)";
            if (value == 13) return type.Id + " - Semanal (2ª Semana)";
            if (value == 14) return type.Id + " - Semanal (3ª Semana)";
            if (value == 15) return type.Id + " - Semanal (4ª Semana)";
            if (value == 16) return type.Id + " - Semanal (Última Semana)";
            if (value == 17) return type.Id + " - Quinzenal (1ª Quinzena)";
            if (value == 18) return type.Id + " - Quinzenal (2ª Quinzena)";
            return string.Empty;
        }

        /// <summary>
        /// Maps codes 10 to 15 to one-character codes; any other code gives an empty string.
        /// </summary>
        public string DocumentTypeAlterData(DocumentType type, int value)
        {
            if (value == 10) return type.Id + " - F";
            if (value == 11) return type.Id + " - E";
            if (value == 12) return type.Id + " - R";
            if (value == 13) return type.Id + " - A";
            if (value == 14) return type.Id + " - 1";
            if (value == 15) return type.Id + " - 2";
            return string.Empty;
        }
        /// <summary>
        /// Only H and Mult480 change the text; the D, V, P and R helpers return it unchanged. H is
        /// skipped when valFix.Value is one of the listed strings. A null valFix matches none of
        /// them, so the conversion runs. H and Mult480 both read valueOrQnt, so it must not be null
        /// for those types.
        /// </summary>
        string ConvertValueTxt(string value, EnumTypeValue type, FixedValue2 valFix, ValueOrQnt valueOrQnt = null)
        {
            if (type == EnumTypeValue.H)
            {
                if (valFix?.Value != "Exactus" && valFix?.Value != "Protheus" && valFix?.Value != "000" && valFix?.Value != "DpCuca")
                    value = CalculateHour(value, valueOrQnt);
            }
            if (type == EnumTypeValue.D)
            {
                if (valFix?.Value != "Exactus" && valFix?.Value != "Protheus" && valFix?.Value != "000")
                    value = CalculateDays(value);
            }
            if (type == EnumTypeValue.V)
            {
                value = CalculateValue(value);
            }
            if (type == EnumTypeValue.P)
            {
                value = CalculatePerecent(value);
            }
            if (type == EnumTypeValue.R)
            {
                value = CalculateReferenc(value);
            }
            if (type == EnumTypeValue.Mult480)
            {
                value = CalculateMultBy480(value, valueOrQnt);
            }
            return value;
        }
        /// <summary>
        /// Treats the two digits after the comma as minutes and turns them into hundredths of an
        /// hour (×100/60, written as 1.666…/100), carrying whole hours into totalHour. For example,
        /// "8,30" gives 0,50 and so "8,50", and "1,90" gives 1,50 and so "2,50".
        /// </summary>
        string CalculateHour(string value, ValueOrQnt valueOrQnt, FixedValue2 valFix = null)
        {
            string[] allHour = value.Split(',');
            // A value without a comma counts as zero minutes.
            double result = Convert.ToInt32(allHour.Length == 2 ? allHour[1] : "00") * 1.666666666666667 / 100;
            // N2 rounds to two decimals; refcalc[1] exists only when the culture's decimal
            // separator is a comma.
            string[] refcalc = result.ToString("N2").Split(',');

            int totalHour = Convert.ToInt32(allHour[0]) + Convert.ToInt32(refcalc[0]);

            string minute = refcalc[1];
            // TransfMin gives total minutes with a comma before the last two digits: 8h50 → 530 →
            // "5,30". A total under 10 minutes is padded to two digits, so 5 gives ",05".
            if (valueOrQnt.TransfMin)
            {
                double minutes = Convert.ToDouble(minute) * 60 / 100;
                totalHour = totalHour * 60;
                string total = Math.Round(minutes + totalHour).ToString().PadLeft(2, '0');
                string str2 = total.Substring(total.Length - 2);
                string str1 = total.Substring(0, total.Length - 2);
                // With DecimalPlaces 3, "5,30" is parsed again and written as "5,300".
                if (valueOrQnt.DecimalPlaces != 0)
                {
                    return Convert.ToDouble(string.Format("{0},{1}", str1, str2)).ToString("N" + valueOrQnt.DecimalPlaces);
                }
                return string.Format("{0},{1}", str1, str2);
            }
            if (valFix?.Value == "DpCuca") return string.Format("{0}{1}", totalHour, minute);
            return string.Format("{0},{1}", totalHour, minute);
        }
        string CalculateDays(string value)
        {
            return value;
        }
        string CalculateValue(string value)
        {
            return value;
        }
        string CalculatePerecent(string value)
        {
            return value;
        }
        string CalculateReferenc(string value)
        {
            return value;
        }
        /// <summary>
        /// Multiplies by 4.8, so "2,50" gives "12"; DecimalPlaces 2 then gives "12,00" through the
        /// N format.
        /// </summary>
        string CalculateMultBy480(string value, ValueOrQnt valueOrQnt)
        {
            value = (Convert.ToDouble(value) * 480 / 100).ToString();
            if (valueOrQnt.DecimalPlaces != 0)
            {
                return Convert.ToDouble(string.Format("{0}", value)).ToString("N" + valueOrQnt.DecimalPlaces);
            }
            return value;
        }
    }
}
