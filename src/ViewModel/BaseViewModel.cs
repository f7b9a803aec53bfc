/*
 * Base for the view models. It raises PropertyChanged for Title, IsBusy and BusyMessage and
 * forwards alerts and action sheets to the application's current main page. The setters notify on
 * every assignment, even when the value is unchanged, so bound views refresh each time. Subclasses
 * call OnPropertyChanged from their own setters in the same way.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Projeto1.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        string _Title = "";
        public string Title
        {
            get => _Title;
            set
            {
                _Title = value;
                OnPropertyChanged();
            }
        }

        bool _IsBusy;
        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                OnPropertyChanged();
            }
        }

        string _BusyMessage = "";
        public string BusyMessage
        {
            get => _BusyMessage;
            set
            {
                _BusyMessage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Called with no argument from a setter, propertyName is filled in by the compiler with
        /// that property's name, for example "IsBusy".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected Task DisplayAlert(string title, string message, string cancel)
        {
            // The page is looked up at call time through Application.Current.MainPage, so the
            // dialog appears over whichever page is the main page at that moment.
            return Application.Current.MainPage.DisplayAlert(title, message, cancel);
        }

        protected Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            // Resolves to true when the accept button is chosen and false for cancel.
            return Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
        }

        protected Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return Application.Current.MainPage.DisplayActionSheet(title, cancel, destruction, buttons);
        }
    }
}
