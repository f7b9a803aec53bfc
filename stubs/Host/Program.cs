// Host stand-in's start: `dotnet run --project stubs/Host`. PROJETO1_SERVIDOR points the app at
// the server (default: the server stand-in's address in Settings).
using System;
using Host;
using Projeto1;
using Projeto1.Services;

var servidor = Environment.GetEnvironmentVariable("PROJETO1_SERVIDOR");
if (!string.IsNullOrEmpty(servidor))
    Settings.Servidor = servidor.EndsWith("/") ? servidor : servidor + "/";

using var hospedeiro = new Hospedeiro(Console.Out);
hospedeiro.Iniciar(() => new App());
string linha;
while ((linha = Console.ReadLine()) != null && linha.Trim() != "quit")
    hospedeiro.Executar(linha);
