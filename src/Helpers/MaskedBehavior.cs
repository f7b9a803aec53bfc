using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Projeto1.Helpers
{
    /// <summary>
    /// Formats an entry by a mask such as "XX:XX": digits fill the X places, the mask's other
    /// characters are put in between, and input past the mask's length is cut.
    /// </summary>
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; } = "";

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var digitos = new string((e.NewTextValue ?? "").Where(char.IsDigit).ToArray());
            var texto = new StringBuilder();
            var proximo = 0;

            foreach (var caractere in Mask)
            {
                if (proximo == digitos.Length)
                    break;
                texto.Append(caractere == 'X' ? digitos[proximo++] : caractere);
            }

            if (entry.Text != texto.ToString())
                entry.Text = texto.ToString();
        }
    }
}
