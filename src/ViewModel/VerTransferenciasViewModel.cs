/*
 * Lists the current user's transfer records and offers edit, single delete and delete-all-sent
 * actions. The constructor opens the Realm, creates three commands that can run only while IsBusy
 * is false, and calls OnAppearing to fill Items. After each successful delete, OnAppearing
 * requeries the Realm so the list reflects the write.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Projeto1.Helpers;
using Projeto1.Services;
using Projeto1.Model;
using Projeto1.View;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Realms;
using System;

namespace Projeto1.ViewModel
{
    public class VerTransferenciasViewModel : BaseViewModel
    {
        ObservableCollection<Transferencia> _Items;
        public ObservableCollection<Transferencia> Items
        {
            get { return _Items ?? new ObservableCollection<Transferencia>(); }
            set
            {
                _Items = value;
                OnPropertyChanged("Items");
            }
        }

        Realm Realm;

        public Command AlterarCommand { get; }
        public Command DeletarCommand { get; }
        public Command DeletarMovimentosEnviadosCommand { get; private set; }

        public VerTransferenciasViewModel()
        {
            Title = "Transferências";

            Realm = Realm.GetInstance(Settings.RealmConfig);

            // The Transferencia bound to the tapped item arrives as the command parameter.
            AlterarCommand = new Command<Transferencia>(
                (ficha) => { AlterarCmd(ficha); },
                (ficha) => { return !IsBusy; });

            DeletarCommand = new Command<Transferencia>(
                async (ficha) => { await DeletarCmd(ficha); },
                (ficha) => { return !IsBusy; });

            DeletarMovimentosEnviadosCommand = new Command(
                () => { DeletarEnviadosCmd(); },
                () => { return !IsBusy; });



           // Placed after the Realm assignment because OnAppearing reads from it.
           OnAppearing();
        }

        internal void OnAppearing()
        {
            IsBusy = true;

            this.Items = null;

            // Filters on Usuario equal to Settings.Usuario. ToList takes the matches at this
            // moment, so new or edited transfers show only after OnAppearing runs again.
            Items = new ObservableCollection<Transferencia>(
                        Realm.All<Transferencia>()
                        .Where(x => x.Usuario == Settings.Usuario)
                        .ToList());

            IsBusy = false;
        }

        async void AlterarCmd(Transferencia ficha)
        {
            IsBusy = true;

            // IsBusy is cleared as soon as the edit page has been pushed, not when the user leaves
            // it.
            await Application.Current.MainPage.Navigation.PushAsync(new NovaTransferenciaPage(ficha));

            IsBusy = false;
        }

        async void DeletarEnviadosCmd()
        {
            IsBusy = true;

            if(await DisplayAlert($"Deletar {Title} enviados(a)", $"Deseja deletar todos(a) {Title} enviados(a) ?", "Sim", "Não"))
            {
                try
                {
                    // One transaction removes every transfer whose StatusImage is "sent.png". The
                    // matches are copied to a list before removal so the loop works over a fixed
                    // set.
                    Realm.Write(() => {

                        Realm.All<Transferencia>()
                        .Where(x => x.StatusImage == "sent.png")
                        .ToList()
                        .ForEach(x => { Realm.Remove(x); });
                    });

                    OnAppearing();
                }
                catch
                {
                    // On any exception from the write, the user sees this alert and the list is
                    // not refreshed.
                    await DisplayAlert("Erro", "Ocorreu um erro ao tentar deletar a ficha.\nTente novamente.", "ok");
                }
            }

            IsBusy = false;
        }

        async Task DeletarCmd(Transferencia ficha)
        {
            IsBusy = true;

            if(await DisplayAlert("Confirmação", "Deseja mesmo deletar?", "Sim", "Não"))
            {
                try
                {
                    // Removes only the transfer passed in. A failure goes to the catch, which
                    // shows the alert without reloading.
                    Realm.Write(() => { Realm.Remove(ficha); });

                    OnAppearing();
                }
                catch
                {
                    await DisplayAlert("Erro", "Ocorreu um erro ao tentar deletar a ficha.\nTente novamente.", "ok");
                }
            }

            // Reached on both confirm and decline.
            IsBusy = false;
        }
    }
}
