/*
 * Drives the two entry forms through Sessao the way a user would: it taps numbered screen lines,
 * answers prompts, then reads the session's Realm to check what was stored. Every test starts from
 * NoMenu, so joao is the user and the seeded points, fleets, fuels and drivers are the only
 * choices. The save tests follow each typed value through to its stored text. The check tests walk
 * the validation messages in the order Salvar raises them, filling one field per round and ending
 * with nothing written.
 */
using System;
using System.IO;
using System.Linq;
using Projeto1.Model;
using Xunit;

namespace Projeto1.Tests
{
    public class FormulariosTests
    {
        [Fact]
        public void NovoAbastecimentoSalvaNoRealm()
        {
            // The photo is a real file holding the bytes 1, 2, 3, which in Base64 are AQID, the
            // value later expected in Foto1.
            var foto = Path.GetTempFileName();
            File.WriteAllBytes(foto, new byte[] { 1, 2, 3 });
            using (var s = Sessao.NoMenu())
            {
                // The date is read day first, so 01/02/2026 becomes 1 February 2026, and 0730 goes
                // through the hh:mm mask to 07:30.
                s.Tocar("NOVO ABASTECIMENTO").Tocar("(data)", "01/02/2026").Tocar("(entrada) ", "0730");
                s.Tocar("Clique para selecionar").Tocar("(busca)", "central").Tocar("(linha) Posto Central");
                // Answering 2 at the choice and searching 300 leave the Colhedora row to tap; that
                // fleet is seeded with Esteira "S", which is when the Km/h Esteira field is
                // expected on screen.
                s.Tocar("Clique para selecionar").Tocar("(escolha)", "2").Tocar("(busca)", "300").Tocar("(linha) Colhedora");
                Assert.Contains("Km/h Esteira", s.Tela);
                // Km/h digits carry one implied decimal and are stored right-aligned in ten
                // characters: 12345 becomes "    1234.5", and the later 678 becomes "      67.8".
                s.Tocar("Digite Aqui!", "12345").Tocar("camera.png").Digitar("Galeria").Digitar(foto);
                Assert.Contains("[imagem foto]", s.Tela);
                s.Tocar("Digite Aqui!", "678").Tocar("Digite Aqui!", "Carlos");
                // The third qr.png is answered with M1, the seeded code of José da Silva, who is
                // stored as Motorista.
                s.Tocar("qr.png", vez: 3).Digitar("M1");
                s.Tocar("Clique para selecionar").Tocar("(linha) Gasolina");
                // Quantity digits carry three implied decimals: 50000 is stored as "    50.000",
                // also ten characters wide.
                s.Tocar("Digite Aqui!", "50000").Tocar("(texto)", "obs");
                s.Tocar("Salvar").Tocar("Confirmar");
                Assert.Contains("Abastecimento salvo.", s.Tela);
                s.Digitar("ok");
                Assert.Contains("NOVO ABASTECIMENTO", s.Tela);

                var a = Assert.Single(s.Realm.All<Abastecimento>());
                Assert.Equal(("joao", new DateTime(2026, 2, 1), "07:30", "Posto Central", "Colhedora Cana 300"), (a.Usuario, a.Data.Date, a.Hora, a.Ponto, a.Frota));
                Assert.Equal(("    1234.5", "      67.8", "José da Silva", "Gasolina", "    50.000"), (a.Kmh, a.Hes, a.Motorista, a.Combustivel, a.Quantidade));
                // saved.png marks a record kept on the device but not yet sent; the sync tests
                // turn it into sent.png.
                Assert.Equal(("Carlos", "obs", "AQID", "saved.png"), (a.Responsavel, a.Observacoes, a.Foto1, a.StatusImage));
            }
        }

