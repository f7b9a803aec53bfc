// Host stand-in: takes the part of Xamarin.Forms' phone platform for the app, in a terminal. It
// runs the app on one main thread, shows each page that comes on screen (platform-enabled, sent
// Appearing), answers alerts, action sheets and prompts from typed lines, and prints the top page
// as numbered text after each line once the app has settled. It lays nothing out and draws no
// images.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class Hospedeiro : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();
        readonly List<object> dialogos = new List<object>();
        readonly TextWriter saida;
        readonly Thread principal;
        List<Action<string>> acoes = new List<Action<string>>();
        TaskCompletionSource<bool> esperando;
        Page paginaVisivel;
        int operacoes;
        bool sujo;

        /// <summary>
        /// The screen as last printed.
        /// </summary>
        public string Tela { get; private set; } = "";

        public Hospedeiro(TextWriter saida)
        {
            this.saida = saida;
            Device.PlatformServices = new Plataforma(this);
            DependencyService.Register<ISystemResourcesProvider, RecursosDoSistema>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, a) => dialogos.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, a) => dialogos.Add(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (_, a) => dialogos.Add(a));
            principal = new Thread(Laco) { IsBackground = true, Name = "principal" };
            principal.Start();
        }

        internal bool NaThreadPrincipal => Thread.CurrentThread == principal;

        /// <summary>
        /// Creates the app on the main thread and sends it Start.
        /// </summary>
        public void Iniciar(Func<Application> criarApp) => Executar(() => criarApp().SendStart());

        /// <summary>
        /// One typed line: `N` taps N, `N text` types text into N, `back` is the back button; while
        /// a dialog is open the line answers it. Returns once the app has settled.
        /// </summary>
        public void Executar(string linha) => Executar(() => Processar(linha.Trim()));

        void Executar(Action acao)
        {
            var pedido = new TaskCompletionSource<bool>();
            Post(_ =>
            {
                esperando = pedido;
                acao();
            }, null);
            if (!pedido.Task.Wait(TimeSpan.FromSeconds(30)))
                Post(_ => Imprimir(), null);
        }

        public override void Post(SendOrPostCallback d, object state) => fila.Add(() => d(state));

        // Called by every async void method: while one runs without an open dialog, the app is
        // still working (a request, a delay) and has not settled.
        public override void OperationStarted() => Interlocked.Increment(ref operacoes);

        public override void OperationCompleted() => Interlocked.Decrement(ref operacoes);

        void Laco()
        {
            SetSynchronizationContext(this);
            while (!fila.IsCompleted)
            {
                if (fila.TryTake(out var acao, 50))
                {
                    try
                    {
                        acao();
                    }
                    catch (Exception e)
                    {
                        saida.WriteLine($"Erro: {e.GetType().Name}: {e.Message}");
                    }
                    AtualizarPaginas();
                    sujo = true;
                }
                else if (sujo && (Volatile.Read(ref operacoes) == 0 || dialogos.Count > 0))
                {
                    Imprimir();
                }
            }
        }

        /// <summary>
        /// The page on top (a modal page, else the navigation page's current one) is the one on
        /// screen; the page it covers disappears.
        /// </summary>
        void AtualizarPaginas()
        {
            var raiz = Application.Current?.MainPage;
            if (raiz == null)
                return;
            raiz.IsPlatformEnabled = true;

            var modais = raiz.Navigation.ModalStack;
            var folha = modais.Count > 0 ? modais[modais.Count - 1] : raiz;
            while (folha is IPageContainer<Page> container && container.CurrentPage != null)
            {
                folha.IsPlatformEnabled = true;
                folha = container.CurrentPage;
            }
            if (folha == paginaVisivel)
                return;

            paginaVisivel?.SendDisappearing();
            paginaVisivel = folha;
            folha.IsPlatformEnabled = true;
            folha.SendAppearing();
        }

        void Processar(string linha)
        {
            if (dialogos.Count > 0)
            {
                var dialogo = dialogos[0];
                dialogos.RemoveAt(0);
                Responder(dialogo, linha);
                return;
            }
            if (linha == "back")
            {
                Voltar();
                return;
            }

            var partes = linha.Split(new[] { ' ' }, 2);
            if (!int.TryParse(partes[0], out var numero) || numero < 1 || numero > acoes.Count)
            {
                saida.WriteLine("Comandos: N (tocar), N texto (digitar), back, quit.");
                return;
            }
            acoes[numero - 1](partes.Length > 1 ? partes[1] : "");
        }

        static void Responder(object dialogo, string linha)
        {
            switch (dialogo)
            {
                case AlertArguments alerta:
                    alerta.SetResult(alerta.Accept != null && (linha == "1" || linha == alerta.Accept));
                    break;
                case ActionSheetArguments folha:
                    var botoes = Botoes(folha);
                    var escolhido = int.TryParse(linha, out var n) && n >= 1 && n <= botoes.Count ? botoes[n - 1] : linha;
                    folha.SetResult(botoes.Contains(escolhido) ? escolhido : folha.Cancel);
                    break;
                case PromptArguments pergunta:
                    pergunta.SetResult(linha == "" ? null : linha);
                    break;
            }
        }

        static List<string> Botoes(ActionSheetArguments folha) =>
            new[] { folha.Destruction }.Concat(folha.Buttons).Append(folha.Cancel).Where(b => b != null).ToList();

        void Voltar()
        {
            var raiz = Application.Current.MainPage;
            var modais = raiz.Navigation.ModalStack;
            if (modais.Count == 0)
                raiz.SendBackButtonPressed();
            else if (!modais[modais.Count - 1].SendBackButtonPressed())
                raiz.Navigation.PopModalAsync();
        }

        void Imprimir()
        {
            sujo = false;
            acoes = new List<Action<string>>();
            var tela = new StringBuilder();
            if (paginaVisivel != null)
            {
                tela.AppendLine($"==== {paginaVisivel.Title} ====");
                // The navigation bar's back arrow pops the page without asking it, as on Android.
                if (paginaVisivel.Parent is NavigationPage navegacao && navegacao.Navigation.NavigationStack.Count > 1)
                    Acao(tela, "(barra) <- voltar", true, _ => navegacao.PopAsync());
                foreach (var item in paginaVisivel.ToolbarItems)
                    Acao(tela, $"(barra) {item.Text}", item.IsEnabled, _ => ((IMenuItemController)item).Activate());
                Percorrer(paginaVisivel, tela, true);
            }
            foreach (var dialogo in dialogos)
                Dialogo(dialogo, tela);
            Tela = tela.ToString();
            saida.Write(Tela);
            saida.Flush();

            esperando?.TrySetResult(true);
            esperando = null;
        }

        static void Dialogo(object dialogo, StringBuilder tela)
        {
            switch (dialogo)
            {
                case AlertArguments alerta:
                    tela.AppendLine($">> {alerta.Title}: {alerta.Message}");
                    tela.AppendLine(alerta.Accept == null ? $"   (qualquer linha) {alerta.Cancel}" : $"   1 {alerta.Accept} | 2 {alerta.Cancel}");
                    break;
                case ActionSheetArguments folha:
                    var botoes = Botoes(folha);
                    tela.AppendLine($">> {folha.Title}: " + string.Join(" | ", botoes.Select((b, i) => $"{i + 1} {b}")));
                    break;
                case PromptArguments pergunta:
                    tela.AppendLine($">> {pergunta.Title}: {pergunta.Message} (linha vazia cancela)");
                    break;
            }
        }

        void Acao(StringBuilder tela, string texto, bool habilitado, Action<string> acao)
        {
            if (!habilitado)
            {
                tela.AppendLine($"    {texto} (desativado)");
                return;
            }
            acoes.Add(acao);
            tela.AppendLine($"[{acoes.Count}] {texto}");
        }

        void Percorrer(Element elemento, StringBuilder tela, bool habilitado)
        {
            if (elemento is VisualElement visual)
            {
                if (!visual.IsVisible)
                    return;
                habilitado &= visual.IsEnabled;
            }

            var toque = (elemento as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (toque != null)
            {
                Acao(tela, Textos(elemento, false), habilitado, _ => toque.SendTapped((View)elemento));
                return;
            }

            switch (elemento)
            {
                case Label label:
                    tela.AppendLine($"    {Texto(label)}");
                    return;
                case Button botao:
                    Acao(tela, $"(botão) {botao.Text ?? (botao.ImageSource as FileImageSource)?.File}", habilitado, _ => botao.SendClicked());
                    return;
                case Entry entrada:
                    var valor = entrada.IsPassword && !string.IsNullOrEmpty(entrada.Text) ? "****" : entrada.Text;
                    Acao(tela, $"(entrada) {Valor(valor, entrada.Placeholder)}", habilitado, t => entrada.Text = t);
                    return;
                case Editor editor:
                    Acao(tela, $"(texto) {Valor(editor.Text, editor.Placeholder)}", habilitado, t => editor.Text = t);
                    return;
                case SearchBar busca:
                    Acao(tela, $"(busca) {Valor(busca.Text, busca.Placeholder)}", habilitado, t => busca.Text = t);
                    return;
                case DatePicker data:
                    Acao(tela, $"(data) {data.Date.ToString(data.Format)}", habilitado,
                        t => data.Date = DateTime.ParseExact(t, "dd/MM/yyyy", CultureInfo.InvariantCulture));
                    return;
                case Picker picker:
                    var opcoes = string.Join(", ", picker.Items.Select((item, i) => $"{i + 1} {item}"));
                    Acao(tela, $"(escolha) {picker.Title}: {picker.SelectedItem ?? "-"} [{opcoes}]", habilitado,
                        t => picker.SelectedIndex = int.Parse(t) - 1);
                    return;
                case ListView lista:
                    var linha = 0;
                    foreach (Cell celula in lista.TemplatedItems)
                    {
                        var indice = linha++;
                        var menus = celula.ContextActions.Count > 0 ? $" {{ações: {string.Join(", ", celula.ContextActions.Select(m => m.Text))}}}" : "";
                        Acao(tela, $"(linha) {Textos(celula, true)}{menus}", habilitado, t =>
                        {
                            if (t == "")
                                lista.NotifyRowTapped(indice, celula);
                            else
                                ((IMenuItemController)celula.ContextActions.First(m => m.Text == t)).Activate();
                        });
                    }
                    return;
                case Image imagem:
                    if (imagem.Source != null)
                        tela.AppendLine($"    [imagem {(imagem.Source as FileImageSource)?.File ?? "foto"}]");
                    return;
            }

            foreach (var filho in ((IElementController)elemento).LogicalChildren)
                Percorrer(filho, tela, habilitado);
        }

        static string Valor(string texto, string placeholder) => string.IsNullOrEmpty(texto) ? $"<{placeholder}>" : texto;

        static string Texto(Label label) => label.FormattedText?.ToString() ?? label.Text;

        static string Textos(Element elemento, bool imagens)
        {
            var textos = new List<string>();
            void Juntar(Element e)
            {
                if (e is VisualElement v && !v.IsVisible)
                    return;
                if (e is Label label)
                    textos.Add(Texto(label));
                else if (e is TextCell celula)
                    textos.Add(celula.Text);
                else if (imagens && e is Image imagem && imagem.Source is FileImageSource arquivo)
                    textos.Add($"[{arquivo.File}]");
                foreach (var filho in ((IElementController)e).LogicalChildren)
                    Juntar(filho);
            }
            Juntar(elemento);
            return string.Join(" ", textos.Where(t => !string.IsNullOrEmpty(t)));
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            fila.CompleteAdding();
            principal.Join();
        }
    }
}
