/*
 * Drives a fleet picker that narrows Frota by a chosen fleet type and by free text. OnAppearing
 * fills TiposFrota with the Descricao of each TiposFrota record for the type chooser and then
 * calls FiltrarFrota. A new value for TiposFrotaSelecionado or Filtro also calls it. FiltrarFrota
 * queries the Realm on every run, so it sees records written after the view model was built.
 */
using Xamarin.Forms;
using System.Linq;
using System.Linq.Expressions;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.ObjectModel;
using Realms;
using Projeto1.Services;
using Projeto1.Model;
using Projeto1.Helpers;

namespace Projeto1.ViewModel.Helpers
{
    class SelecionarFrotaViewModel : BaseViewModel
    {
        ObservableCollection<string> _TiposFrota;
        public ObservableCollection<string> TiposFrota
        {
            get { return _TiposFrota ?? new ObservableCollection<string>(); }
            set
            {
                _TiposFrota = value;
                OnPropertyChanged("TiposFrota");
            }
        }

        ObservableCollection<Frota> _Frota;
        public ObservableCollection<Frota> Frota
        {
            get { return _Frota ?? new ObservableCollection<Frota>(); }
            set
            {
                _Frota = value;
                OnPropertyChanged("Frota");
            }
        }

        string _Filtro;
        public string Filtro
        {
            get { return _Filtro; }
            set
            {
                if (value != _Filtro)
                {
                    _Filtro = value;
                    FiltrarFrota();
                    OnPropertyChanged("Filtro");
                }
            }
        }

        Realm Realm { get; set; }
        /// <summary>
        /// Starts empty, which FiltrarFrota treats as no type chosen; a whitespace-only value
        /// counts the same.
        /// </summary>
        string tiposFrotaSelecionado = "";

        public string TiposFrotaSelecionado
        {
            get { return tiposFrotaSelecionado; }
            set
            {
                if (value != tiposFrotaSelecionado)
                {
                    tiposFrotaSelecionado = value;
                    // Refilters with the new type before announcing the change, so Frota is
                    // already rebuilt when bindings react.
                    FiltrarFrota();
                    OnPropertyChanged("TiposFrotaSelecionado");
                }
            }
        }

        public SelecionarFrotaViewModel()
        {
            Title = "SelecionaraFrota";
            Realm = Realm.GetInstance(Settings.RealmConfig);
        }

        public void OnAppearing()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // The results are turned into a list before Select, so the projection runs in
                // memory over the loaded objects rather than inside a Realm query.
                TiposFrota = new ObservableCollection<string>(Realm.All<TiposFrota>().ToList().Select(x => x.Descricao));
                FiltrarFrota();
            }
            catch(Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        public void FiltrarFrota()
        {
            IsBusy = true;

            try
            {
                if (string.IsNullOrWhiteSpace(tiposFrotaSelecionado))
                {
                    Frota = null;
                    Frota = new ObservableCollection<Frota>(Realm.All<Frota>());
                }
                else
                {
                    Frota = null;

                    // Turns the chosen description into its Codigo, which is then compared with
                    // Frota.Tipo. Single throws if no type or more than one type has that
                    // description; the catch then leaves Frota null, so readers get the empty
                    // fallback.
                    var tipo = Realm.All<TiposFrota>().Where(x => x.Descricao == tiposFrotaSelecionado).ToList().Select(x => x.Codigo).Single();

                    Frota = new ObservableCollection<Frota>(
                            Realm.All<Frota>()
                            .Where(x => x.Tipo == tipo)
                        );
                }

                // The text filter runs second, over whatever the type step produced, so both
                // conditions apply together. For example, with a type chosen and Filtro "cam",
                // only that type's vehicles whose Descricao contains "cam" remain, compared after
                // ToLower and RemoveAccents on both sides.
                if (!string.IsNullOrWhiteSpace(Filtro))
                {
                    Frota = new ObservableCollection<Frota>(Frota.Where(
                            x => x.Descricao != null && x.Descricao.ToLower().RemoveAccents().Contains(Filtro.ToLower().RemoveAccents())));
                }

            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
