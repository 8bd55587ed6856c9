using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;

namespace Payment.API.Vindi.Services
{
    public partial class SystemPaymentVindi : ISystemPaymentVindi
    {
        /// <summary>
        /// API key of the Vindi account; every request sends it as the user name of HTTP Basic
        /// authentication, with an empty password.
        /// </summary>
        public string AuthorizationKey { get; set; }

        /// <summary>
        /// Adds the authentication and the JSON Accept header to the client of one request. The
        /// url is left as it is.
        /// </summary>
        private HttpClient PrepareRequest(HttpClient client, ref string url)
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(AuthorizationKey + ":")));
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        /// <summary>
        /// The text an action answers: a JSON object or array body as its JSON text, any other
        /// value read as a JSON string value, an empty body as null.
        /// </summary>
        private static string TextResult(byte[] responseData)
        {
            var text = Encoding.UTF8.GetString(responseData);
            var token = responseData.Length == 0 ? null : Newtonsoft.Json.Linq.JToken.Parse(text);
            return token == null ? null : (token.Type == Newtonsoft.Json.Linq.JTokenType.Object || token.Type == Newtonsoft.Json.Linq.JTokenType.Array) ? token.ToString(Formatting.None) : JsonConvert.DeserializeObject<string>(text);
        }

        /// <summary>
        /// Free fields ("metadata") kept on customers, subscriptions and bills. Members left null
        /// are not sent, so an edit that sets one of them leaves the others as they are.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class Metadata : INotifyPropertyChanged
        {
            private string _desc_nfse { get; set; }
            private string _email_cc { get; set; }
            private int? _bank_slip_due_day { get; set; }
            private string _cancelled_bank_maintenance { get; set; }
            private string _date_original { get; set; }
            private string _internal_obs { get; set; }

            /// <summary>Description written on the service invoice (NFS-e).</summary>
            [JsonProperty("desc_nfse", NullValueHandling = NullValueHandling.Ignore)]
            public string DescNfse
            {
                get { return _desc_nfse; }
                set
                {
                    if (_desc_nfse != value)
                    {
                        _desc_nfse = value;
                        RaisePropertyChanged();
                    }
                }
            }

            /// <summary>Further e-mail addresses, comma separated.</summary>
            [JsonProperty("email_cc", NullValueHandling = NullValueHandling.Ignore)]
            public string Email_cc
            {
                get { return _email_cc; }
                set
                {
                    if (_email_cc != value)
                    {
                        _email_cc = value;
                        RaisePropertyChanged();
                    }
                }
            }

            /// <summary>Days between the bill's creation and the due date of its bank slip.</summary>
            [JsonProperty("bank_slip_due_day", NullValueHandling = NullValueHandling.Ignore)]
            public int? BankSlipDueDay
            {
                get { return _bank_slip_due_day; }
                set
                {
                    if (_bank_slip_due_day != value)
                    {
                        _bank_slip_due_day = value;
                        RaisePropertyChanged();
                    }
                }
            }

            /// <summary>Text of a bool: the bill was canceled because of the bank fee.</summary>
            [JsonProperty("cancelled_bank_maintenance", NullValueHandling = NullValueHandling.Ignore)]
            public string Cancelled_bank_maintenance
            {
                get { return _cancelled_bank_maintenance; }
                set
                {
                    if (_cancelled_bank_maintenance != value)
                    {
                        _cancelled_bank_maintenance = value;
                        RaisePropertyChanged();
                    }
                }
            }

            /// <summary>First due date of a bill whose due date was moved (yyyy-MM-dd).</summary>
            [JsonProperty("date_original", NullValueHandling = NullValueHandling.Ignore)]
            public string Date_original
            {
                get { return _date_original; }
                set
                {
                    if (_date_original != value)
                    {
                        _date_original = value;
                        RaisePropertyChanged();
                    }
                }
            }

            /// <summary>Internal note on a bill.</summary>
            [JsonProperty("internal_obs", NullValueHandling = NullValueHandling.Ignore)]
            public string Internal_obs
            {
                get { return _internal_obs; }
                set
                {
                    if (_internal_obs != value)
                    {
                        _internal_obs = value;
                        RaisePropertyChanged();
                    }
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public string ToJson() { return JsonConvert.SerializeObject(this); }

            public static Metadata FromJson(string data) { return JsonConvert.DeserializeObject<Metadata>(data); }

            protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
            {
                var changed = PropertyChanged;
                if (changed != null)
                    changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
