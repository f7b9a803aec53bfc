/*
 * Checks the helpers directly, without tapping: the hh:mm mask behavior attached to a plain Entry,
 * and the view models behind the selection pages, whose filters run against the seeded Realm of a
 * NoMenu session.
 */
using System.Linq;
using Projeto1.Helpers;
using Projeto1.Model;
using Projeto1.ViewModel.Helpers;
using Xamarin.Forms;
using Xunit;

namespace Projeto1.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void MascaraDeHoraPoeOSeparadorECortaOExcesso()
        {
            using (Sessao.NoLogin())
            {
                var entrada = new Entry();
                entrada.Behaviors.Add(new MaskedBehavior { Mask = "XX:XX" });

                // Each assignment goes through the mask: 123 gets the colon after two digits as
                // 12:3, 12:345 is cut to 12:34, and letters are dropped, so 0a7h05 keeps 0, 7, 0,
                // 5 as 07:05.
                entrada.Text = "1";
                Assert.Equal("1", entrada.Text);
                entrada.Text = "123";
                Assert.Equal("12:3", entrada.Text);
                entrada.Text = "12:345";
                Assert.Equal("12:34", entrada.Text);
                entrada.Text = "0a7h05";
                Assert.Equal("07:05", entrada.Text);
            }
        }

        [Fact]
        public void FiltrosDeTextoIgnoramCaixaEAcentos()
        {
            using (Sessao.NoMenu())
            {
                var combustivel = new SelecionarCombustivelViewModel();
                combustivel.OnAppearing();
                Assert.Equal(2, combustivel.ListaCombustivel.Count);
                // OLEO finds Óleo Diesel S10, so case and accents are ignored; a filter of one
                // space counts as none and brings back both fuels.
                combustivel.Filtro = "OLEO";
                Assert.Equal("Óleo Diesel S10", Assert.Single(combustivel.ListaCombustivel).Descricao);
                combustivel.Filtro = " ";
                Assert.Equal(2, combustivel.ListaCombustivel.Count);

                // The filter already applies when it is set in the initializer, without
                // OnAppearing.
                var motorista = new SelecionarMotoristaViewModel { Filtro = "antonio" };
                Assert.Equal("Antônio Souza", Assert.Single(motorista.ListaMotorista).Descricao);

                var ponto = new SelecionarPontoAbastecimentoViewModel { Filtro = "sao jose" };
                Assert.Equal("Comboio São José", Assert.Single(ponto.ListaPontoAbastecimento).Descricao);
                ponto.Filtro = "";
                Assert.Equal(2, ponto.ListaPontoAbastecimento.Count);
            }
        }

        [Fact]
        public void FiltroDeFrotaPorTipoEDepoisPorTexto()
        {
            using (Sessao.NoMenu())
            {
                var frota = new SelecionarFrotaViewModel();
                frota.OnAppearing();
                Assert.Equal(new[] { "Caminhão", "Colhedora" }, frota.TiposFrota);
                Assert.Equal(3, frota.Frota.Count);

                // TiposFrota lists descriptions, but fleets are matched on their Tipo code, so
                // Colhedora keeps F300 and F301, both COL.
                frota.TiposFrotaSelecionado = "Colhedora";
                Assert.Equal(new[] { "F300", "F301" }, frota.Frota.Select(x => x.Codigo));
                frota.Filtro = "301";
                Assert.Equal("F301", Assert.Single(frota.Frota).Codigo);
                // The text filter applies on top of the type, so pipa finds nothing among the
                // Colhedoras.
                frota.Filtro = "pipa";
                Assert.Empty(frota.Frota);

                // Clearing the type keeps the text filter, so pipa over all fleets leaves only
                // F100.
                frota.TiposFrotaSelecionado = "";
                Assert.Equal("F100", Assert.Single(frota.Frota).Codigo);
            }
        }
    }
}
