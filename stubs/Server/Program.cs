// Server stand-in: the company's server as far as the app calls it. Users and the five lists come
// from dados.json beside it; login hands out tokens, and records posted with a token it handed out
// are printed. Start: dotnet run --project stubs/Server [--urls http://127.0.0.1:PORT]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Server
{
    public static class Servidor
    {
        public const string EnderecoPadrao = "http://127.0.0.1:5080";

        static readonly JsonSerializerOptions Legivel = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Main(string[] args)
        {
            var app = Criar(args);
            if (!args.Contains("--urls"))
                app.Urls.Add(EnderecoPadrao);
            app.Run();
        }

        public static WebApplication Criar(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            var dados = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dados.json")));
            var tokens = new ConcurrentDictionary<string, string>();

            app.MapPost("/api/login", (JsonObject login) =>
            {
                var usuario = dados["usuarios"].AsArray().FirstOrDefault(u =>
                    (string)u["usuario"] == (string)login["usuario"] && (string)u["senha"] == (string)login["senha"]);
                if (usuario == null)
                    return Results.Json(new { mensagem = "Usuário ou senha inválidos." }, statusCode: 401);

                var token = Guid.NewGuid().ToString("N");
                tokens[token] = (string)login["usuario"];
                return Results.Json(new { token });
            });

            foreach (var lista in new[] { "frotas", "tiposfrota", "combustiveis", "pontos", "motoristas" })
                app.MapGet($"/api/{lista}", () => Results.Content(dados[lista].ToJsonString(), "application/json"));

            foreach (var tipo in new[] { "abastecimentos", "transferencias" })
                app.MapPost($"/api/{tipo}", (JsonObject registro) =>
                {
                    if (!tokens.TryGetValue((string)registro["token"] ?? "", out var usuario))
                        return Results.Json(new { mensagem = "Token inválido ou expirado. Faça login novamente." }, statusCode: 401);

                    registro.Remove("token");
                    Console.WriteLine($"{tipo} de {usuario}: {registro.ToJsonString(Legivel)}");
                    return Results.Json(new { mensagem = "Recebido." });
                });

            return app;
        }
    }
}
