/*
 * Removes diacritics by splitting characters into base letters and combining marks, dropping the
 * marks and then recomposing what is left.
 */
using System.Globalization;
using System.Linq;
using System.Text;

namespace Projeto1.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// "Óleo São" becomes "Oleo Sao".
        /// </summary>
        public static string RemoveAccents(this string texto)
        {
            // FormD turns "ã" into "a" followed by a combining tilde, and the filter keeps only
            // the "a".
            var semAcentos = texto.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(semAcentos.ToArray()).Normalize(NormalizationForm.FormC);
        }
    }
}
