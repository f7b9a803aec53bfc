/*
 * About screen that binds to SobreViewModel and fills its labels with the app assembly's name and
 * version.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Projeto1.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SobrePage : ContentPage
    {
        public SobrePage()
        {
            InitializeComponent();
            BindingContext = new ViewModel.SobreViewModel();

            var aplicativo = typeof(App).Assembly.GetName();
            lblNome.Text = aplicativo.Name;
            lblVersao.Text = $"Versão {aplicativo.Version.ToString(3)}";
        }
    }
}
