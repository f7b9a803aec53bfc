/*
 * Application root: loads its XAML resources and opens on the login page as its first screen.
 */
using Projeto1.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Projeto1
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new LoginPage();
        }
    }
}
