/*
 * List of transfers that reloads through its view model every time the page appears. Tapping a row
 * hands the tapped item to the view model's AlterarCommand.
 */
using Projeto1.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Projeto1.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerTransferenciasPage : ContentPage
    {
        readonly VerTransferenciasViewModel viewModel;

        public VerTransferenciasPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new VerTransferenciasViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.OnAppearing();
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // e.Item is the bound row object itself, not its index in the list.
            viewModel.AlterarCommand.Execute(e.Item);
        }
    }
}
