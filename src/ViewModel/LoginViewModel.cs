/*
 * Runs the login screen. The bound Usuario and Senha properties read and write one Login object.
 * EntrarCommand checks that both are filled, then sends that object to ApiService.Login. When the
 * reply carries a token, it stores the user and token in Settings and replaces the main page with
 * a navigation page rooted at MenuPage. A blank field, an empty token or a thrown exception shows
 * an alert and leaves the login page in place.
 */
using Projeto1.Model;
using Projeto1.Services;
using Projeto1.View;
using Xamarin.Forms;

namespace Projeto1.ViewModel
{
    public class LoginViewModel : BaseViewModel
    {
        readonly Login _Login = new Login();

        public string Usuario
        {
            get => _Login.Usuario;
            set
            {
                _Login.Usuario = value;
                OnPropertyChanged();
            }
        }

        public string Senha
        {
            get => _Login.Senha;
            set
            {
                _Login.Senha = value;
                OnPropertyChanged();
            }
        }

        public Command EntrarCommand { get; private set; }

        public LoginViewModel()
        {
            Title = "Login";
            EntrarCommand = new Command(() => EntrarCmd(), () => !IsBusy);
        }

        async void EntrarCmd()
        {
            if (string.IsNullOrWhiteSpace(Usuario) || string.IsNullOrWhiteSpace(Senha))
            {
                await DisplayAlert("Erro", "Informe o usuário e a senha.", "ok");
                return;
            }

            IsBusy = true;
            BusyMessage = "Entrando...";

            try
            {
                var resposta = await new ApiService().Login(_Login);
                // A null or empty token counts as a refusal. The server's Mensagem is shown when
                // present, otherwise a fixed text.
                if (string.IsNullOrEmpty(resposta.Token))
                {
                    await DisplayAlert("Erro", resposta.Mensagem ?? "Login recusado.", "ok");
                }
                else
                {
                    Settings.Usuario = Usuario;
                    Settings.Token = resposta.Token;
                    Application.Current.MainPage = new NavigationPage(new MenuPage());
                }
            }
            catch
            {
                await DisplayAlert("Erro", "Não foi possível conectar ao servidor.", "ok");
            }

            IsBusy = false;
            BusyMessage = "";
        }
    }
}
