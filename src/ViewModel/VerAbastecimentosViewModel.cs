/*
 * Lists the current user's refuelling records and lets the user edit one, delete one, or delete
 * every record marked as sent. The constructor opens the Realm, builds three commands whose
 * CanExecute returns !IsBusy, and loads the list through OnAppearing. Each successful delete calls
 * OnAppearing again to requery Items from the Realm.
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

namespace Projeto1.ViewModel
{
    public class VerAbastecimentosViewModel : BaseViewModel
    {
        ObservableCollection<Abastecimento> _Items;
        public ObservableCollection<Abastecimento> Items
        {
            get { return _Items ?? new ObservableCollection<Abastecimento>(); }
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

        public VerAbastecimentosViewModel()
        {
            Title = "Abastecimentos";

            Realm = Realm.GetInstance(Settings.RealmConfig);

            // Command<Abastecimento> hands the bound record to AlterarCmd as its parameter.
            AlterarCommand = new Command<Abastecimento>(
                (ficha) => { AlterarCmd(ficha); },
                (ficha) => { return !IsBusy; });

            DeletarCommand = new Command<Abastecimento>(
                async (ficha) => { await DeletarCmd(ficha); },
                (ficha) => { return !IsBusy; });

            DeletarMovimentosEnviadosCommand = new Command(
                () => { DeletarEnviadosCmd(); },
                () => { return !IsBusy; });



            // Must follow the Realm assignment, since OnAppearing queries it.
            OnAppearing();
        }

        internal void OnAppearing()
        {
            IsBusy = true;

            this.Items = null;

            // Only records whose Usuario equals Settings.Usuario are kept. ToList reads them now,
            // so later writes appear only after another OnAppearing call.
            Items = new ObservableCollection<Abastecimento>(
                        Realm.All<Abastecimento>()
                        .Where(x => x.Usuario == Settings.Usuario)
                        .ToList());

            IsBusy = false;
        }

        async void AlterarCmd(Abastecimento ficha)
        {
            IsBusy = true;

            // PushAsync completes once the edit page is pushed, not when it is closed, so IsBusy
            // is cleared right after navigation.
            await Application.Current.MainPage.Navigation.PushAsync(new NovoAbastecimentoPage(ficha));

            IsBusy = false;
        }

        async void DeletarEnviadosCmd()
        {
            IsBusy = true;

            if (await DisplayAlert($"Deletar {Title} enviados(a)", $"Deseja deletar todos(a) {Title} enviados(a) ?", "Sim", "Não"))
            {
                try
                {
                    // All matching removals run in one write transaction. ToList first copies the
                    // records whose StatusImage is "sent.png", so Remove works over a fixed list.
                    Realm.Write(() => {

                        Realm.All<Abastecimento>()
                        .Where(x => x.StatusImage == "sent.png")
                        .ToList()
                        .ForEach(x => { Realm.Remove(x); });
                    });

                    OnAppearing();
                }
                catch
                {
                    // Reached when Write throws; Items is not reloaded in that case.
                    await DisplayAlert("Erro", "Ocorreu um erro ao tentar deletar a ficha.\nTente novamente.", "ok");
                }
            }

            IsBusy = false;
        }

        async Task DeletarCmd(Abastecimento ficha)
        {
            IsBusy = true;

            if (await DisplayAlert("Confirmação", "Deseja mesmo deletar?", "Sim", "Não"))
            {
                try
                {
                    // Removes the single record passed by the command. If this throws, the catch
                    // shows the error alert and skips the reload.
                    Realm.Write(() => { Realm.Remove(ficha); });

                    OnAppearing();
                }
                catch
                {
                    await DisplayAlert("Erro", "Ocorreu um erro ao tentar deletar a ficha.\nTente novamente.", "ok");
                }
            }

            // Runs whether the user confirmed or declined.
            IsBusy = false;
        }
    }
}
