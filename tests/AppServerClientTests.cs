using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using AppServer;
using AppServerBridge;
using Xunit;

namespace Tests
{
    // Each test hosts the stand-in application server on a free loopback port and connects an AppServerClient to it.
    public class AppServerClientTests : IDisposable
    {
        const string Servicio = "KNmNprnoWCF";
        readonly int puerto;
        ServiceHost host;
        readonly AppServerClient cliente = new AppServerClient();

        public AppServerClientTests()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = AppServerService.Hospedar(puerto, Servicio);
            cliente.Set_Appserver("localhost:" + puerto, Servicio);
        }

        public void Dispose()
        {
            host.Abort();
        }

        int Login(string usuario, out object datos, out string error)
        {
            return cliente.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error);
        }

        [Fact]
        public void Connects_LogsIn_AndReadsServerDate()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("admin", out datos, out error));
            Assert.Equal(new object[] { "admin", "clave" }, (object[])datos);
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ProgramLogin_WithEmptyUser_IsRefusedWithTheServerText()
        {
            object datos;
            string error;
            Assert.Equal(1, Login("", out datos, out error));
            Assert.Equal("Usuario no informado", error);
        }
    }
}