        [Fact]
        public void NovaTransferenciaSalvaNoRealm()
        {
            using (var s = Sessao.NoMenu())
            {
                s.Tocar("NOVA TRANSFERÊNCIA").Tocar("qr.png").Digitar("P1");
                s.Tocar("Clique para selecionar").Tocar("(linha) Comboio");
                s.Tocar("Clique para selecionar").Tocar("(linha) Óleo");
                // 1500 with three implied decimals is stored as "     1.500".
                s.Tocar("Digite Aqui!", "1500").Tocar("Salvar").Tocar("Confirmar").Digitar("ok");

                var t = Assert.Single(s.Realm.All<Transferencia>());
                Assert.Equal(("joao", "Posto Central", "Comboio São José", "Óleo Diesel S10", "     1.500"), (t.Usuario, t.Origem, t.Destino, t.Combustivel, t.Quantidade));
                Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), t.Datasys);
                Assert.Equal("saved.png", t.StatusImage);
            }
        }

        [Fact]
        public void SalvarDoAbastecimentoCobraCadaCampo()
        {
            using (var s = Sessao.NoMenu())
            {
                // With the mask, 2500 becomes 25:00, which fails the hour check, so the first
                // message is about the hh:mm format.
                s.Tocar("NOVO ABASTECIMENTO").Tocar("(entrada) ", "2500").Tocar("Salvar");
                Assert.Contains("Hora deve ser no formato hh:mm", s.Tela);
                // Each round dismisses the alert, fills the field named in the last message and
                // taps Salvar again, so the messages come in the order of the checks.
                s.Digitar("ok").Tocar("(entrada) ", "0800").Tocar("Salvar");
                Assert.Contains("ponto de abastecimento.", s.Tela);
                s.Digitar("ok").Tocar("Clique para selecionar").Tocar("(linha) Posto").Tocar("Salvar");
                Assert.Contains("Necessário selecionar a frota.", s.Tela);
                s.Digitar("ok").Tocar("Clique para selecionar").Tocar("(linha) Colhedora Cana 300").Tocar("Salvar");
                Assert.Contains("Necessário informar Km/h.", s.Tela);
                s.Digitar("ok").Tocar("Digite Aqui!", "10").Tocar("Salvar");
                Assert.Contains("Necessário informar Km/h Esteira.", s.Tela);
                s.Digitar("ok").Tocar("Digite Aqui!", "10").Tocar("Salvar");
                Assert.Contains("responsável", s.Tela);
                s.Digitar("ok").Tocar("Digite Aqui!", "Ana").Tocar("Salvar");
                Assert.Contains("selecionar o motorista.", s.Tela);
                s.Digitar("ok").Tocar("Clique para selecionar").Tocar("(linha) José").Tocar("Salvar");
                Assert.Contains("tipo de combustível", s.Tela);
                s.Digitar("ok").Tocar("Clique para selecionar").Tocar("(linha) Gasolina").Tocar("Salvar");
                Assert.Contains("quantidade de combustível", s.Tela);
                s.Digitar("ok");
                // While any check fails, Salvar shows only the message and never the Confirmar
                // step.
                Assert.DoesNotContain("Confirmar", s.Tela);
                // With every field set, the second line showing 1.0 (10 read with one decimal) is
                // chosen with no text before Confirmar; the Esteira message comes back, so the
                // fields are checked again at confirmation and nothing is written.
                s.Tocar("Digite Aqui!", "40").Tocar("Salvar").Tocar("1.0", vez: 2).Tocar("Confirmar");
                Assert.Contains("Necessário informar Km/h Esteira.", s.Tela);
                s.Digitar("ok");
                Assert.Empty(s.Realm.All<Abastecimento>());
            }
        }

        [Fact]
        public void SalvarDaTransferenciaCobraCadaCampo()
        {
            using (var s = Sessao.NoMenu())
            {
                // For a transfer the quantity is checked at Salvar, but origin, destination and
                // fuel only after Confirmar, so the later rounds tap Confirmar without Salvar.
                s.Tocar("NOVA TRANSFERÊNCIA").Tocar("Salvar");
                Assert.Contains("quantidade de combustível", s.Tela);
                s.Digitar("ok").Tocar("Digite Aqui!", "10").Tocar("Salvar").Tocar("Confirmar");
                Assert.Contains("ponto de origem", s.Tela);
                s.Digitar("ok").Tocar("Clique para selecionar").Tocar("(linha) Posto").Tocar("Confirmar");
                Assert.Contains("ponto de destino", s.Tela);
                // A destination equal to the origin passes, leaving fuel as the next missing
                // field.
                s.Digitar("ok").Tocar("Clique para selecionar").Tocar("(linha) Posto").Tocar("Confirmar");
                Assert.Contains("tipo de combustível", s.Tela);
                s.Digitar("ok");
                Assert.Empty(s.Realm.All<Transferencia>());
            }
        }

        [Fact]
        public void QRCodeQueNenhumRegistroTem()
        {
            using (var s = Sessao.NoMenu())
            {
                // XYZ matches no seeded code, so both the first and the second qr.png report an
                // invalid code instead of filling a field.
                s.Tocar("NOVO ABASTECIMENTO").Tocar("qr.png").Digitar("XYZ");
                Assert.Contains("QR inválido ou ilegível.", s.Tela);
                s.Digitar("ok").Tocar("qr.png", vez: 2).Digitar("XYZ");
                Assert.Contains("QR inválido ou ilegível.", s.Tela);
                // An empty answer makes the scanner return null, and the field is expected to stay
                // unselected.
                s.Digitar("ok").Tocar("Salvar").Digitar("ok").Tocar("qr.png").Digitar("");
                Assert.DoesNotContain(">>", s.Tela);
                Assert.Contains("Clique para selecionar", s.Tela);
            }
        }
    }
}
