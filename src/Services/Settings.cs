using Realms;

namespace Projeto1.Services
{
    /// <summary>
    /// Session values shared by the whole app: who is logged in, the server's token, the local
    /// database and the server's address.
    /// </summary>
    public static class Settings
    {
        public static string Usuario { get; set; } = "";

        public static string Token { get; set; } = "";

        public static RealmConfiguration RealmConfig { get; set; } = new RealmConfiguration("projeto1.realm");

        public static string Servidor { get; set; } = "http://127.0.0.1:5080/";
    }
}
