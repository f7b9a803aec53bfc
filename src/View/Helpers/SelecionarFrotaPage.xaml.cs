/*
 * Modal picker that lists fleets. Its view model reloads the list each time the page appears.
 * Tapping a row raises EscolheuFrota with the tap's arguments and then closes the modal. A
 * subscriber has to attach before the page is pushed and has to read the chosen row from
 * ItemTappedEventArgs.Item.
 */
using System;
using Projeto1.ViewModel.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Projeto1.View.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecionarFrotaPage : ContentPage
    {
        /// <summary>
        /// Raised with the ItemTappedEventArgs of the chosen row.
        /// </summary>
        public event EventHandler EscolheuFrota;

        readonly SelecionarFrotaViewModel viewModel;

        public SelecionarFrotaPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SelecionarFrotaViewModel();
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
            EscolheuFrota?.Invoke(this, e);
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
