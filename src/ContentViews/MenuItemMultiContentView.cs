/*
 * Turns the menu row's content into one centered label made of two spans. Each span is bound to
 * its own text, size and color properties on this view, and only the second span also takes font
 * attributes. The defaults are 14-point black text with no attributes. The constructor builds the
 * label and assigns it to ContentX, which places it in the row next to the image.
 * MenuItemMultiEndContentView passes true so that the image goes at the end.
 */
using Xamarin.Forms;

namespace Projeto1.ContentViews
{
    /// <summary>
    /// A menu row whose content is Text1 and Text2 as two spans of one label.
    /// </summary>
    public class MenuItemMultiContentView : MenuItemContentView
    {
        public static readonly BindableProperty Text1Property = BindableProperty.Create(nameof(Text1), typeof(string), typeof(MenuItemMultiContentView));
        public static readonly BindableProperty Text2Property = BindableProperty.Create(nameof(Text2), typeof(string), typeof(MenuItemMultiContentView));
        /// <summary>
        /// The defaults are written 14.0 because the getters unbox the stored value as double. A
        /// boxed int would make that cast throw.
        /// </summary>
        public static readonly BindableProperty FontSize1Property = BindableProperty.Create(nameof(FontSize1), typeof(double), typeof(MenuItemMultiContentView), 14.0);
        public static readonly BindableProperty FontSize2Property = BindableProperty.Create(nameof(FontSize2), typeof(double), typeof(MenuItemMultiContentView), 14.0);
        public static readonly BindableProperty FontAttributes2Property = BindableProperty.Create(nameof(FontAttributes2), typeof(FontAttributes), typeof(MenuItemMultiContentView), FontAttributes.None);
        public static readonly BindableProperty TextColor1Property = BindableProperty.Create(nameof(TextColor1), typeof(Color), typeof(MenuItemMultiContentView), Color.Black);
        public static readonly BindableProperty TextColor2Property = BindableProperty.Create(nameof(TextColor2), typeof(Color), typeof(MenuItemMultiContentView), Color.Black);

        public string Text1 { get => (string)GetValue(Text1Property); set => SetValue(Text1Property, value); }
        public string Text2 { get => (string)GetValue(Text2Property); set => SetValue(Text2Property, value); }
        public double FontSize1 { get => (double)GetValue(FontSize1Property); set => SetValue(FontSize1Property, value); }
        public double FontSize2 { get => (double)GetValue(FontSize2Property); set => SetValue(FontSize2Property, value); }
        public FontAttributes FontAttributes2 { get => (FontAttributes)GetValue(FontAttributes2Property); set => SetValue(FontAttributes2Property, value); }
        public Color TextColor1 { get => (Color)GetValue(TextColor1Property); set => SetValue(TextColor1Property, value); }
        public Color TextColor2 { get => (Color)GetValue(TextColor2Property); set => SetValue(TextColor2Property, value); }

        public MenuItemMultiContentView() : this(false)
        {
        }

        /// <summary>
        /// The base constructor has already run at this point, so the grid and conteudo exist and
        /// the ContentX assignment below lands in the content column.
        /// </summary>
        protected MenuItemMultiContentView(bool imagemNoFim) : base(imagemNoFim)
        {
            var texto1 = new Span();
            // Every binding uses this view as its source, so a later change to Text1, FontSize1 or
            // TextColor1 updates the span in place and the label is not replaced.
            texto1.SetBinding(Span.TextProperty, new Binding(nameof(Text1), source: this));
            texto1.SetBinding(Span.FontSizeProperty, new Binding(nameof(FontSize1), source: this));
            texto1.SetBinding(Span.TextColorProperty, new Binding(nameof(TextColor1), source: this));

            var texto2 = new Span();
            texto2.SetBinding(Span.TextProperty, new Binding(nameof(Text2), source: this));
            texto2.SetBinding(Span.FontSizeProperty, new Binding(nameof(FontSize2), source: this));
            // Only the second span is bound to font attributes, so the first span always keeps the
            // label's default attributes.
            texto2.SetBinding(Span.FontAttributesProperty, new Binding(nameof(FontAttributes2), source: this));
            texto2.SetBinding(Span.TextColorProperty, new Binding(nameof(TextColor2), source: this));

            ContentX = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString { Spans = { texto1, texto2 } }
            };
        }
    }

    /// <summary>
    /// Differs from its base only in passing true, which puts the image in the right-hand Auto
    /// column and the label in the Star column.
    /// </summary>
    public class MenuItemMultiEndContentView : MenuItemMultiContentView
    {
        public MenuItemMultiEndContentView() : base(true)
        {
        }
    }
}
