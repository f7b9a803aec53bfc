/*
 * Modal picker that lists filling points. Its view model reloads the list each time the page
 * appears. Tapping a row raises EscolheuPontoAbastecimento with the tap's arguments and then
 * closes the modal. A subscriber has to attach before the page is pushed and has to read the
 * chosen row from ItemTappedEventArgs.Item.
 */
using System;
using Projeto1.ViewModel.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Projeto1.View.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecionarPontoAbastecimentoPage : ContentPage
    {
        /// <summary>
        /// Raised with the ItemTappedEventArgs of the chosen row.
        /// </summary>
        public event EventHandler EscolheuPontoAbastecimento;

        readonly SelecionarPontoAbastecimentoViewModel viewModel;

        public SelecionarPontoAbastecimentoPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SelecionarPontoAbastecimentoViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.OnAppearing();
        }

        async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Handlers run synchronously here, before the pop begins, so they can read the choice
            // while the picker is still open.
            EscolheuPontoAbastecimento?.Invoke(this, e);
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
