/*
 * Backs a screen that creates or edits a fuel transfer record. A working copy of the record sits
 * behind bindable properties, and pickers, QR reads and photo capture fill its fields. The form is
 * checked in two stages: SalvarCmd validates it, records a location and reveals a confirm button,
 * then BtnConfirmarCmd validates again and writes the record to Realm. Both constructors run Init,
 * which opens the Realm instance, loads the picker lists and builds the commands. In edit mode,
 * the lists must be loaded before the selected indices can be found.
 */
using Projeto1.Model;
using Projeto1.Services;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Projeto1.View.Helpers;

namespace Projeto1.ViewModel
{
    public class NovaTransferenciaViewModel : BaseViewModel
    {
		#region Propriedades de Transferencia

		/// <summary>
		/// Working copy that every transfer property reads and writes; it is what gets persisted on
		/// confirm.
		/// </summary>
		private Transferencia _Transferencia;
		/// <summary>
		/// Record passed to the edit constructor, removed from Realm when the edited copy is saved;
		/// it stays null for a new transfer.
		/// </summary>
		private readonly Transferencia _AntigaTransferencia;

		public DateTime Data
		{
			// The stored value carries an offset; only its DateTime part is exposed to the view.
			get => _Transferencia.Data.DateTime;
			set
			{
				_Transferencia.Data = value;
				OnPropertyChanged();
			}
		}

		public string Hora
		{
			get => _Transferencia.Hora;
			set
			{
				_Transferencia.Hora = value;
				OnPropertyChanged();
			}
		}

		public string Origem
		{
			get => _Transferencia.Origem;
			set
			{
				_Transferencia.Origem = value;
				OnPropertyChanged();
			}
		}

		public string Destino
		{
			get => _Transferencia.Destino;
			set
			{
				_Transferencia.Destino = value;
				OnPropertyChanged();
			}
		}

		public string Combustivel
		{
			get => _Transferencia.Combustivel;
			set
			{
				_Transferencia.Combustivel = value;
				OnPropertyChanged();
			}
		}

		public string Quantidade
		{
			get => _Transferencia.Quantidade;
			set
			{
				_Transferencia.Quantidade = value;
				OnPropertyChanged();
			}
		}

		public string Foto
		{
			get => _Transferencia.Foto;
			set
			{
				_Transferencia.Foto = value;
				OnPropertyChanged();
			}
		}

		public string Observacoes
		{
			get => _Transferencia.Observacoes;
			set
			{
				_Transferencia.Observacoes = value;
				OnPropertyChanged();
			}
		}

		public string Datasys
		{
			get => _Transferencia.Datasys;
			set
			{
				_Transferencia.Datasys = value;
				OnPropertyChanged();
			}
		}

		public string Horasys
		{
			get => _Transferencia.Horasys;
			set
			{
				_Transferencia.Horasys = value;
				OnPropertyChanged();
			}
		}

		public string Latitude
		{
			get => _Transferencia.Latitude;
			set
			{
				_Transferencia.Latitude = value;
				OnPropertyChanged();
			}
		}

		public string Longitude
		{
			get => _Transferencia.Longitude;
			set
			{
				_Transferencia.Longitude = value;
				OnPropertyChanged();
			}
		}

		public string ErrorMessage => _Transferencia.ErrorMessage;
		/// <summary>
		/// Whitespace-only messages count as no error, and confirming sets the message to an empty
		/// string, so a confirmed record reports HasError as false.
		/// </summary>
		public bool HasError => !string.IsNullOrWhiteSpace(_Transferencia.ErrorMessage);

		#endregion


		#region Propriedades do ViewModel
		/// <summary>
		/// Descriptions, not codes, are listed; they are matched back to Origem, Destino and
		/// Combustivel by exact string equality.
		/// </summary>
		public List<string> ListaOrigem{ get; private set; }
		public List<string> ListaDestino{ get; private set; }
		public List<string> ListaCombustivel{ get; private set; }

