// Starts the ticketing stand-in in this process on a free loopback port, data.json loaded fresh; BaseUrl is its address.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace EasyEntry.Tests
{
    public class ServerFixture : IDisposable
    {
        readonly WebApplication server = EvlaNexServer.Program.Start("http://127.0.0.1:0");

        public string BaseUrl => server.Urls.First();

        public void Dispose()
        {
            server.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)server).Dispose();
        }
    }
}
