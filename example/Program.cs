// What the MSSQL page's handlers do, for any DatabaseTypeEnum:
// dotnet run --project example -- <type> <data set> <database name> [server [user password]]
using System;
using Database;

var type = Enum.Parse<DatabaseTypeEnum>(args[0]);
var server = args.Length > 3 ? args[3] : string.Empty;
var user = args.Length > 4 ? args[4] : string.Empty;
var password = args.Length > 5 ? args[5] : string.Empty;
var con = new ConectedDatabase(type).GetDatabase(args.Length > 4, user, password, args[2], server);

Console.WriteLine("TestConnection: " + con.TestConnection());
Console.WriteLine("GenerateFullDatabase: " + con.GenerateFullDatabase(args[1]));
try
{
    Console.WriteLine("GenerateFullQueryies: " + con.GenerateFullQueryies(args[1]));
}
catch (NotSupportedException)
{
    Console.WriteLine("GenerateFullQueryies: NotSupportedException");
}
