/*
 * Keeps a searchable list of refuelling points for a picker screen. The constructor opens the
 * Realm with Settings.RealmConfig and takes a single copy of every PontoAbastecimento into
 * PontoAbastecimentoTodos. FiltrarPontoAbastecimento builds ListaPontoAbastecimento from that
 * copy, either unchanged or narrowed by Filtro. It runs when the screen appears and whenever
 * Filtro gets a new value.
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
    class SelecionarPontoAbastecimentoViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until the first filter run, so the getter hands out a fresh empty collection on
        /// each read before that.
        /// </summary>
        ObservableCollection<PontoAbastecimento> _ListaPontoAbastecimento;
        public ObservableCollection<PontoAbastecimento> ListaPontoAbastecimento
        {
            get { return _ListaPontoAbastecimento ?? new ObservableCollection<PontoAbastecimento>(); }
            set
            {
                _ListaPontoAbastecimento = value;
                OnPropertyChanged("ListaPontoAbastecimento");
            }
        }

        /// <summary>
        /// This copy is taken once in the constructor and filters never query the Realm again, so
        /// points stored later are not listed.
        /// </summary>
        ObservableCollection<PontoAbastecimento> _PontoAbastecimentoTodos;
        public ObservableCollection<PontoAbastecimento> PontoAbastecimentoTodos
        {
            get { return _PontoAbastecimentoTodos ?? new ObservableCollection<PontoAbastecimento>(); }
            set
            {
                _PontoAbastecimentoTodos = value;
                OnPropertyChanged("PontoAbastecimentoTodos");
            }
        }

        string _Filtro;
        public string Filtro
        {
            get { return _Filtro; }
            set
            {
                // Unchanged text skips the refilter. New text rebuilds the list first and only
                // then raises PropertyChanged for Filtro.
                if (value != _Filtro)
                {
                    _Filtro = value;
                    FiltrarPontoAbastecimento();
                    OnPropertyChanged("Filtro");
                }
            }
        }

        Realm Realm { get; set; }

        public SelecionarPontoAbastecimentoViewModel()
        {
            Title = "Selecionar PontoAbastecimento";

            Realm = Realm.GetInstance(Settings.RealmConfig);

            PontoAbastecimentoTodos = new ObservableCollection<PontoAbastecimento>(Realm.All<PontoAbastecimento>());
        }

        public void OnAppearing()
        {
            // Returns early while IsBusy is set, so two runs don't overlap.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                FiltrarPontoAbastecimento();
            }
            catch(Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        public void FiltrarPontoAbastecimento()
        {
            IsBusy = true;

            try
            {
                if (string.IsNullOrWhiteSpace(Filtro))
                {
                    // Setting null raises PropertyChanged with the empty fallback, and the
                    // following assignment raises it again with the full copy.
                    ListaPontoAbastecimento = null;
                    ListaPontoAbastecimento = new ObservableCollection<PontoAbastecimento>(PontoAbastecimentoTodos);
                }
                else
                {
                    ListaPontoAbastecimento = null;
                    // Both sides are lowercased and have accents removed, so "posto sao" matches
                    // "Posto São"; a point with no Descricao does not match.
                    ListaPontoAbastecimento = new ObservableCollection<PontoAbastecimento>(PontoAbastecimentoTodos.Where(
                        x => x.Descricao != null && x.Descricao.ToLower().RemoveAccents().Contains(Filtro.ToLower().RemoveAccents())
                        ));
                }

            }
            catch(Exception ex)
            {

            }
            finally
            {
                // When OnAppearing is the caller, this resets IsBusy before the caller's finally.
                // An exception is swallowed with ListaPontoAbastecimento still null, so bound
                // views read an empty list.
                IsBusy = false;
            }
        }
    }
}
