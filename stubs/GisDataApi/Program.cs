// Stands in for the remote GIS data API that EterraRepository.GetGisDataByCF calls: a small
// server with its two routes only.
//
//   POST /api/authorize/tokenBody  body {"Username": "...", "Password": "..."}
//        accepted credentials: a new random token as the plain response body; otherwise 401.
//   GET  /api/gis/{cif}/{cf}       header "Authorization: Bearer <token>" (401 without a token
//        this server issued): the record of the data file whose "cif" and "cf" are these, or 404.
//
// Settings (configuration keys, so each may be given as --Key=value or as an environment variable
// of the same name):
//   GisDataFile      path of the data file, a JSON array of objects each with "cif" and "cf";
//                    required. It is read on every request.
//   GisDataUser      accepted username, default "gis-api-user"
//   GisDataPassword  accepted password, default "<API_PASSWORD>"
// Tokens are kept in memory for the life of the process.
//
// Start: dotnet run --project stubs/GisDataApi -- --urls http://127.0.0.1:5087 --GisDataFile=tests/CyvaVia.Tests/Data/gisdata.json
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

string dataFile = app.Configuration["GisDataFile"] ?? throw new InvalidOperationException("GisDataFile is not set.");
string user = app.Configuration["GisDataUser"] ?? "gis-api-user";
string password = app.Configuration["GisDataPassword"] ?? "<API_PASSWORD>";
ConcurrentDictionary<string, bool> tokens = new();

app.MapPost("/api/authorize/tokenBody", (Credentials credentials) =>
{
    if (credentials.Username != user || credentials.Password != password)
    {
        return Results.Unauthorized();
    }
    string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    tokens[token] = true;
    return Results.Text(token);
});

app.MapGet("/api/gis/{cif}/{cf}", (string cif, string cf, HttpRequest request) =>
{
    string header = request.Headers.Authorization.ToString();
    if (!header.StartsWith("Bearer ") || !tokens.ContainsKey(header.Substring("Bearer ".Length).Trim()))
    {
        return Results.Unauthorized();
    }
    JsonArray records = JsonNode.Parse(File.ReadAllText(dataFile))!.AsArray();
    JsonNode? record = records.FirstOrDefault(r =>
        r?["cif"]?.ToString() == cif && string.Equals(r?["cf"]?.ToString(), cf, StringComparison.OrdinalIgnoreCase));
    return record == null ? Results.NotFound() : Results.Text(record.ToJsonString(), "application/json");
});

app.Run();

record Credentials(string? Username, string? Password);
