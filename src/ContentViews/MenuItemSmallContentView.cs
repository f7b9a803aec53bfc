/*
 * Turns the menu row's content into one vertically centered label. The label's text, color and
 * size are bound to this view's Text, TextColor and FontSize, which default to 14-point black.
 */
using Xamarin.Forms;

namespace Projeto1.ContentViews
{
    /// <summary>
    /// A small menu button: the image with Text beside it.
    /// </summary>
    public class MenuItemSmallContentView : MenuItemContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItemSmallContentView));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(MenuItemSmallContentView), Color.Black);
        /// <summary>
        /// 14.0 keeps the stored default a double, because the FontSize getter unboxes it as double
        /// and a boxed int would throw.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(MenuItemSmallContentView), 14.0);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        /// <summary>
        /// The base parameterless constructor runs first and places the image at the start, so the
        /// label assigned to ContentX sits in the second column.
        /// </summary>
        public MenuItemSmallContentView()
        {
            var texto = new Label { VerticalTextAlignment = TextAlignment.Center };
            texto.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            texto.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            texto.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            ContentX = texto;
        }
    }
}
