// Stand-in for SQL Server: speaks just enough TDS for System.Data.SqlClient with SQL Server
// sign-in. It accepts any login, answers every statement as done, appends each statement to the
// log, and refuses a second CREATE DATABASE of the same name as SQL Server does.
// Start: dotnet run --project stubs/SqlServer -- <log file> [port, 1433 by default]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

var log = args[0];
var databases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
var listener = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 1433);
listener.Start();
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

async Task Serve(TcpClient client)
{
    using (client)
    {
        var stream = client.GetStream();
        try
        {
            while (true)
            {
                var (type, payload) = await Receive(stream);
                byte[] answer = type switch
                {
                    0x12 => Prelogin(),
                    0x10 => LoginAck(),
                    0x01 => Batch(Encoding.Unicode.GetString(payload, BitConverter.ToInt32(payload, 0), payload.Length - BitConverter.ToInt32(payload, 0))),
                    _ => Done(0)
                };
                var header = new byte[] { 0x04, 0x01, (byte)((answer.Length + 8) >> 8), (byte)(answer.Length + 8), 0, 0, 1, 0 };
                await stream.WriteAsync(header.Concat(answer).ToArray());
            }
        }
        catch (EndOfStreamException)
        {
        }
        catch (IOException)
        {
        }
    }
}

// A message: packets of an 8-byte header (length big-endian in bytes 2-3) until the one whose
// status has bit 0x01.
async Task<(byte, byte[])> Receive(NetworkStream stream)
{
    var payload = new MemoryStream();
    var header = new byte[8];
    do
    {
        await stream.ReadExactlyAsync(header);
        var body = new byte[(header[2] << 8 | header[3]) - 8];
        await stream.ReadExactlyAsync(body);
        payload.Write(body);
    } while ((header[1] & 0x01) == 0);
    return (header[0], payload.ToArray());
}

byte[] Prelogin()
{
    // Option table (token, offset, length) for VERSION, ENCRYPTION (not supported), INSTOPT,
    // THREADID and MARS, then 0xFF, then the values.
    return new byte[]
    {
        0, 0, 26, 0, 6,  1, 0, 32, 0, 1,  2, 0, 33, 0, 1,  3, 0, 34, 0, 4,  4, 0, 38, 0, 1,  0xFF,
        15, 0, 0x07, 0xD0, 0, 0,  0x02,  0,  0, 0, 0, 0,  0
    };
}

byte[] LoginAck()
{
    var name = Encoding.Unicode.GetBytes("SqlServer");
    var token = new List<byte> { 1, 0x74, 0, 0, 0x04, (byte)(name.Length / 2) };
    token.AddRange(name);
    token.AddRange(new byte[] { 15, 0, 0x07, 0xD0 });
    return new byte[] { 0xAD }.Concat(BitConverter.GetBytes((ushort)token.Count)).Concat(token).Concat(Done(0)).ToArray();
}

byte[] Batch(string statement)
{
    lock (databases)
    {
        File.AppendAllText(log, statement + Environment.NewLine);
        var words = statement.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 3 && words[0].ToUpper() == "CREATE" && words[1].ToUpper() == "DATABASE" && !databases.Add(words[2]))
            return Error(1801, $"Database '{words[2]}' already exists. Choose a different database name.");
    }
    return Done(0x0010);
}

byte[] Error(int number, string message)
{
    var token = new List<byte>();
    token.AddRange(BitConverter.GetBytes(number));
    token.AddRange(new byte[] { 1, 16 });
    token.AddRange(BitConverter.GetBytes((ushort)message.Length));
    token.AddRange(Encoding.Unicode.GetBytes(message));
    token.AddRange(new byte[] { 0, 0, 0, 0, 0, 0 });
    return new byte[] { 0xAA }.Concat(BitConverter.GetBytes((ushort)token.Count)).Concat(token).Concat(Done(0x0002)).ToArray();
}

byte[] Done(ushort status)
{
    return new byte[] { 0xFD }.Concat(BitConverter.GetBytes(status)).Concat(new byte[10]).ToArray();
}
