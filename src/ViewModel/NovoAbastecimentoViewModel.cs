/*
 * Backs the form for a refuelling record. It loads fuel-point, driver and fuel descriptions from
 * Realm for the pickers, then fills fields by picker, by modal selection page or by QR code
 * lookup. It can attach up to three base64 photos. Every public property reads and writes one
 * Abastecimento object. A new record starts from the clock, and an edit works on a copy of the
 * stored record. Saving takes two steps: SalvarCmd checks the fields and sets btnIsvisible, then
 * BtnConfirmarCmd checks them again and writes the record in one Realm transaction.
 */
using Projeto1.Model;
using Projeto1.Services;
using Projeto1.View.Helpers;
using Projeto1.ViewModel;
using Realms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Projeto1.ViewModel
{
    public class NovoAbastecimentoViewModel : BaseViewModel
    {
        /// <summary>
        /// Record being edited; every bound property reads and writes this object, and
        /// BtnConfirmarCmd adds it to Realm.
        /// </summary>
        Abastecimento _Abastecimento;
        /// <summary>
        /// The stored original, set only by the edit constructor and removed from Realm when the
        /// edited copy is written; it stays null for a new record.
        /// </summary>
        readonly Abastecimento _AntigoAbastecimento;
        /// <summary>
        /// True only for the edit constructor; it makes BtnConfirmarCmd remove and then add instead
        /// of upserting.
        /// </summary>
        readonly bool Edicao;

        // atributo usado para inserir valores dos pickers dos dados do abstecimento
        public List<String> ListaPontos { get; private set; }
        public List<String> ListaMotorista { get; private set; }
        public List<String> ListaCombustivel { get; private set; }

        public Command SalvarCommand { get; private set; }
        public Command InserirFoto1Command { get; private set; }
        public Command InserirFoto2Command { get; private set; }
        public Command InserirFoto3Command { get; private set; }
        public Command LerPontoCommand { get; private set; }
        public Command SelecionarFrotaCommand { get; private set; }
        public Command SelecionarMotoristaCommand { get; private set; }
        public Command SelecionarPontoAbastecimentoCommand { get; private set; }
        public Command SelecionarCombustivelCommand { get; private set; }
        public Command LerFrotaCommand { get; private set; }
        public Command LerMotoristaCommand { get; private set; }
        public Command BtnConfirmarCommand { get; private set; }

        /// <summary>
        /// Opened in Init with Settings.RealmConfig; the picker lists, the frota lookup, the QR
        /// lookups and the final write all use this instance.
        /// </summary>
        Realm Realm { get; set; }

        /// <summary>
        /// Picker indices start at -1, meaning no item selected; the edit constructor and the QR
        /// readers set them by matching descriptions.
        /// </summary>
        int _PontoIndice = -1;
        int _MotoristaIndice = -1;
        int _CombustivelIndice = -1;

        /// <summary>
        /// Backing field for btnIsvisible, which becomes true only after SalvarCmd passes every
        /// check.
        /// </summary>
        bool _btnIsvisible = false;

        // Inicializar nova tela abastecimento
        public NovoAbastecimentoViewModel()
        {
            // carregar objeto abastecimento com os defaults
            _Abastecimento = new Abastecimento();
            // Hora is 24-hour text such as 14:05 under the invariant culture, which is the shape
            // the save commands check.
            Data = DateTime.Now;
            Hora = DateTime.Now.ToString("HH:mm",System.Globalization.CultureInfo.InvariantCulture);
            // Datasys and Horasys keep the creation moment as text: year, month and day joined by
            // hyphens, and the same HH:mm as Hora. Later changes to Data or Hora don't touch them,
            // and the edit path keeps the copied values.
            Datasys = Data.ToString("yyyy-MM-dd");
            Horasys = Hora;
            _Abastecimento.Usuario = Settings.Usuario;
            EhColhedora = false;
            Enviado = false;

            Edicao = false;
            Init();
        }

        // Editar abastecimento aberto
        public NovoAbastecimentoViewModel(Abastecimento abastecimento)
        {
            // salvar abastecimento antigo para poder desconsiderar
            // a versão sendo editada quando escrever no banco de dados
            _AntigoAbastecimento = abastecimento;

            // Clonar abstecimento
            // (A classe RealmObject. NÃO permite clonar (DeepCopy)
            // de forma automática como as demais classes)
            _Abastecimento = new Abastecimento(abastecimento);
            // A record whose status image is sent.png opens as sent, which makes both save
            // commands just close the page.
            Enviado = abastecimento.StatusImage == "sent.png";
            Edicao = true;
            Init();

            // Corrigir os pickers
            PontoIndice = ListaPontos.FindIndex(x => x == Ponto);
            // FindIndex gives -1 when the stored description is not in the list, which leaves that
            // picker with no selection.
            MotoristaIndice = ListaMotorista.FindIndex(x => x == Motorista);
            CombustivelIndice = ListaCombustivel.FindIndex(x => x == Combustivel);
            // A photo slot counts as filled when its base64 text is present, so an edited record
            // starts with its existing photos marked.
            InseriuFoto1 = !String.IsNullOrEmpty(_Abastecimento.Foto1);
            InseriuFoto2 = !String.IsNullOrEmpty(_Abastecimento.Foto2);
            InseriuFoto3 = !String.IsNullOrEmpty(_Abastecimento.Foto3);
        }

        /// <summary>
        /// Shared setup for both constructors; it runs after _Abastecimento is in place because the
        /// frota lookup below reads Frota from it.
        /// </summary>
        private void Init()
        {
            Title = "Novo Abastecimento";

            // Every page starts without the confirm flag, edits included.
            btnIsvisible = false;

            // Inicializar lista dos itens dos 3 picks
            Realm = Realm.GetInstance(Settings.RealmConfig);
            // The lists hold only the Descricao text of each stored item, and selections are
            // matched back by description, not by key.
            ListaPontos = Realm.All<PontoAbastecimento>().ToList().Select(x => x.Descricao).ToList();
            ListaMotorista = Realm.All<Motorista>().ToList().Select(x => x.Descricao).ToList();
            ListaCombustivel = Realm.All<Combustivel>().ToList().Select(x => x.Descricao).ToList();
            
            

            // Inicializar comandos

            // Comandos do botão salvar
            SalvarCommand = new Command(() => SalvarCmd(), () => !IsBusy);

            // Comandos dos botões de inserção de foto
            InserirFoto1Command = new Command(() => InserirFoto1Cmd(), () => !IsBusy);
            // Each command's can-execute test is !IsBusy; the save and selection methods set
            // IsBusy while they run.
            InserirFoto2Command = new Command(() => InserirFoto2Cmd(), () => !IsBusy);
            InserirFoto3Command = new Command(() => InserirFoto3Cmd(), () => !IsBusy);

            // Comando para associar QR code ao Motorista
            LerMotoristaCommand = new Command(() => LerMotoristaCmd(), () => !IsBusy);

            // Comandos para selecionar ponto, motorista, combustivel e frota
            LerPontoCommand = new Command(() => LerPontoCmd(), () => !IsBusy);
            SelecionarFrotaCommand = new Command(() => SelecionarFrotaCmd(), () => !IsBusy);
            SelecionarCombustivelCommand = new Command(() => SelecionarCombustivelCmd(), () => !IsBusy);
            SelecionarMotoristaCommand = new Command(() => SelecionarMotoristaCmd(), () => !IsBusy);
            SelecionarPontoAbastecimentoCommand = new Command(() => SelecionarPontoAbastecimentoCmd(), () => !IsBusy);
            // Comando para associar QR code com Frota
            LerFrotaCommand = new Command(() => LerFrotaCmd(), () => !IsBusy);

            // Second save step; it repeats SalvarCmd's checks before writing.
            BtnConfirmarCommand = new Command(() => BtnConfirmarCmd(), () => !IsBusy);

            // Verifica se a frota é colhedora e mostra campo HES se sim
            var frotaDB = Realm.All<Frota>().Where(x => x.Descricao == Frota);
            // Takes the first stored frota whose description equals the record's Frota; no match
            // gives null.
            var frota = frotaDB.FirstOrDefault();
            // Esteira "S" marks a harvester and turns on the HES field. A missing frota or a null
            // Esteira falls back to "N", so EhColhedora is false.
            EhColhedora = ((frota?.Esteira ?? "N") == "S");

            // atualizar localização, se for possível
            // (se falhar, tudo bem)
            Task task = new Task(async () => await LocationService.UpdateLocation());
            // The task is started and not awaited, so the page opens without waiting for a
            // location fix; both save commands read the location later through GetLocation.
            task.Start();
        }

        /// <summary>
        /// Comando botão salvar
        /// </summary>
        async void SalvarCmd()
        {
            // First save step. It checks the required fields in order, and the first failure shows
            // an alert, clears IsBusy and returns. On success it stores the location and sets
            // btnIsvisible; nothing is written to Realm here.
            IsBusy = true;

            // Sent records are not checked or written; the page is only closed.
            if(Enviado)
            {
                // só fechar
                await Application.Current.MainPage.Navigation.PopAsync();
                return;
            }

            // Two-digit hour 00 to 23, a colon, then a two-digit minute 00 to 59: 09:30 and 23:59
            // pass, while 9:30 and 24:00 fail.
            Regex HoraRegexExpr = new Regex(@"^(([0-1][0-9])|[2][0-3]):([0-5][0-9])$");

            if(!HoraRegexExpr.IsMatch(Hora))
            {
                await DisplayAlert("Erro", "Hora deve ser no formato hh:mm e deve ser entre 00:00 e 23:59", "ok");
                IsBusy = false;
                return;
            }

            if (String.IsNullOrEmpty(Ponto) || Ponto.Equals("Clique para selecionar"))
            {
                await DisplayAlert("Erro", "Necessário selecionar um ponto de abastecimento.", "ok");
                IsBusy = false;
                return;
            }

            // "Clique para selecionar" is the placeholder text treated as no selection.
            if (Frota.Equals("Clique para selecionar"))
            {
                await DisplayAlert("Erro", "Necessário selecionar a frota.", "ok");
                IsBusy = false;
                return;
            }

            if (string.IsNullOrWhiteSpace(Kmh))
            {
                await DisplayAlert("Erro", "Necessário informar Km/h.", "ok");
                IsBusy = false;
                return;
            }

            // HES is required only when the chosen frota is a harvester, as set from its Esteira
            // flag.
            if (EhColhedora && string.IsNullOrWhiteSpace(Hes))
            {
                await DisplayAlert("Erro", "Necessário informar Km/h Esteira.", "ok");
                IsBusy = false;
                return;
            }

            if (String.IsNullOrEmpty(Responsavel))
            {
                await DisplayAlert("Erro", "Necessário informar o responsável pelo abastecimento.", "ok");
                IsBusy = false;
                return;
            }

            if (String.IsNullOrEmpty(Motorista) || Motorista.Equals("Clique para selecionar"))
            {
                await DisplayAlert("Erro", "Necessário selecionar o motorista.", "ok");
                IsBusy = false;
                return;
            }

            if (String.IsNullOrEmpty(Combustivel) || Combustivel.Equals("Clique para selecionar"))
            {
                await DisplayAlert("Erro", "Necessário selecionar o tipo de combustível.", "ok");
                IsBusy = false;
                return;
            }

            if (string.IsNullOrWhiteSpace(Quantidade))
            {
                await DisplayAlert("Erro", "Necessário informar a quantidade de combustível.", "ok");
                IsBusy = false;
                return;
            }

            try
            {
                // Any failure to get the location is swallowed. The record keeps whatever Latitude
                // and Longitude it already had, which for an edit are the copied values.
                var location = await LocationService.GetLocation();
                _Abastecimento.Latitude = location.Latitude;
                _Abastecimento.Longitude = location.Longitude;
            }
            catch
            {
            }
            
            // Passing every check only sets this flag; the record is written by BtnConfirmarCmd.
            btnIsvisible = true;
            IsBusy = false;
        }

        /// <summary>
        /// Second save step. It repeats SalvarCmd's checks and location read, then marks the record
        /// saved and writes it to Realm. On success it shows a message and closes the page. On any
        /// exception it logs the message, shows an alert and stays on the page so the user can
        /// retry.
        /// </summary>
        async void BtnConfirmarCmd()
        {
            IsBusy = true;

            if (Enviado)
            {
                // só fechar
                await Application.Current.MainPage.Navigation.PopAsync();
                return;
            }

            Regex HoraRegexExpr = new Regex(@"^(([0-1][0-9])|[2][0-3]):([0-5][0-9])$");

            if (!HoraRegexExpr.IsMatch(Hora))
            {
                await DisplayAlert("Erro", "Hora deve ser no formato hh:mm e deve ser entre 00:00 e 23:59", "ok");
                IsBusy = false;
                return;
            }

            if (String.IsNullOrEmpty(Ponto) || Ponto.Equals("Clique para selecionar"))
            {
                await DisplayAlert("Erro", "Necessário selecionar um ponto de abastecimento.", "ok");
                IsBusy = false;
                return;
            }

            if (Frota.Equals("Clique para selecionar"))
            {
                await DisplayAlert("Erro", "Necessário selecionar a frota.", "ok");
                IsBusy = false;
                return;
            }

            if (string.IsNullOrWhiteSpace(Kmh))
            {
                await DisplayAlert("Erro", "Necessário informar Km/h.", "ok");
                IsBusy = false;
                return;
            }

            if (EhColhedora && string.IsNullOrWhiteSpace(Hes))
            {
                await DisplayAlert("Erro", "Necessário informar Km/h Esteira.", "ok");
                IsBusy = false;
                return;
            }

            if (String.IsNullOrEmpty(Responsavel))
            {
                await DisplayAlert("Erro", "Necessário informar o responsável pelo abastecimento.", "ok");
                IsBusy = false;
                return;
            }

            if (String.IsNullOrEmpty(Motorista) || Motorista.Equals("Clique para selecionar"))
            {
                await DisplayAlert("Erro", "Necessário selecionar o motorista.", "ok");
                IsBusy = false;
                return;
            }

            if (String.IsNullOrEmpty(Combustivel) || Combustivel.Equals("Clique para selecionar"))
            {
                await DisplayAlert("Erro", "Necessário selecionar o tipo de combustível.", "ok");
                IsBusy = false;
                return;
            }

            if (string.IsNullOrWhiteSpace(Quantidade))
            {
                await DisplayAlert("Erro", "Necessário informar a quantidade de combustível.", "ok");
                IsBusy = false;
                return;
            }

            try
            {
                var location = await LocationService.GetLocation();
                _Abastecimento.Latitude = location.Latitude;
                _Abastecimento.Longitude = location.Longitude;
            }
            catch
            {
            }

            try
            {
                // Definir como salvo
                _Abastecimento.StatusImage = "saved.png";
                // Status becomes saved.png and any earlier error text is cleared, so HasError is
                // false for the stored record.
                _Abastecimento.ErrorMessage = "";

                // Both branches run inside one Realm write transaction; if the write throws, Realm
                // rolls the change back and the catch below reports it.
                Realm.Write(() =>
                {
                    if (Edicao)
                    {
                        // edição: remover antigo e criar novo
                        // para não ocorrer erro de ID primário duplicado
                        Realm.Remove(_AntigoAbastecimento);
                        Realm.Add(_Abastecimento, update: false);
                    }
                    else
                    {
                        // A new record is upserted: if its primary key already exists, the stored
                        // record is overwritten instead of raising an error.
                        Realm.Add(_Abastecimento, update: true);
                    }
                });

                // The page closes only after the write has succeeded.
                await DisplayAlert("Sucesso", "Abastecimento salvo.", "ok");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception e)
            {
                // Only the exception message goes to the console; the user sees a generic retry
                // alert.
                System.Console.WriteLine(e.Message);
                await DisplayAlert("Erro", "Ocorreu um erro, tente novamente.", "ok");
                IsBusy = false;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Comando ler QR code do ponto de abastecimento
        /// </summary>
        async void LerPontoCmd()
        {
            // Abrir camera e ler QR code
            // ZXing.Net app que detecta quando um QR/BarCode
            // é detectado e retorna seu conteúdo

            // Ler novo QR code
            var PontoCodigo = await QRCodeService.ReadQRCode();

            // Cancelar ?
            if (PontoCodigo == "")
            {
                return;
            }

            // procurar no realm por ponto
            try
            {
                // An unknown code makes FirstOrDefault return null, so reading Descricao throws
                // and the catch shows the invalid-QR alert. A match also moves the picker to the
                // same description.
                Ponto = Realm.All<PontoAbastecimento>().Where(x => x.Codigo == PontoCodigo).FirstOrDefault().Descricao;
                PontoIndice = ListaPontos.FindIndex(x => x == Ponto);
            }
            catch
            {
                await DisplayAlert("Erro", "QR inválido ou ilegível.", "ok");
            }
        }

        /// <summary>
        /// Comando selecionar frota
        /// </summary>
        async void SelecionarFrotaCmd()
        {
            // IsBusy covers only the push of the modal page; it is cleared as soon as the page
            // opens, not when a frota is chosen.
            IsBusy = true;

            SelecionarFrotaPage selecionarFrotaPage = new SelecionarFrotaPage();
            await Application.Current.MainPage.Navigation.PushModalAsync(selecionarFrotaPage);

            // The handler is attached after the modal is pushed, and the page passes the tapped
            // item through this event.
            selecionarFrotaPage.EscolheuFrota += EscolheuFrota;
            IsBusy = false;
        }

        /// <summary>
        /// Expects ItemTappedEventArgs carrying a Frota. It copies the description and recomputes
        /// the harvester flag the same way Init does.
        /// </summary>
        private void EscolheuFrota(object sender, EventArgs e)
        {
            // recuperar frota selecionada
            var frota = (Frota)((ItemTappedEventArgs)e).Item;
            Frota = frota.Descricao;
            EhColhedora = ((frota?.Esteira??"N") == "S");
        }

        /// <summary>
        /// Comando selecionar combustível
        /// </summary>
        async void SelecionarCombustivelCmd()
        {
            IsBusy = true;

            SelecionarCombustivelPage selecionarCombustivelPage = new SelecionarCombustivelPage();
            await Application.Current.MainPage.Navigation.PushModalAsync(selecionarCombustivelPage);

            // Same pattern as the frota selection: the page's event hands the tapped Combustivel
            // to EscolheuCombustivel.
            selecionarCombustivelPage.EscolheuCombustivel += EscolheuCombustivel;
            IsBusy = false;
        }

        /// <summary>
        /// Casts the event data to ItemTappedEventArgs and its item to Combustivel, then copies the
        /// description into the record.
        /// </summary>
        private void EscolheuCombustivel(object sender, EventArgs e)
        {
            // recuperar combustível selecionado
            var combustivel = (Combustivel)((ItemTappedEventArgs)e).Item;
            Combustivel = combustivel.Descricao;
        }

        /// <summary>
        /// Comando selecionar motorista
        /// </summary>
        async void SelecionarMotoristaCmd()
        {
            IsBusy = true;

            SelecionarMotoristaPage selecionarMotoristaPage = new SelecionarMotoristaPage();
            await Application.Current.MainPage.Navigation.PushModalAsync(selecionarMotoristaPage);

            selecionarMotoristaPage.EscolheuMotorista += EscolheuMotorista;
            IsBusy = false;
        }

        /// <summary>
        /// Same cast and copy as for fuel, for the tapped Motorista.
        /// </summary>
        private void EscolheuMotorista(object sender, EventArgs e)
        {
            // recuperar motorista selecionado
            var motorista = (Motorista)((ItemTappedEventArgs)e).Item;
            Motorista = motorista.Descricao;
        }

        /// <summary>
        /// Comando selecionar ponto de abastecimento
        /// </summary>
        async void SelecionarPontoAbastecimentoCmd()
        {
            IsBusy = true;

            SelecionarPontoAbastecimentoPage selecionarPontoAbastecimentoPage = new SelecionarPontoAbastecimentoPage();
            await Application.Current.MainPage.Navigation.PushModalAsync(selecionarPontoAbastecimentoPage);

            selecionarPontoAbastecimentoPage.EscolheuPontoAbastecimento += EscolheuPontoAbastecimento;
            IsBusy = false;
        }

        /// <summary>
        /// Same cast and copy, for the tapped PontoAbastecimento.
        /// </summary>
        private void EscolheuPontoAbastecimento(object sender, EventArgs e)
        {
            // recuperar ponto de abastecimento selecionado
            var pontoAbastecimento = (PontoAbastecimento)((ItemTappedEventArgs)e).Item;
            Ponto = pontoAbastecimento.Descricao;
        }

        /// <summary>
        /// Comando ler QR code da frota
        /// </summary>
        async void LerFrotaCmd()
        {
            // Abrir camera e ler QR code
            // ZXing.Net app que detecta quando um QR/BarCode
            // é detectado e retorna seu conteúdo

            // Ler novo QR code
            var FrotaCodigo = await QRCodeService.ReadQRCode();

            // Cancelar ?
            if(FrotaCodigo == "")
            {
                return;
            }

            // procurar no realm por Frota
            try
            {
                // No match gives null here, so Frota = frota.Descricao throws and the catch shows
                // the invalid-QR alert.
                var frota = Realm.All<Frota>().Where(x => x.Codigo == FrotaCodigo).FirstOrDefault();
                Frota = frota.Descricao;
                // A null Esteira compares unequal to "S" and gives false, the same result as the
                // "N" fallback used elsewhere.
                EhColhedora = (frota?.Esteira == "S");

            }
            catch
            {
                await DisplayAlert("Erro", "QR inválido ou ilegível.", "ok");
            }
        }

        /// <summary>
        /// Comando ler QR code do motorista
        /// </summary>
        async void LerMotoristaCmd()
        {
            // Abrir camera e ler QR code
            // ZXing.Net app que detecta quando um QR/BarCode
            // é detectado e retorna seu conteúdo

            // Ler novo QR code
            var MotoristaCodigo = await QRCodeService.ReadQRCode();

            // Cancelar ?
            if (MotoristaCodigo == "")
            {
                return;
            }

            // procurar no realm por Motorista
            try
            {
                // As with the fuel point, an unknown code throws on Descricao and ends in the
                // alert; a match moves the driver picker to the same description.
                Motorista = Realm.All<Motorista>().Where(x => x.Codigo == MotoristaCodigo).FirstOrDefault().Descricao;
                MotoristaIndice = ListaMotorista.FindIndex(x => x == Motorista);
            }
            catch
            {
                await DisplayAlert("Erro", "QR inválido ou ilegível.", "ok");
            }
        }

        /// <summary>
        /// Comando botão Inserir1Foto
        /// </summary>
        async void InserirFoto1Cmd()
        {
            // A new MediaService per tap holds the photo that was taken or picked until ToBase64
            // reads it.
            MediaService mediaService = new MediaService();

            // Abrir dialog de escolha da imagem
            var action = await DisplayActionSheet("Selecionar foto", "Cancelar", null, "Câmera", "Galeria");
            // The sheet returns the text of the tapped button. Cancelar or a dismissal matches
            // neither branch, so nothing changes and no alert appears.
            try
            {
                if (action == "Câmera")
                {
                    // Tirar nova foto usando câmera
                    bool sucesso = await mediaService.TakePhoto();

                    // Carregar imagem para model e exibir na página
                    // se usuário tiver tirado nova foto
                    if (sucesso)
                    {
                        // The image is stored as base64 text on the record, and the flag marks
                        // this slot as filled.
                        Foto1 = mediaService.ToBase64();
                        InseriuFoto1 = true;
                    }
                    else
                    {
                        await DisplayAlert("Erro", "Não foi possível carregar imagem.", "ok");
                    }

                }
                else if (action == "Galeria")
                {
                    // Escolher imagem na galeria
                    bool sucesso = await mediaService.PickPhoto();

                    // Carregar imagem para model e exibir na página
                    // se usuário tiver escolhido uma foto
                    if (sucesso)
                    {
                        Foto1 = mediaService.ToBase64();
                        InseriuFoto1 = true;
                    }
                    else
                    {
                        await DisplayAlert("Erro", "Não foi possível carregar imagem.", "ok");
                    }
                }
            }
            catch(Exception e)
            {
                await DisplayAlert("Erro", e.Message, "ok");
            }
        }

        /// <summary>
        /// Comando botão Inserir2Foto
        /// </summary>
        async void InserirFoto2Cmd()
        {
            // Same flow as InserirFoto1Cmd, filling Foto2 and InseriuFoto2.
            MediaService mediaService = new MediaService();

            // Abrir dialog de escolha da imagem
            var action = await DisplayActionSheet("Selecionar foto", "Cancelar", null, "Câmera", "Galeria");
            try
            {
                if (action == "Câmera")
                {
                    // Tirar nova foto usando câmera
                    bool sucesso = await mediaService.TakePhoto();

                    // Carregar imagem para model e exibir na página
                    // se usuário tiver tirado nova foto
                    if (sucesso)
                    {
                        Foto2 = mediaService.ToBase64();
                        InseriuFoto2 = true;
                    }
                    else
                    {
                        await DisplayAlert("Erro", "Não foi possível carregar imagem.", "ok");
                    }

                }
                else if (action == "Galeria")
                {
                    // Escolher imagem na galeria
                    bool sucesso = await mediaService.PickPhoto();

                    // Carregar imagem para model e exibir na página
                    // se usuário tiver escolhido uma foto
                    if (sucesso)
                    {
                        Foto2 = mediaService.ToBase64();
                        InseriuFoto2 = true;
                    }
                    else
                    {
                        await DisplayAlert("Erro", "Não foi possível carregar imagem.", "ok");
                    }
                }
            }
            catch (Exception e)
            {
                // This alert shows the full exception text, where the other two photo commands
                // show only the message.
                await DisplayAlert("Erro", e.ToString(), "ok");
            }
        }

        /// <summary>
        /// Comando botão Inserir3Foto
        /// </summary>
        async void InserirFoto3Cmd()
        {
            // Same flow as InserirFoto1Cmd, filling Foto3 and InseriuFoto3.
            MediaService mediaService = new MediaService();

            // Abrir dialog de escolha da imagem
            var action = await DisplayActionSheet("Selecionar foto", "Cancelar", null, "Câmera", "Galeria");
            try
            {
                if (action == "Câmera")
                {
                    // Tirar nova foto usando câmera
                    bool sucesso = await mediaService.TakePhoto();

                    // Carregar imagem para model e exibir na página
                    // se usuário tiver tirado nova foto
                    if (sucesso)
                    {
                        Foto3 = mediaService.ToBase64();
                        InseriuFoto3 = true;
                    }
                    else
                    {
                        await DisplayAlert("Erro", "Não foi possível carregar imagem.", "ok");
                    }

                }
                else if (action == "Galeria")
                {
                    // Escolher imagem na galeria
                    bool sucesso = await mediaService.PickPhoto();

                    // Carregar imagem para model e exibir na página
                    // se usuário tiver escolhido uma foto
                    if (sucesso)
                    {
                        Foto3 = mediaService.ToBase64();
                        InseriuFoto3 = true;
                    }
                    else
                    {
                        await DisplayAlert("Erro", "Não foi possível carregar imagem.", "ok");
                    }
                }
            }
            catch (Exception e)
            {
                await DisplayAlert("Erro", e.Message, "ok");
            }
        }


        // interface com Abastecimento Model
        // p/ View inserir/editar/selecionar dados

        public DateTime Data
        {
            // Exposes the DateTime part of the model's value; the setter hands the DateTime back
            // to the model.
            get => _Abastecimento.Data.DateTime;
            set
            {
                _Abastecimento.Data = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Free text edited by the user; only the save commands check it against the hh:mm pattern.
        /// </summary>
        public string Hora
        {
            get => _Abastecimento.Hora;
            set
            {
                _Abastecimento.Hora = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Ponto, Frota, Motorista and Combustivel hold descriptions, not codes; the QR lookups
        /// turn a scanned code into this text.
        /// </summary>
        public string Ponto
        {
            get => _Abastecimento.Ponto;
            set
            {
                _Abastecimento.Ponto = value;
                OnPropertyChanged();
            }
        }

        public string Frota
        {
            get => _Abastecimento.Frota;
            set
            {
                _Abastecimento.Frota = value;
                OnPropertyChanged();
            }
        }

        public string Kmh
        {
            get => _Abastecimento.Kmh;
            set
            {
                _Abastecimento.Kmh = value;
                OnPropertyChanged();
            }
        }

        public string Hes
        {
            get => _Abastecimento.Hes;
            set
            {
                _Abastecimento.Hes = value;
                OnPropertyChanged();
            }
        }

        public string Motorista
        {
            get => _Abastecimento.Motorista;
            set
            {
                _Abastecimento.Motorista = value;
                OnPropertyChanged();
            }
        }

        public string Combustivel
        {
            get => _Abastecimento.Combustivel;
            set
            {
                _Abastecimento.Combustivel = value;
                OnPropertyChanged();
            }
        }

        public string Quantidade
        {
            get => _Abastecimento.Quantidade;
            set 
            {
                _Abastecimento.Quantidade = value;
                OnPropertyChanged();
            }
        }

        public string Observacoes
        {
            get => _Abastecimento.Observacoes;
            set 
            {
                _Abastecimento.Observacoes = value;
                OnPropertyChanged();
            }
        }

        public string Foto1
        {
            get => _Abastecimento.Foto1;
            set
            {
                _Abastecimento.Foto1 = value;
                OnPropertyChanged();
            }
        }

        public string Foto2
        {
            get => _Abastecimento.Foto2;
            set
            {
                _Abastecimento.Foto2 = value;
                OnPropertyChanged();
            }
        }

        public string Foto3
        {
            get => _Abastecimento.Foto3;
            set
            {
                _Abastecimento.Foto3 = value;
                OnPropertyChanged();
            }
        }

        public string Datasys
        {
            get => _Abastecimento.Datasys;
            set
            {
                _Abastecimento.Datasys = value;
                OnPropertyChanged();
            }
        }

        public string Horasys
        {
            get => _Abastecimento.Horasys;
            set
            {
                _Abastecimento.Horasys = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Latitude and Longitude are filled by the save commands from LocationService.
        /// </summary>
        public string Latitude
        {
            get => _Abastecimento.Latitude;
            set
            {
                _Abastecimento.Latitude = value;
                OnPropertyChanged();
            }
        }

        public string Longitude
        {
            get => _Abastecimento.Longitude;
            set
            {
                _Abastecimento.Longitude = value;
                OnPropertyChanged();
            }
        }

        public string Responsavel
        {
            get => _Abastecimento.Responsavel;
            set
            {
                _Abastecimento.Responsavel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read-only and raises no change notification; the value comes with the record, and
        /// BtnConfirmarCmd clears it.
        /// </summary>
        public string ErrorMessage
        {
            get => _Abastecimento.ErrorMessage;
        }

        /// <summary>
        /// True when the record carries an error message that is not blank.
        /// </summary>
        public bool HasError
        {
            get => !String.IsNullOrWhiteSpace(_Abastecimento.ErrorMessage);
        }

        /// <summary>
        /// Picker indices kept outside the record, where -1 means none selected.
        /// </summary>
        public int PontoIndice
        {
            get => _PontoIndice;
            set {
                _PontoIndice = value;
                OnPropertyChanged();
            }
        }

        public int MotoristaIndice
        {
            get => _MotoristaIndice;
            set
            {
                _MotoristaIndice = value;
                OnPropertyChanged();
            }
        }

        public int CombustivelIndice
        {
            get => _CombustivelIndice;
            set
            {
                _CombustivelIndice = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to false in Init and to true when SalvarCmd's checks pass.
        /// </summary>
        public bool btnIsvisible
        {
            get => _btnIsvisible;
            set
            {
                _btnIsvisible = value;
                OnPropertyChanged();
            }
        }

        bool _InseriuFoto1 = false;
        bool _InseriuFoto2 = false;
        bool _InseriuFoto3 = false;
        bool _Enviado = false;
        bool _EhColhedora = false;

        public bool InseriuFoto1
        {
            get => _InseriuFoto1;
            set
            {
                _InseriuFoto1 = value;
                OnPropertyChanged();
            }
        }

        public bool InseriuFoto2
        {
            get => _InseriuFoto2;
            set
            {
                _InseriuFoto2 = value;
                OnPropertyChanged();
            }
        }

        public bool InseriuFoto3
        {
            get => _InseriuFoto3;
            set
            {
                _InseriuFoto3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only for a record opened with status sent.png; it turns both save commands into a
        /// plain close.
        /// </summary>
        public bool Enviado
        {
            get => _Enviado;
            set
            {
                _Enviado = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Harvester flag that drives the HES field and its required check; it is recomputed
        /// whenever a frota is chosen or scanned.
        /// </summary>
        public bool EhColhedora
        {
            get => _EhColhedora;
            set
            {
                _EhColhedora = value;
                OnPropertyChanged();
            }
        }

        
    }
}
