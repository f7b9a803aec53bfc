using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Projeto1.ViewModel;
using Projeto1.Model;
using System.Text.RegularExpressions;

namespace Projeto1.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NovaTransferenciaPage : ContentPage
    {
        private NovaTransferenciaViewModel novaTransferenciaViewModel;

        public NovaTransferenciaPage()
        {
            InitializeComponent();
            novaTransferenciaViewModel = new NovaTransferenciaViewModel();
            BindingContext = novaTransferenciaViewModel;
        }

        public NovaTransferenciaPage(Transferencia transferencia)
        {
            InitializeComponent();
            novaTransferenciaViewModel = new NovaTransferenciaViewModel(transferencia);
            BindingContext = novaTransferenciaViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button, so the page can only be left
            // through the page's own commands.
            return true;
        }

        /// <summary>
        /// Keeps the quantity as at most nine digits, the last three read as decimals, and writes
        /// the masked text back to the entry.
        /// </summary>
        private void EtrQuantidadeLitrosTransf_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue != e.OldTextValue)
            {
                var entry = (Entry)sender;
                //Only 0-9
                var inputText = Regex.Replace(e.NewTextValue, "[^0-9]", "");

                //Padding strings at the beginning with spaces if there are less than 9 characters
                inputText = inputText.PadLeft(9);

                //If there are more than 9 characters remove the additional characters from right side.
                if (inputText.Length > 9)
                    inputText = inputText.Remove(9);

                // Fixes the point before the last three digits; e.g. "1234" pads to "     1234"
                // and becomes "     1.234". Only trailing spaces or points are trimmed, so leading
                // padding stays.
                inputText = inputText.Insert(6, ".").TrimEnd(' ', '.');

                //Upate the text with a new value
                if (entry.Text != inputText)
                    entry.Text = inputText;
            }
        }
    }
}