		public Command SalvarCommand { get; private set; }
		public Command LerOrigemCommand { get; private set; }
		public Command LerDestinoCommand { get; private set; }
		public Command SelecionarOrigemCommand { get; private set; }
		public Command SelecionarDestinoCommand { get; private set; }
		public Command SelecionarCombustivelCommand { get; private set; }
		public Command InserirFotoCommand { get; private set; }
		public Command BtnConfirmarCommand { get; private set; }

		private Realms.Realm Realm { get; set; }

		/// <summary>
		/// -1 means nothing is selected; FindIndex also returns -1 when a stored description is no
		/// longer in the list.
		/// </summary>
		private int _OrigemIndice = -1;
		public int OrigemIndice
		{
			get => _OrigemIndice;
			set
			{
				_OrigemIndice = value;
				OnPropertyChanged();
			}
		}

		private int _DestinoIndice = -1;
		public int DestinoIndice
		{
			get => _DestinoIndice;
			set
			{
				_DestinoIndice = value;
				OnPropertyChanged();
			}
		}

		private int _CombustivelIndice = -1;
		public int CombustivelIndice
		{
			get => _CombustivelIndice;
			set
			{
				_CombustivelIndice = value;
				OnPropertyChanged();
			}
		}

		private bool _InseriuFoto;
		public bool InseriuFoto
		{
			get => _InseriuFoto;
			set
			{
				_InseriuFoto = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Chooses, inside the Realm write, between replacing the old record and adding a new one.
		/// </summary>
		private readonly bool Edicao;

		private bool _btnIsvisible;
		/// <summary>
		/// Stays false until SalvarCmd passes validation; showing it exposes the confirm action
		/// that actually persists.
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
		private bool _Enviado;
		public bool Enviado
		{
			get => _Enviado;
			set
			{
				_Enviado = value;
				OnPropertyChanged();
			}
		}
		
		#endregion

		#region Construtores
		/// <summary>
		/// Defaults a new transfer to the current moment and user. For example, at 14:05 on 3
		/// March, Hora is "14:05" and Datasys is "yyyy-MM-dd" applied to that date.
		/// </summary>
		public NovaTransferenciaViewModel()
        {
			_Transferencia = new Transferencia();
			Data = DateTime.Now;
			// The 24-hour invariant format produces values that pass the hh:mm check used when
			// saving.
			Hora = DateTime.Now.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
			Datasys = Data.ToString("yyyy-MM-dd");
			Horasys = Hora;
			_Transferencia.Usuario = Settings.Usuario;
			Enviado = false;

			Edicao = false;

			Init();
		}

		public NovaTransferenciaViewModel(Transferencia transferencia)
		{
			_AntigaTransferencia = transferencia;

			// Edits are made on a copy, so the object passed in is untouched until confirm removes
			// it.
			_Transferencia = new Transferencia(transferencia);

			// A record already marked as sent cannot be re-saved; both save commands just leave
			// the page.
			Enviado = transferencia.StatusImage == "sent.png";

			Edicao = true;

			// Init must come before the index lookups below, because it fills the lists they
			// search.
			Init();

			OrigemIndice = ListaOrigem.FindIndex(x => x == Origem);
			DestinoIndice = ListaDestino.FindIndex(x => x == Destino);
			CombustivelIndice = ListaCombustivel.FindIndex(x => x == Combustivel);
			InseriuFoto = !string.IsNullOrEmpty(_Transferencia.Foto);
		}

		/// <summary>
		/// Shared setup for both constructors: sets the title, hides the confirm button, opens
		/// Realm and wires every command.
		/// </summary>
		private void Init()
		{
			Title = "Nova Transferência";
			btnIsvisible = false;

			Realm = Realms.Realm.GetInstance(Settings.RealmConfig);

			ListaOrigem = Realm.All<PontoAbastecimento>().ToList().Select(x => x.Descricao).ToList();
			// Destination choices are the same supply points as origin, in a separate list
			// instance.
			ListaDestino = new List<string>(ListaOrigem);
			ListaCombustivel = Realm.All<Combustivel>().ToList().Select(x => x.Descricao).ToList();

			// Each command's can-execute predicate reads IsBusy, the flag the handlers raise while
			// they work.
			SalvarCommand = new Command(() => { SalvarCmd(); }, () => !IsBusy);
			InserirFotoCommand = new Command(() => { InserirFotoCmd(); }, () => !IsBusy);
			LerOrigemCommand = new Command(() => { LerOrigemCmd(); }, () => !IsBusy);
			LerDestinoCommand = new Command(() => { LerDestinoCmd(); }, () => !IsBusy);
			SelecionarOrigemCommand = new Command(() => { SelecionarPontoOrigemCmd(); }, () => !IsBusy);
			SelecionarDestinoCommand = new Command(() => { SelecionarPontoDestinoCmd(); }, () => !IsBusy);
			SelecionarCombustivelCommand = new Command(() => { SelecionarCombustivelCmd(); }, () => !IsBusy);
			BtnConfirmarCommand = new Command(() => { BtnConfirmarCmd(); }, () => !IsBusy);

			// The location refresh is started without being awaited, so the constructor returns
			// before it finishes.
			Task init = new Task(async () =>
			{
				await LocationService.UpdateLocation();
			});
			init.Start();
		}

		#endregion

		#region Métodos

		/// <summary>
		/// First stage of saving: validates the fields, records coordinates and shows the confirm
		/// button, without writing anything to Realm.
		/// </summary>
		private async void SalvarCmd()
		{
			IsBusy = true;

			if (Enviado)
			{
				await Application.Current.MainPage.Navigation.PopAsync();
				IsBusy = false;
				return;
			}

			// Accepts 00:00 through 23:59 with two-digit hours. "09:30" and "23:59" match, but
			// "9:30" and "24:00" do not.
			var regex = new Regex("^((([0-1][0-9])|[2][0-3]):([0-5][0-9]))$");

			//Valido campo Hora
			if (!regex.IsMatch(Hora))
			{
				await DisplayAlert("Erro", "Hora deve ser no formato hh:mm e deve ser entre 00:00 e 23:59", "ok");
				IsBusy = false;
				return;
			}
			if (string.IsNullOrEmpty(Origem))
			{
				await DisplayAlert("Erro", "Necessário selecionar um ponto de origem.", "ok");
				IsBusy = false;
				return;
			}
			if (string.IsNullOrEmpty(Destino))
			{
				await DisplayAlert("Erro", "Necessário selecionar um ponto de destino.", "ok");
				IsBusy = false;
				return;
			}
			if (string.IsNullOrEmpty(Combustivel))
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

			//Captura localização fixa apenas uma vez
			try
			{
				IsBusy = false;
				// If getting the location throws, the catch leaves latitude and longitude as they
				// were, and the flow still reaches the confirm button.
				var loc = await LocationService.GetLocation();
				_Transferencia.Latitude = loc.Latitude;
				_Transferencia.Longitude = loc.Longitude;
			}
			catch
			{
				IsBusy = false;
			}

			btnIsvisible = true;

			IsBusy = false;
		}

		/// <summary>
		/// Second stage: repeats the validation, also rejecting the "Clique para selecionar"
		/// placeholder, then persists and closes the page.
		/// </summary>
		private async void BtnConfirmarCmd()
		{
			IsBusy = true;

			if (Enviado)
			{
				await Application.Current.MainPage.Navigation.PopAsync();
				IsBusy = false;
				return;
			}

			var regex = new Regex("^((([0-1][0-9])|[2][0-3]):([0-5][0-9]))$");

			//Valido campo Hora
			if (!regex.IsMatch(Hora))
			{
				await DisplayAlert("Erro", "Hora deve ser no formato hh:mm e deve ser entre 00:00 e 23:59", "ok");
				IsBusy = false;
				return;
			}
			if (string.IsNullOrEmpty(Origem) || Origem.Equals("Clique para selecionar"))
			{
				await DisplayAlert("Erro", "Necessário selecionar um ponto de origem.", "ok");
				IsBusy = false;
				return;
			}
			if (string.IsNullOrEmpty(Destino) || Destino.Equals("Clique para selecionar"))
			{
				await DisplayAlert("Erro", "Necessário selecionar um ponto de destino.", "ok");
				IsBusy = false;
				return;
			}
			if (string.IsNullOrEmpty(Combustivel) || Combustivel.Equals("Clique para selecionar"))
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

			//Captura localização fixa apenas uma vez
			try
			{
				IsBusy = false;
				var loc = await LocationService.GetLocation();
				_Transferencia.Latitude = loc.Latitude;
				_Transferencia.Longitude = loc.Longitude;
			}
			catch
			{
				IsBusy = false;
			}

			try
			{

				// Marks the record as saved locally. It is a different image value from
				// "sent.png", which would make the record read-only in the edit constructor.
				_Transferencia.StatusImage = "saved.png";
				_Transferencia.ErrorMessage = "";

				Realm.Write(() =>
				{
					if (Edicao)
					{
						// In edit mode, the old object is deleted and the copy is added in the
						// same write transaction.
						Realm.Remove(_AntigaTransferencia);
						Realm.Add(_Transferencia, false);
					}
					else
					{
						// With update set to true, Realm's Add replaces any stored object that has
						// the same primary key.
						Realm.Add(_Transferencia, true);
					}
				});
				// The page closes only after a successful write; when the write throws, the user
				// stays on the form and sees a generic error.
				await DisplayAlert("Sucesso", "Transferência salva.", "ok");
				await Application.Current.MainPage.Navigation.PopAsync();
			}
            catch (Exception ex)
            {
				Console.WriteLine(ex.Message);
                await DisplayAlert("Erro", "Ocorreu um erro, tente novamente.", "ok");
                IsBusy = false;
            }

			IsBusy = false;
		}


		private async void LerOrigemCmd()
		{
			IsBusy = true;

			// An empty string from the scanner means no code was read, so the method exits without
			// a message.
			string OrigemCodigo = await QRCodeService.ReadQRCode();    //Ex.: P3W5

			if (OrigemCodigo == "")
			{
				IsBusy = false;
				return;
			}

			try
			{
				// An unknown code makes FirstOrDefault return null. Reading Descricao on it then
				// throws, and the catch shows the invalid QR alert.
				Origem = Realm.All<PontoAbastecimento>().Where(x => x.Codigo == OrigemCodigo).FirstOrDefault().Descricao;
				OrigemIndice = ListaOrigem.FindIndex(x => x == Origem);
			}
			catch
			{
				await DisplayAlert("Erro", "QR inválido ou ilegível.", "ok");
			}

			IsBusy = false;
		}

		private async void LerDestinoCmd()
		{
			// Same flow as LerOrigemCmd, but for the destination point.
			string DestinoCodigo = await QRCodeService.ReadQRCode();

			if (DestinoCodigo == "")
			{
				return;
			}

			try
			{
				Destino = Realm.All<PontoAbastecimento>().Where(x => x.Codigo == DestinoCodigo).FirstOrDefault().Descricao;
				DestinoIndice = ListaDestino.FindIndex(x => x == Destino);
			}
			catch
			{
				await DisplayAlert("Erro", "QR inválido ou ilegível.", "ok");
			}
		}

		private async void SelecionarPontoOrigemCmd()
		{
			IsBusy = true;

			SelecionarPontoAbastecimentoPage selecionarPontoAbastecimentoPage = new SelecionarPontoAbastecimentoPage();
			// The page is shown first, and then the handler is attached; the handler runs when the
			// user taps an item on that page.
			await Application.Current.MainPage.Navigation.PushModalAsync(selecionarPontoAbastecimentoPage);

			selecionarPontoAbastecimentoPage.EscolheuPontoAbastecimento += EscolheuPontoOrigem;

			IsBusy = false;
		}

		/// <summary>
		/// Evento que é chamado quando o usuario escolhe o ponto de origem
		/// </summary>
		private void EscolheuPontoOrigem(object sender, EventArgs e)
		{
			//Pega o ponto de abastecimento selecionado ao tocar no item da lista
			var pontoAbastecimento = (PontoAbastecimento)((ItemTappedEventArgs)e).Item;
			// Only the description is stored on the transfer; OrigemIndice is not changed here.
			Origem = pontoAbastecimento.Descricao;
		}
		
		private async void SelecionarPontoDestinoCmd()
		{
			IsBusy = true;

			SelecionarPontoAbastecimentoPage selecionarPontoAbastecimentoPage = new SelecionarPontoAbastecimentoPage();
			await Application.Current.MainPage.Navigation.PushModalAsync(selecionarPontoAbastecimentoPage);
			selecionarPontoAbastecimentoPage.EscolheuPontoAbastecimento += EscolheuPontoDestino;

			IsBusy = false;
		}

		/// <summary>
		/// Evento que é chamado quando o usuario escolhe o ponto de destino
		/// </summary>
		private void EscolheuPontoDestino(object sender, EventArgs e)
		{
			//Pega o ponto de abastecimento selecionado ao tocar no item da lista
			var pontoAbastecimento = (PontoAbastecimento)((ItemTappedEventArgs)e).Item;
			// Only the description is stored on the transfer; DestinoIndice is not changed here.
			Destino = pontoAbastecimento.Descricao;
		}

		private async void SelecionarCombustivelCmd()
		{
			IsBusy = true;

			SelecionarCombustivelPage selecionarCombustivelPage = new SelecionarCombustivelPage();
			await Application.Current.MainPage.Navigation.PushModalAsync(selecionarCombustivelPage);

			selecionarCombustivelPage.EscolheuCombustivel += EscolheuCombustivel;

			IsBusy = false;
		}

		/// <summary>
		/// Evento que é chamado quando o usuario escolhe o combustível
		/// </summary>
		private void EscolheuCombustivel(object sender, EventArgs e)
		{
			//Pega o combustível selecionado ao tocar no item da lista
			var combustivel = (Combustivel)((ItemTappedEventArgs)e).Item;
			// The combustible description is what BtnConfirmarCmd later checks against empty and
			// the placeholder.
			Combustivel = combustivel.Descricao;
		}

		private async void InserirFotoCmd()
		{
			MediaService mediaService = new MediaService();

			IsBusy = true;
			// Cancelling or dismissing the sheet returns a value that matches neither option, so
			// no branch runs and only IsBusy is reset.
			string action = await DisplayActionSheet("Selecionar foto", "Cancelar", null, "Câmera", "Galeria");

			try
			{
				if ("Câmera".Equals(action))
				{
					bool tirou = await mediaService.TakePhoto();
					if (tirou)
					{
						// The image is kept as a Base64 string on the record, so it is saved to
						// Realm together with the other fields.
						Foto = mediaService.ToBase64();
						InseriuFoto = true;
					}
					else
					{
						await DisplayAlert("Erro", "Não foi possível carregar imagem.", "ok");
					}
				}
				else if ("Galeria".Equals(action))
				{
					bool selecionou = await mediaService.PickPhoto();
					if (selecionou)
					{
						Foto = mediaService.ToBase64();
						InseriuFoto = true;
					}
					else
					{
						await DisplayAlert("Erro", "Não foi possível carregar imagem.", "ok");
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions from the media service are shown to the user with their own message,
				// not a fixed one.
				await DisplayAlert("Erro", ex.Message, "ok");
			}
			IsBusy = false;
		}
		#endregion

	}
}
