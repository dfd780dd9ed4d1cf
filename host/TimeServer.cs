// Stand-in for the outside time server that Game.SyncMilliseconds asks: a few lines on 127.0.0.1 that answer
// every HTTP request (the game's request arrives here through the proxy setting) with the minutes since the
// Unix epoch from this machine's clock, moved by a given number of minutes (to play a clock that is off).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class TimeServer
{
    public static int Start(long offsetMinutes = 0)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        System.Threading.Tasks.Task.Run(async () =>
        {
            while (true)
            {
                using (TcpClient client = await listener.AcceptTcpClientAsync())
                using (NetworkStream stream = client.GetStream())
                {
                    byte[] request = new byte[4096];
                    await stream.ReadAsync(request, 0, request.Length);
                    string body = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 60 + offsetMinutes).ToString();
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                    await stream.WriteAsync(answer, 0, answer.Length);
                }
            }
        });
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}
