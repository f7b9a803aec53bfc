/*
 * Exercises the two lists of made records and the About page. Records are written straight into
 * the session's Realm and the list is opened from the menu. Lines are counted by their (linha)
 * mark to show whose records appear. The tests edit a saved record, delete one through a per-line
 * action, clear the sent ones, and check both screen and Realm; a sent record opens with its
 * fields disabled.
 */
using System.Linq;
using Projeto1.Model;
using Xunit;

namespace Projeto1.Tests
{
    public class ListasTests
    {
        /// <summary>
        /// Writes three records and opens the Abastecimentos list. The first is saved with every
        /// field filled and the second is sent; neither sets Usuario. The third is sent and belongs
        /// to maria. The tests expect the first two to be listed and maria's to be hidden.
        /// </summary>
        static Sessao ComAbastecimentos()
        {
            var s = Sessao.NoMenu();
            s.Realm.Write(() =>
            {
                s.Realm.Add(new Abastecimento { Hora = "08:00", Ponto = "Posto Central", Frota = "Caminhão Pipa 100", Kmh = "1", Responsavel = "Ana", Motorista = "José da Silva", Combustivel = "Gasolina", Quantidade = "    10.000", StatusImage = "saved.png" });
                s.Realm.Add(new Abastecimento { Hora = "09:00", Frota = "Enviado 1", StatusImage = "sent.png" });
                s.Realm.Add(new Abastecimento { Usuario = "maria", Hora = "10:00", Frota = "De outra", StatusImage = "sent.png" });
            });
            return s.Tocar("ABASTECIMENTOS REALIZADOS");
        }

        [Fact]
        public void AbastecimentosDoUsuarioEditadosEDeletados()
        {
            using (var s = ComAbastecimentos())
            {
                Assert.Equal(2, s.Tela.Split('\n').Count(l => l.Contains("(linha)")));
                Assert.DoesNotContain("De outra", s.Tela);

                // Retyping the quantity line stores 20000 as "    20.000", which the list shows
                // with an L suffix, while the status stays saved.png.
                s.Tocar("Caminhão Pipa 100").Tocar("    10.000", "20000").Tocar("Salvar").Tocar("Confirmar").Digitar("ok");
                Assert.Contains("[saved.png]", s.Tela);
                Assert.Contains("    20.000 L", s.Tela);
                Assert.Equal(new[] { "    20.000" }, s.Realm.All<Abastecimento>().Where(x => x.Frota == "Caminhão Pipa 100").Select(x => x.Quantidade));

                // The second argument follows the line number and picks that line's Deletar
                // action; Sim confirms it.
                s.Tocar("Caminhão Pipa 100", "Deletar").Digitar("Sim");
                Assert.DoesNotContain("Caminhão Pipa 100", s.Tela);
                // Deletar enviados goes by the sent.png status; the Realm is expected empty, so
                // maria's sent record is removed too.
                s.Tocar("Deletar enviados").Digitar("Sim");
                Assert.DoesNotContain("(linha)", s.Tela);
                Assert.Empty(s.Realm.All<Abastecimento>());
            }
        }

        [Fact]
        public void TransferenciasDoUsuarioEditadasEDeletadas()
        {
            using (var s = Sessao.NoMenu())
            {
                s.Realm.Write(() =>
                {
                    s.Realm.Add(new Transferencia { Hora = "08:00", Origem = "Posto Central", Destino = "Comboio São José", Combustivel = "Gasolina", Quantidade = "5", StatusImage = "saved.png" });
                    s.Realm.Add(new Transferencia { Hora = "09:00", Combustivel = "Etanol", StatusImage = "sent.png" });
                    s.Realm.Add(new Transferencia { Usuario = "maria", Combustivel = "De outra" });
                });
                s.Tocar("TRANSFERÊNCIAS REALIZADAS");
                Assert.Equal(2, s.Tela.Split('\n').Count(l => l.Contains("(linha)")));
                Assert.DoesNotContain("De outra", s.Tela);

                // Tapping the destination opens the point list; picking Posto Central makes origin
                // and destination equal, listed as origin > destination.
                s.Tocar("Posto Central").Tocar("Comboio São José").Tocar("(linha) Posto Central").Tocar("Salvar").Tocar("Confirmar").Digitar("ok");
                Assert.Contains("Posto Central > Posto Central", s.Tela);

                s.Tocar("Posto Central", "Deletar").Digitar("Não");
                Assert.Contains("Posto Central", s.Tela);
                // Only the sent Etanol transfer goes; the edited saved one and maria's record,
                // which has no status, remain.
                s.Tocar("Deletar enviados").Digitar("Sim");
                Assert.Equal(2, s.Realm.All<Transferencia>().Count());
                Assert.Single(s.Realm.All<Transferencia>().Where(x => x.Origem == "Posto Central" && x.Destino == "Posto Central"));
            }
        }

        [Fact]
        public void RegistroEnviadoAbreSomenteParaLeitura()
        {
            using (var s = ComAbastecimentos())
            {
                s.Tocar("Enviado 1");
                // The fleet is marked (desativado) and no line [3] is offered, so the fields
                // cannot be chosen; Salvar just returns to the list with all three records kept.
                Assert.Contains("    Enviado 1 (desativado)", s.Tela);
                Assert.DoesNotContain("[3]", s.Tela);
                s.Tocar("Salvar");
                Assert.Contains("==== Abastecimentos ====", s.Tela);
                Assert.Equal(3, s.Realm.All<Abastecimento>().Count());
            }
        }

        [Fact]
        public void SobreMostraNomeEVersao()
        {
            using (var s = Sessao.NoMenu())
            {
                s.Tocar("SOBRE");
                Assert.Contains("==== Sobre ====", s.Tela);
                Assert.Contains("Projeto1", s.Tela);
                Assert.Contains("Versão 1.0.0", s.Tela);
            }
        }
    }
}
