/*
 * Runs the main menu. Five commands push a page onto the current main page's navigation stack, and
 * each builds a new page instance every time it runs. Sair asks for confirmation, then clears the
 * stored user and token and makes the login page the main page. Sincronizacao calls
 * ApiService.Sincronizar and shows the returned text, or the exception's message if it throws.
 * OnAppearing resets the busy flag and message.
 */
using System;
using Projeto1.Services;
using Projeto1.View;
using Xamarin.Forms;

namespace Projeto1.ViewModel
{
    public class MenuViewModel : BaseViewModel
    {
        public Command NovoAbastecimentoCommand { get; private set; }
        public Command NovaTransferenciaCommand { get; private set; }
        public Command VerAbastecimentosCommand { get; private set; }
        public Command VerTransferenciasCommand { get; private set; }
        public Command SairCommand { get; private set; }
        public Command SincronizacaoCommand { get; private set; }
        public Command SobreCommand { get; private set; }

        public MenuViewModel()
        {
            Title = "Menu";

            NovoAbastecimentoCommand = new Command(() => AbrirCmd(new NovoAbastecimentoPage()), () => !IsBusy);
            NovaTransferenciaCommand = new Command(() => AbrirCmd(new NovaTransferenciaPage()), () => !IsBusy);
            VerAbastecimentosCommand = new Command(() => AbrirCmd(new VerAbastecimentosPage()), () => !IsBusy);
            VerTransferenciasCommand = new Command(() => AbrirCmd(new VerTransferenciasPage()), () => !IsBusy);
            SobreCommand = new Command(() => AbrirCmd(new SobrePage()), () => !IsBusy);
            SairCommand = new Command(() => SairCmd(), () => !IsBusy);
            SincronizacaoCommand = new Command(() => SincronizacaoCmd(), () => !IsBusy);
        }

        public void OnAppearing()
        {
            IsBusy = false;
            BusyMessage = "";
        }

        /// <summary>
        /// Pushes onto MainPage.Navigation, which LoginViewModel sets to a NavigationPage wrapping
        /// MenuPage. The method is async void so the command lambdas can start it without awaiting.
        /// </summary>
        async void AbrirCmd(Page pagina)
        {
            await Application.Current.MainPage.Navigation.PushAsync(pagina);
        }

        async void SairCmd()
        {
            if (await DisplayAlert("Sair", "Deseja mesmo sair?", "Sim", "Não"))
            {
                Settings.Usuario = "";
                Settings.Token = "";
                // LoginPage is set directly, not wrapped in a NavigationPage, so the whole stack
                // with the menu and any pushed pages is discarded.
                Application.Current.MainPage = new LoginPage();
            }
        }

        async void SincronizacaoCmd()
        {
            IsBusy = true;
            BusyMessage = "Sincronizando...";

            try
            {
                var resultado = await new ApiService().Sincronizar();
                await DisplayAlert("Sincronização", resultado, "ok");
            }
            catch (Exception e)
            {
                await DisplayAlert("Erro", $"Não foi possível sincronizar: {e.Message}", "ok");
            }

            IsBusy = false;
            BusyMessage = "";
        }
    }
}
