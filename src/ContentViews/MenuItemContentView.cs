/*
 * Builds a tappable menu row as a two-column grid that holds a 64×64 image and a content slot. The
 * image's source and the tap gesture's command are bound to this view's Image and Command
 * properties, so either can be changed after construction and the row follows. A view assigned to
 * ContentX is placed in the inner conteudo host by the property-changed callback. The protected
 * constructor chooses which side the image sits on. MenuItemEndContentView is the variant that
 * puts the image at the end.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Projeto1.ContentViews
{
    /// <summary>
    /// A menu row: the image at its start and ContentX beside it. A tap anywhere runs Command.
    /// </summary>
    public class MenuItemContentView : ContentView
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(MenuItemContentView));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItemContentView));

        /// <summary>
        /// Setting ContentX only swaps the child of conteudo and never rebuilds the grid, so
        /// derived classes can assign it from their constructors.
        /// </summary>
        public static readonly BindableProperty ContentXProperty =
            BindableProperty.Create(nameof(ContentX), typeof(Xamarin.Forms.View), typeof(MenuItemContentView),
                propertyChanged: (bindable, oldValue, newValue) => ((MenuItemContentView)bindable).conteudo.Content = (Xamarin.Forms.View)newValue);

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public Xamarin.Forms.View ContentX
        {
            get => (Xamarin.Forms.View)GetValue(ContentXProperty);
            set => SetValue(ContentXProperty, value);
        }

        /// <summary>
        /// This is a field initializer, so it runs before any constructor body, including the
        /// bodies of derived classes. conteudo therefore exists whenever the ContentX callback
        /// fires.
        /// </summary>
        readonly ContentView conteudo = new ContentView { VerticalOptions = LayoutOptions.Center };

        public MenuItemContentView() : this(false)
        {
        }

        protected MenuItemContentView(bool imagemNoFim)
        {
            var imagem = new Image { HeightRequest = 64, WidthRequest = 64 };
            imagem.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(Image), source: this));

            var grade = new Grid { ColumnSpacing = 10 };
            // With imagemNoFim false, the columns are Auto then Star, the image goes in column 0
            // and the content in column 1. With true, the widths and children swap, so the content
            // takes the remaining width on the left.
            grade.ColumnDefinitions.Add(new ColumnDefinition { Width = imagemNoFim ? GridLength.Star : GridLength.Auto });
            grade.ColumnDefinitions.Add(new ColumnDefinition { Width = imagemNoFim ? GridLength.Auto : GridLength.Star });
            grade.Children.Add(imagemNoFim ? conteudo : (Xamarin.Forms.View)imagem, 0, 0);
            grade.Children.Add(imagemNoFim ? imagem : (Xamarin.Forms.View)conteudo, 1, 0);
            Content = grade;

            var toque = new TapGestureRecognizer();
            toque.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            GestureRecognizers.Add(toque);
        }
    }

    public class MenuItemEndContentView : MenuItemContentView
    {
        public MenuItemEndContentView() : base(true)
        {
        }
    }
}
