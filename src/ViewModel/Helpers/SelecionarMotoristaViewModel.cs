/*
 * Keeps a searchable list of drivers for a picker screen. The constructor opens the Realm and
 * copies all Motorista records into MotoristaTodos once. FiltrarMotorista derives ListaMotorista
 * from that copy, either in full or narrowed by Filtro. It runs on OnAppearing and on each new
 * Filtro value.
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
    class SelecionarMotoristaViewModel : BaseViewModel
    {
        /// <summary>
        /// The null backing value makes every read return a new empty collection until a filter run
        /// assigns a real one.
        /// </summary>
        ObservableCollection<Motorista> _ListaMotorista;
        public ObservableCollection<Motorista> ListaMotorista
        {
            get { return _ListaMotorista ?? new ObservableCollection<Motorista>(); }
            set
            {
                _ListaMotorista = value;
                OnPropertyChanged("ListaMotorista");
            }
        }

        /// <summary>
        /// This is filled only in the constructor, so a driver added to the Realm afterwards shows
        /// up only in a new instance of this view model.
        /// </summary>
        ObservableCollection<Motorista> _MotoristaTodos;
        public ObservableCollection<Motorista> MotoristaTodos
        {
            get { return _MotoristaTodos ?? new ObservableCollection<Motorista>(); }
            set
            {
                _MotoristaTodos = value;
                OnPropertyChanged("MotoristaTodos");
            }
        }

        string _Filtro;
        public string Filtro
        {
            get { return _Filtro; }
            set
            {
                // Setting the same text again does nothing; otherwise the list is refiltered
                // before PropertyChanged for Filtro is raised.
                if (value != _Filtro)
                {
                    _Filtro = value;
                    FiltrarMotorista();
                    OnPropertyChanged("Filtro");
                }
            }
        }

        Realm Realm { get; set; }

        public SelecionarMotoristaViewModel()
        {
            Title = "Selecionar Motorista";

            Realm = Realm.GetInstance(Settings.RealmConfig);

            MotoristaTodos = new ObservableCollection<Motorista>(Realm.All<Motorista>());
        }

        public void OnAppearing()
        {
            // A call that comes in while IsBusy is true is ignored.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                FiltrarMotorista();
            }
            catch(Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        public void FiltrarMotorista()
        {
            IsBusy = true;

            try
            {
                if (string.IsNullOrWhiteSpace(Filtro))
                {
                    // Assigning null first fires a change with the empty fallback before the new
                    // list is assigned and announced.
                    ListaMotorista = null;
                    ListaMotorista = new ObservableCollection<Motorista>(MotoristaTodos);
                }
                else
                {
                    ListaMotorista = null;
                    // Matching is case- and accent-insensitive on both sides; a driver with no
                    // Descricao does not match.
                    ListaMotorista = new ObservableCollection<Motorista>(MotoristaTodos.Where(
                        x => x.Descricao != null && x.Descricao.ToLower().RemoveAccents().Contains(Filtro.ToLower().RemoveAccents())
                        ));
                }

            }
            catch(Exception ex)
            {

            }
            finally
            {
                // The finally here resets IsBusy before OnAppearing's own finally does. A
                // swallowed exception leaves ListaMotorista at null, which reads as empty.
                IsBusy = false;
            }
        }
    }
}
