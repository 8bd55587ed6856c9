using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Logic.Infrastructure;
using Logic.Users;

namespace Logic.Utils
{
    /// <summary>
    /// String and value helpers of the services (also as extension methods).
    /// </summary>
    public static class Common
    {
        private static readonly Random random = new Random();

        public static ICustomerService customerService
        {
            get { return IoC.Resolve<ICustomerService>(); }
        }

        /// <summary>
        /// Keeps only the digits. Null or empty input gives an empty string.
        /// </summary>
        public static string EnsureNumericOnly(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            return new string(str.Where(char.IsDigit).ToArray());
        }

        public static string EnsureNotNull(string str)
        {
            return str ?? string.Empty;
        }

        /// <summary>
        /// Cuts the text to maxLength characters; null stays null.
        /// </summary>
        public static string EnsureMaximumLength(string str, int maxLength)
        {
            if (str == null || str.Length <= maxLength)
                return str;

            return str.Substring(0, maxLength);
        }

        public static string TrimAndEnsureMaximumLength(this string str, int maxLength)
        {
            return EnsureMaximumLength(str?.Trim(), maxLength);
        }

        /// <summary>
        /// The trimmed text when it is longer than minLength, else an empty string.
        /// </summary>
        public static string EnsureBiggerThan(this string str, int minLength)
        {
            str = str?.Trim();
            return str != null && str.Length > minLength ? str : string.Empty;
        }

        /// <summary>
        /// The text when it has exactly length characters, else an empty string.
        /// </summary>
        public static string EnsureHaveTheExactCaracterNumber(this string str, int length)
        {
            return str != null && str.Length == length ? str : string.Empty;
        }

        /// <summary>
        /// The digits of a CPF (11) or CNPJ (14) whose check digits are right, else an empty string.
        /// </summary>
        public static string IsValidCPFCNPJ(string cpfCnpj)
        {
            var digits = cpfCnpj.EnsureNumericOnly();
            if ((digits.Length != 11 && digits.Length != 14) || digits.Distinct().Count() == 1)
                return string.Empty;

            int[] weights = digits.Length == 11
                ? new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 }
                : new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            for (int check = digits.Length - 2; check < digits.Length; check++)
            {
                int sum = 0;
                for (int i = 0; i < check; i++)
                    sum += (digits[i] - '0') * weights[weights.Length - check + i];
                int rest = sum % 11;
                if (digits[check] - '0' != (rest < 2 ? 0 : 11 - rest))
                    return string.Empty;
            }
            return digits;
        }

        public static string RandomString(int size)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
            lock (random)
            {
                return new string(Enumerable.Range(0, size).Select(i => chars[random.Next(chars.Length)]).ToArray());
            }
        }

        /// <summary>
        /// A Brazilian phone as area code + number (10 or 11 digits, trunk zero dropped), else an empty string.
        /// </summary>
        public static string preparePhone(string phone)
        {
            var digits = phone.EnsureNumericOnly().TrimStart('0');
            return digits.Length == 10 || digits.Length == 11 ? digits : string.Empty;
        }

        /// <summary>
        /// A price written as "1.234,50", "1234.5" or "1234,50" in one form ("1234.50"), so both systems' texts compare.
        /// </summary>
        public static string FormatPriceVindiReport(string price)
        {
            if (string.IsNullOrWhiteSpace(price))
                return string.Empty;

            var text = price.Replace("R$", "").Trim();
            if (text.Contains(",") && text.Contains("."))
                text = text.Replace(".", "");
            decimal value;
            if (decimal.TryParse(text.Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                return value.ToString("0.00", CultureInfo.InvariantCulture);
            return price;
        }

        /// <summary>
        /// A date written dd/MM/yyyy (or in ISO form); null when empty or not a date.
        /// </summary>
        public static DateTime? DateConverter(string date)
        {
            DateTime value;
            if (!string.IsNullOrWhiteSpace(date) &&
                (DateTime.TryParse(date, new CultureInfo("pt-BR"), DateTimeStyles.None, out value) ||
                 DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out value)))
                return value;
            return null;
        }

        /// <summary>
        /// As DateConverter; DateTime.MinValue when there is no date.
        /// </summary>
        public static DateTime DateConverter2(string date)
        {
            return DateConverter(date) ?? DateTime.MinValue;
        }

        public static string ConvertToBase64(string str)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }
    }
}
