/*
 * Runs the real server on loopback and points the app at it, so login and sync go over HTTP.
 * Through IClassFixture, ServidorEmTeste starts one server for the whole class and stops it at the
 * end. xUnit builds ServidorTests anew for each test, so the constructor resets Settings.Servidor
 * and a redirect to a closed port stays within one test. Sync is checked through the counts on
 * screen, the status images and the lists replaced from the server.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Projeto1.Model;
using Projeto1.Services;
using Server;
using Xunit;

namespace Projeto1.Tests
{
    public sealed class ServidorEmTeste : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, and after StartAsync the first entry of Urls
        /// carries the port actually bound.
        /// </summary>
        public WebApplication Servidor { get; } = Server.Servidor.Criar(new[] { "--urls", "http://127.0.0.1:0" });

        public ServidorEmTeste() => Servidor.StartAsync().Wait();

        public void Dispose() => Servidor.StopAsync().Wait();
    }

    public class ServidorTests : IClassFixture<ServidorEmTeste>
    {
        public ServidorTests(ServidorEmTeste servidor)
        {
            Settings.Servidor = servidor.Servidor.Urls.First() + "/";
        }

        static Sessao Logado()
        {
            var s = Sessao.NoLogin();
            s.Tocar("<Usuário>", "joao").Tocar("<Senha>", "1234").Tocar("Entrar");
            return s;
        }

        /// <summary>
        /// Takes a free port from the system and releases it at once, which gives an address where
        /// nothing listens and leads to the connection-failure messages.
        /// </summary>
        static string PortaFechada()
        {
            var ouvinte = new TcpListener(IPAddress.Loopback, 0);
            ouvinte.Start();
            var porta = ((IPEndPoint)ouvinte.LocalEndpoint).Port;
            ouvinte.Stop();
            return $"http://127.0.0.1:{porta}/";
        }

        /// <summary>
        /// Adds one Abastecimento and one Transferencia in saved.png status for the given user.
        /// </summary>
        static void Pendentes(Sessao s, string usuario)
        {
            s.Realm.Write(() =>
            {
                s.Realm.Add(new Abastecimento { Usuario = usuario, Hora = "08:00", Frota = "Caminhão Pipa 100", StatusImage = "saved.png" });
                s.Realm.Add(new Transferencia { Usuario = usuario, Hora = "09:00", Origem = "Posto Central", StatusImage = "saved.png" });
            });
        }

        [Fact]
        public void LoginComSenhaCertaMostraOMenu()
        {
            using (var s = Logado())
            {
                Assert.Contains("NOVO ABASTECIMENTO", s.Tela);
                Assert.Equal("joao", Settings.Usuario);
                Assert.Equal(32, Settings.Token.Length);
            }
        }

        [Fact]
        public void LoginRecusadoVazioOuSemServidor()
        {
            using (var s = Sessao.NoLogin())
            {
                s.Tocar("Entrar");
                Assert.Contains("Informe o usuário e a senha.", s.Tela);
                s.Digitar("ok").Tocar("<Usuário>", "joao").Tocar("<Senha>", "errada").Tocar("Entrar");
                Assert.Contains("Usuário ou senha inválidos.", s.Tela);
                Settings.Servidor = PortaFechada();
                s.Digitar("ok").Tocar("Entrar");
                Assert.Contains("Não foi possível conectar ao servidor.", s.Tela);
                s.Digitar("ok");
                Assert.Contains("==== Login ====", s.Tela);
            }
        }

        [Fact]
        public void SincronizacaoEnviaPendentesEBaixaListas()
        {
            using (var s = Logado())
            {
                Pendentes(s, "joao");
                Pendentes(s, "maria");
                s.Tocar("SINC.");
                // Only joao's two records count as sent; maria's pair stays saved.png, as the
                // status lists show in insertion order.
                Assert.Contains("2 registro(s) enviado(s), 0 recusado(s).", s.Tela);
                s.Digitar("ok");

                Assert.Equal(new[] { "sent.png", "saved.png" }, s.Realm.All<Abastecimento>().Select(x => x.StatusImage));
                Assert.Equal(new[] { "sent.png", "saved.png" }, s.Realm.All<Transferencia>().Select(x => x.StatusImage));
                // The seeded fleets had Ids 5, 6 and 7, after two points and two types. Ids 1, 2
                // and 3, with three types and three drivers where two were seeded, show the lists
                // were replaced by the server's.
                Assert.Equal(new[] { 1, 2, 3 }, s.Realm.All<Frota>().Select(x => x.Id));
                Assert.Equal(3, s.Realm.All<TiposFrota>().Count());
                Assert.Equal(3, s.Realm.All<Motorista>().Count());

                s.Tocar("ABASTECIMENTOS REALIZADOS");
                Assert.Contains("[sent.png]", s.Tela);
                s.Digitar("back").Tocar("NOVA TRANSFERÊNCIA").Tocar("Clique para selecionar");
                Assert.Contains("(linha) Comboio São José", s.Tela);
            }
        }

        [Fact]
        public void RegistroRecusadoMostraOErroNoFormulario()
        {
            using (var s = Logado())
            {
                // The server rejects this token, so both pending records are refused and marked
                // error.png.
                Settings.Token = "esquecido";
                Pendentes(s, "joao");
                s.Tocar("SINC.");
                Assert.Contains("0 registro(s) enviado(s), 2 recusado(s).", s.Tela);
                Settings.Servidor = PortaFechada();
                // With the server unreachable the whole sync fails, and the error.png status from
                // the refused round stays.
                s.Digitar("ok").Tocar("SINC.");
                Assert.Contains("Não foi possível sincronizar", s.Tela);

                s.Digitar("ok").Tocar("ABASTECIMENTOS REALIZADOS");
                Assert.Contains("[error.png]", s.Tela);
                s.Tocar("Caminhão Pipa 100");
                // Opening the refused record shows the server's refusal text in its text field.
                Assert.Contains("(texto) Token inválido ou expirado. Faça login novamente.", s.Tela);
                Assert.Equal("error.png", s.Realm.All<Abastecimento>().Single().StatusImage);
            }
        }

        [Fact]
        public void SairVoltaAoLogin()
        {
            using (var s = Logado())
            {
                // Não keeps the menu; Sim returns to login and empties both Usuario and Token.
                s.Tocar("SAIR").Digitar("Não");
                Assert.Contains("NOVO ABASTECIMENTO", s.Tela);
                s.Tocar("SAIR").Digitar("Sim");
                Assert.Contains("==== Login ====", s.Tela);
                Assert.Equal(("", ""), (Settings.Usuario, Settings.Token));
            }
        }
    }
}
