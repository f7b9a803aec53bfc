/*
 * Keeps a searchable list of fuel records for a picker screen. The constructor opens a Realm with
 * the shared configuration and copies every Combustivel into CombustivelTodos once, so records
 * written to the Realm later are not added to that copy. FiltrarCombustivel rebuilds
 * ListaCombustivel from the copy, either whole or narrowed by Filtro. It runs from OnAppearing and
 * again on each change of Filtro.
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
using Projeto1.ViewModel.Helpers;
using Projeto1.Helpers;

namespace Projeto1.ViewModel.Helpers
{
    class SelecionarCombustivelViewModel : BaseViewModel
    {
        /// <summary>
        /// Stays null until the first filter run; until then every read of ListaCombustivel returns
        /// a new empty collection.
        /// </summary>
        ObservableCollection<Combustivel> _ListaCombustivel;
        public ObservableCollection<Combustivel> ListaCombustivel
        {
            get { return _ListaCombustivel ?? new ObservableCollection<Combustivel>(); }
            set
            {
                _ListaCombustivel = value;
                OnPropertyChanged("ListaCombustivel");
            }
        }

        ObservableCollection<Combustivel> _CombustivelTodos;
        public ObservableCollection<Combustivel> CombustivelTodos
        {
            get { return _CombustivelTodos ?? new ObservableCollection<Combustivel>(); }
            set
            {
                _CombustivelTodos = value;
                OnPropertyChanged("CombustivelTodos");
            }
        }

        string _Filtro;
        public string Filtro
        {
            get { return _Filtro; }
            set
            {
                // Only a real change refilters, and the list is rebuilt before the Filtro change
                // is announced.
                if (value != _Filtro)
                {
                    _Filtro = value;
                    FiltrarCombustivel();
                    OnPropertyChanged("Filtro");
                }
            }
        }

        Realm Realm { get; set; }

        public SelecionarCombustivelViewModel()
        {
            Title = "Selecionar Combustivel";

            Realm = Realm.GetInstance(Settings.RealmConfig);

            CombustivelTodos = new ObservableCollection<Combustivel>(Realm.All<Combustivel>());
        }

        public void OnAppearing()
        {
            // A call that arrives while IsBusy is set returns at once without filtering.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                FiltrarCombustivel();
            }
            catch(Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        public void FiltrarCombustivel()
        {
            IsBusy = true;

            try
            {
                if (string.IsNullOrWhiteSpace(Filtro))
                {
                    // Clearing first raises PropertyChanged with the empty fallback, and the next
                    // line raises it again with the new copy.
                    ListaCombustivel = null;
                    ListaCombustivel = new ObservableCollection<Combustivel>(CombustivelTodos);
                }
                else
                {
                    ListaCombustivel = null;
                    // Both sides are lowercased and stripped of accents, so "oleo" matches "Óleo";
                    // an item with no Descricao does not match.
                    ListaCombustivel = new ObservableCollection<Combustivel>(CombustivelTodos.Where(
                        x => x.Descricao != null && x.Descricao.ToLower().RemoveAccents().Contains(Filtro.ToLower().RemoveAccents())
                        ));
                }

            }
            catch(Exception ex)
            {

            }
            finally
            {
                // When called from OnAppearing, this runs before the caller's finally, so IsBusy
                // is already false on return. An exception is swallowed after ListaCombustivel was
                // set to null, which leaves readers with the empty fallback.
                IsBusy = false;
            }
        }


    }
}
