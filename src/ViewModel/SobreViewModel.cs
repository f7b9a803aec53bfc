/*
 * View model for the about page; it only sets the title.
 */
using Xamarin.Forms;

namespace Projeto1.ViewModel
{
    public class SobreViewModel : BaseViewModel
    {
        public SobreViewModel()
        {
            Title = "Sobre";
        }
    }
}
