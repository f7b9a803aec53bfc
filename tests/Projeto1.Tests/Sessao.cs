using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Projeto1.Model;
using Projeto1.Services;
using Projeto1.View;
using Realms;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Projeto1.Tests
{
    /// <summary>
    /// The app in the host stand-in, with a Realm of its own; lines are typed as a user types them.
    /// </summary>
    public sealed class Sessao : IDisposable
    {
        public Hospedeiro Hospedeiro { get; } = new Hospedeiro(TextWriter.Null);

        public Realm Realm { get; }

        Sessao()
        {
            Settings.RealmConfig = new RealmConfiguration(Guid.NewGuid().ToString());
            Realm = Realm.GetInstance(Settings.RealmConfig);
        }

        /// <summary>
        /// Starts on the login page, as the app does.
        /// </summary>
        public static Sessao NoLogin()
        {
            var sessao = new Sessao();
            sessao.Hospedeiro.Iniciar(() => new App());
            return sessao;
        }

        /// <summary>
        /// Starts on the menu with the lists in Realm, as after a login and a sync.
        /// </summary>
        public static Sessao NoMenu(string usuario = "joao")
        {
            var sessao = new Sessao();
            Settings.Usuario = usuario;
            sessao.Semear();
            sessao.Hospedeiro.Iniciar(() => new App { MainPage = new NavigationPage(new MenuPage()) });
            return sessao;
        }

        public string Tela => Hospedeiro.Tela;

        public Sessao Digitar(string linha)
        {
            Hospedeiro.Executar(linha);
            return this;
        }

        /// <summary>
        /// Taps, or types into, the numbered line holding the text (the first, or the vez-th).
        /// </summary>
        public Sessao Tocar(string texto, string digitado = null, int vez = 1)
        {
            var linha = Tela.Split('\n').Where(l => l.StartsWith("[") && l.Contains(texto)).Skip(vez - 1).FirstOrDefault();
            Assert.True(linha != null, $"'{texto}' não está na tela:\n{Tela}");
            var numero = Regex.Match(linha, @"^\[(\d+)\]").Groups[1].Value;
            return Digitar(digitado == null ? numero : $"{numero} {digitado}");
        }

        void Semear()
        {
            Realm.Write(() =>
            {
                var id = 1;
                foreach (var (codigo, descricao) in new[] { ("P1", "Posto Central"), ("P2", "Comboio São José") })
                    Realm.Add(new PontoAbastecimento { Id = id++, Codigo = codigo, Descricao = descricao });
                foreach (var (codigo, descricao) in new[] { ("CAM", "Caminhão"), ("COL", "Colhedora") })
                    Realm.Add(new TiposFrota { Id = id++, Codigo = codigo, Descricao = descricao });
                Realm.Add(new Frota { Id = id++, Codigo = "F100", Descricao = "Caminhão Pipa 100", Tipo = "CAM", Esteira = "N" });
                Realm.Add(new Frota { Id = id++, Codigo = "F300", Descricao = "Colhedora Cana 300", Tipo = "COL", Esteira = "S" });
                Realm.Add(new Frota { Id = id++, Codigo = "F301", Descricao = "Colhedora Cana 301", Tipo = "COL", Esteira = "S" });
                foreach (var (codigo, descricao) in new[] { ("D10", "Óleo Diesel S10"), ("GAS", "Gasolina") })
                    Realm.Add(new Combustivel { Id = id++, Codigo = codigo, Descricao = descricao });
                foreach (var (codigo, descricao) in new[] { ("M1", "José da Silva"), ("M2", "Antônio Souza") })
                    Realm.Add(new Motorista { Id = id++, Codigo = codigo, Descricao = descricao });
            });
        }

        public void Dispose() => Hospedeiro.Dispose();
    }
}
