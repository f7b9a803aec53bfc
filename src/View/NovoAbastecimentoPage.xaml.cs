/*
 * Builds the form for a new or existing abastecimento: a view model is created, blank or from the
 * given record, and set as the binding context. The hardware back button is blocked. Three entries
 * are rewritten as the user types, keeping only digits at a fixed decimal scale.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Projeto1.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NovoAbastecimentoPage : ContentPage
    {

        ViewModel.NovoAbastecimentoViewModel novoAbastecimentoViewModel;
        public NovoAbastecimentoPage()
        {
            novoAbastecimentoViewModel = new ViewModel.NovoAbastecimentoViewModel();
            InitializeComponent();
            // The binding context is set after InitializeComponent, so the bindings from the XAML
            // resolve against this view model.
            BindingContext = novoAbastecimentoViewModel;
        }

        public NovoAbastecimentoPage(Model.Abastecimento abastecimento)
        {
            novoAbastecimentoViewModel = new ViewModel.NovoAbastecimentoViewModel(abastecimento);
            InitializeComponent();
            BindingContext = novoAbastecimentoViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is not popped this way.
            return true;
        }

        void EtrKmAtual_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (e.NewTextValue != e.OldTextValue)
            {
                Entry entry = (Entry)sender;
                // The digits are padded to 9 characters, cut to the first 9, and a dot goes before
                // the last digit. For example, "123" becomes "12.3" with six leading spaces, and
                // "1234567890" becomes "12345678.9". For empty input, TrimEnd strips the lone dot
                // and the padding, leaving "".
                string text = Regex.Replace(e.NewTextValue, "[^0-9]", "");
                text = text.PadLeft(9);
                if (text.Length > 9)
                {
                    text = text.Remove(9);
                }
                text = text.Insert(8, ".").TrimEnd(' ', '.');
                // Setting Text fires this handler again, and this check stops that from looping.
                if (entry.Text != text)
                {
                    entry.Text = text;
                }
            }
        }
        void EtrKmEsteira_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (e.NewTextValue != e.OldTextValue)
            {
                Entry entry = (Entry)sender;
                string text = Regex.Replace(e.NewTextValue, "[^0-9]", "");
                text = text.PadLeft(9);
                if (text.Length > 9)
                {
                    text = text.Remove(9);
                }
                text = text.Insert(8, ".").TrimEnd(' ', '.');
                if (entry.Text != text)
                {
                    entry.Text = text;
                }
            }
        }

        void EtrQuantidadeLitros_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (e.NewTextValue != e.OldTextValue)
            {
                Entry entry = (Entry)sender;
                string text = Regex.Replace(e.NewTextValue, "[^0-9]", "");
                text = text.PadLeft(9);
                if (text.Length > 9)
                {
                    text = text.Remove(9);
                }
                // Here the dot goes at index 6, giving three decimals. For example, "1500" becomes
                // "1.500" after five leading spaces.
                text = text.Insert(6, ".").TrimEnd(' ', '.');
                if (entry.Text != text)
                {
                    entry.Text = text;
                }
            }
        }
    }
}
