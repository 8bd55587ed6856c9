/*
 * Maps a fixed set of help keys to a title and text pair held in one static dictionary shared by
 * all instances. Each instance looks up its key once in the constructor and exposes the pair
 * through read-only properties.
 */
using System.Collections.Generic;

namespace CofreWinForm.DownloadCenter.Componentes
{
    /// <summary>
    /// Title and text of the help marks of the settings screen, by key; an unknown key gives
    /// empty texts.
    /// </summary>
    public class ToolTipDictionary
    {
        private static readonly Dictionary<string, KeyValuePair<string, string>> Texts = new Dictionary<string, KeyValuePair<string, string>>
        {
            { "InfoConfigA3", new KeyValuePair<string, string>("Certificado A3", "O certificado A3 precisa estar conectado ao computador durante a consulta. São baixadas as notas emitidas nos últimos 10 dias.") },
            { "NfeCancelled", new KeyValuePair<string, string>("NF-es canceladas", "Quando marcado, as NF-es canceladas também são baixadas e salvas na pasta 'Canceladas'.") },
            { "InfoFolderEvents", new KeyValuePair<string, string>("Organização dos eventos", "Quando desativada, todos os eventos são salvos diretamente no diretório de eventos, sem subpastas por CNPJ e chave.") },
            { "StartAsServiceInfo", new KeyValuePair<string, string>("Iniciar como serviço", "Instala o programa como serviço do Windows, que inicia com o computador usando as credenciais do usuário informado.") },
            { "InfoRetroactSat", new KeyValuePair<string, string>("Retroagir download SAT", "Quantidade de dias anteriores a hoje consultados no portal SAT para cada equipamento.") }
        };

        public string Title { get; }
        public string Text { get; }

        public ToolTipDictionary(string key)
        {
            // On a miss, TryGetValue leaves a default KeyValuePair whose Key and Value are null,
            // and the ?? turns these into empty texts. A null key makes the dictionary throw.
            Texts.TryGetValue(key, out var value);
            Title = value.Key ?? string.Empty;
            Text = value.Value ?? string.Empty;
        }
    }
}
