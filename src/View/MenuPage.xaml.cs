/*
 * Creates a MenuViewModel in the constructor, uses it as the page's binding source, and passes
 * each page appearance on to it.
 */
using Projeto1.Services.DTO;
using Projeto1.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Projeto1.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        private MenuViewModel menuViewModel = null;

        public MenuPage()
        {
            InitializeComponent();

            this.menuViewModel = new ViewModel.MenuViewModel();
            this.BindingContext = menuViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs after base.OnAppearing, and again each time the page is shown, not only the
            // first time.
            this.menuViewModel.OnAppearing();
        }
    }
}
