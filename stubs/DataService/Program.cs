// Stand-in for the data service that Database.ApiClient calls: serves the data-set files kept
// beside the program in folders named after Generate.ListTypeEnum's members.
// Start: dotnet run --project stubs/DataService -- http://127.0.0.1:5080/
using System;
using System.IO;
using System.Linq;
using Generate;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

var app = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory }).Build();

string[] Files(string folder) =>
    Directory.Exists(Path.Combine(AppContext.BaseDirectory, folder))
        ? Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, folder)).OrderBy(f => f).ToArray()
        : new string[0];

app.MapGet("/api/ListDatabase", (int? type, string dbName) =>
{
    if (type != null)
        return Results.Json(Files(((ListTypeEnum)type).ToString())
            .Select(f => File.ReadLines(f).First() + ";" + Path.GetFileNameWithoutExtension(f)));
    var file = Enum.GetNames(typeof(ListTypeEnum)).SelectMany(Files)
        .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == dbName);
    return file == null ? Results.NotFound() : Results.Json(File.ReadAllLines(file));
});

app.MapGet("/api/ListDatabase/GetVersion", () => app.Configuration.GetValue<double>("Version"));

app.Run(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
