/*
 * Talks to the server through one shared HttpClient, appending each path to Settings.Servidor.
 * Sincronizar first posts the current user's unsent fuelings and then the unsent transfers, one
 * request at a time. After each request, Enviar marks the row inside a Realm write. Once every
 * upload is done, Sincronizar refreshes five lookup tables through Baixar, and each table is
 * replaced wholesale by the server's list. Postar is the single path for every POST and turns the
 * reply into a success flag and a Resposta.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Projeto1.Model;
using Projeto1.Services.DTO;
using Realms;

namespace Projeto1.Services
{
    /// <summary>
    /// The company's server: login, records going up and the lists coming down.
    /// </summary>
    class ApiService
    {
        /// <summary>
        /// A single static client is shared, so every call reuses its connections instead of
        /// creating a client per request.
        /// </summary>
        static readonly HttpClient Cliente = new HttpClient();

        /// <summary>
        /// The answer carries a token when the login is accepted, else the server's message.
        /// </summary>
        public async Task<Resposta> Login(Login login)
        {
            // The success flag is discarded, so a refused login can only be told apart by what the
            // Resposta holds, such as a missing Token.
            var (_, resposta) = await Postar("api/login", login);
            return resposta;
        }

        /// <summary>
        /// Sends the logged user's pending records, then replaces the local lists with the
        /// server's. Returns what came of it.
        /// </summary>
        public async Task<string> Sincronizar()
        {
            // A Realm instance is confined to the thread that opened it. Every read and write
            // below uses this instance, so each await has to resume on that same thread.
            var realm = Realm.GetInstance(Settings.RealmConfig);
            int enviados = 0, recusados = 0;

            // ToList takes a snapshot before the loop, because each iteration changes StatusImage
            // and would otherwise change the live results while they are walked. Rows marked
            // error.png are included, so refused records are tried again on every sync.
            foreach (var a in realm.All<Abastecimento>().Where(x => x.Usuario == Settings.Usuario && x.StatusImage != "sent.png").ToList())
            {
                var aceito = await Enviar(realm, "api/abastecimentos", new AbastecimentoJson
                {
                    Data = a.Data.ToString("yyyy-MM-dd"),
                    Hora = a.Hora,
                    Ponto = a.Ponto,
                    Frota = a.Frota,
                    Kmh = a.Kmh,
                    Hes = a.Hes,
                    Motorista = a.Motorista,
                    Combustivel = a.Combustivel,
                    Quantidade = a.Quantidade,
                    Observacoes = a.Observacoes,
                    Foto1 = a.Foto1,
                    Foto2 = a.Foto2,
                    Foto3 = a.Foto3,
                    Latitude = a.Latitude,
                    Longitude = a.Longitude,
                    Datasys = a.Datasys,
                    Horasys = a.Horasys,
                    Token = Settings.Token,
                    Responsavel = a.Responsavel
                }, (status, erro) => { a.StatusImage = status; a.ErrorMessage = erro; });
                // Exceptions from Postar are not caught here, so a network or parse failure ends
                // the whole sync. Rows marked before the failure keep their marks.
                if (aceito) enviados++; else recusados++;
            }

            foreach (var t in realm.All<Transferencia>().Where(x => x.Usuario == Settings.Usuario && x.StatusImage != "sent.png").ToList())
            {
                var aceito = await Enviar(realm, "api/transferencias", new TransferenciaJson
                {
                    Data = t.Data.ToString("yyyy-MM-dd"),
                    Hora = t.Hora,
                    Origem = t.Origem,
                    Destino = t.Destino,
                    Combustivel = t.Combustivel,
                    Quantidade = t.Quantidade,
                    Foto = t.Foto,
                    Observacoes = t.Observacoes,
                    Datasys = t.Datasys,
                    Horasys = t.Horasys,
                    Latitude = t.Latitude,
                    Longitude = t.Longitude,
                    Token = Settings.Token
                }, (status, erro) => { t.StatusImage = status; t.ErrorMessage = erro; });
                if (aceito) enviados++; else recusados++;
            }

            // Each download replaces its table whole and numbers the rows by position. For
            // example, a list of three frotas is stored with Ids 1, 2 and 3.
            await Baixar<Frota>(realm, "api/frotas", (x, id) => x.Id = id);
            await Baixar<TiposFrota>(realm, "api/tiposfrota", (x, id) => x.Id = id);
            await Baixar<Combustivel>(realm, "api/combustiveis", (x, id) => x.Id = id);
            await Baixar<PontoAbastecimento>(realm, "api/pontos", (x, id) => x.Id = id);
            await Baixar<Motorista>(realm, "api/motoristas", (x, id) => x.Id = id);

            // With 4 accepted and 1 refused, this returns "4 registro(s) enviado(s), 1
            // recusado(s). Listas atualizadas."
            return $"{enviados} registro(s) enviado(s), {recusados} recusado(s). Listas atualizadas.";
        }

        /// <summary>
        /// Posts one record and marks it "sent.png", or "error.png" with the server's message.
        /// </summary>
        async Task<bool> Enviar(Realm realm, string caminho, object registro, Action<string, string> marcar)
        {
            var (aceito, resposta) = await Postar(caminho, registro);
            // The row is a managed Realm object, so the callback that sets its mark must run
            // inside a write transaction. On refusal, the server's mensagem becomes ErrorMessage
            // and may be null if the reply lacked it.
            realm.Write(() => marcar(aceito ? "sent.png" : "error.png", aceito ? "" : resposta.Mensagem));
            return aceito;
        }

        /// <summary>
        /// Replaces the table with the server's list, each row given its own Id.
        /// </summary>
        async Task Baixar<T>(Realm realm, string caminho, Action<T, int> definirId) where T : RealmObject
        {
            // GetStringAsync throws on a non-success status before the write starts, so a failed
            // download leaves the existing table as it was.
            var lista = JsonConvert.DeserializeObject<List<T>>(await Cliente.GetStringAsync(Settings.Servidor + caminho));
            realm.Write(() =>
            {
                // Removal and insertion share one transaction, so other readers see either the old
                // list or the new one, never an empty table in between.
                realm.RemoveAll<T>();
                for (int i = 0; i < lista.Count; i++)
                {
                    // Ids restart at 1 on every download because they come from list position and
                    // not from the server.
                    definirId(lista[i], i + 1);
                    realm.Add(lista[i]);
                }
            });
        }

        async Task<(bool, Resposta)> Postar(string caminho, object corpo)
        {
            var conteudo = new StringContent(JsonConvert.SerializeObject(corpo), Encoding.UTF8, "application/json");
            var resposta = await Cliente.PostAsync(Settings.Servidor + caminho, conteudo);
            var texto = await resposta.Content.ReadAsStringAsync();
            // An empty body deserializes to null and is replaced by an empty Resposta, so callers
            // can read Mensagem and Token without a null check. A body that is not JSON throws.
            return (resposta.IsSuccessStatusCode, JsonConvert.DeserializeObject<Resposta>(texto) ?? new Resposta());
        }
    }
}
