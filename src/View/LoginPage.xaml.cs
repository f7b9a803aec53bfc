/*
 * Login screen whose bindings all resolve against a fresh LoginViewModel created together with the
 * page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Projeto1.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = new ViewModel.LoginViewModel();
        }
    }
}
