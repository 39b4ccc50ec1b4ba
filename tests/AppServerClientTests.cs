/*
 * Runs AppServerClient against the in-process AppServerService on net.tcp, so each call crosses a
 * real WCF channel and the server's side effects can be checked. The constructor starts a fresh
 * host and points the client at it. Most tests log in first through Ingresar, because every server
 * call other than ProgramLogin and BuscarFechaServidor faults on a session with no login. Saved
 * packets live in a static dictionary on the server, so they outlive a host restart and are
 * visible to every test in the run; server faults reach the client as COMException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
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
        /// <summary>
        /// One client per test; xUnit builds a new instance of the class for each test, so no
        /// session carries over between tests.
        /// </summary>
        readonly AppServerClient cliente = new AppServerClient();
        /// <summary>
        /// Provider calls go through the Midas interface, as a COM caller would see them, rather
        /// than through AppServerClient's own members.
        /// </summary>
        Midas.IAppServer AppServer { get { return cliente; } }
        object owner = null;

        public AppServerClientTests()
        {
            // Binding to port 0 lets the OS pick a free loopback port; the listener is stopped
            // right away so the service host can take that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = AppServerService.Hospedar(puerto, Servicio);
            cliente.Set_Appserver("localhost:" + puerto, Servicio);
        }

        public void Dispose()
        {
            // Abort drops the host and any open sessions at once, without waiting for them to
            // close.
            host.Abort();
        }

        int Login(string usuario, out object datos, out string error)
        {
            // The password is fixed; the server echoes the whole input array back as the login
            // data.
            return cliente.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error);
        }

        void Ingresar()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("admin", out datos, out error));
        }

        object Guardar(string proveedor, string contenido)
        {
            int errores;
            object respuesta = AppServer.AS_ApplyUpdates(proveedor, Encoding.UTF8.GetBytes(contenido), 0, out errores, ref owner);
            Assert.Equal(0, errores);
            return respuesta;
        }

        /// <summary>
        /// The packet comes back as the UTF-8 bytes that Guardar sent, so decoding it returns the
        /// original text.
        /// </summary>
        string Leer(string proveedor, object parametros, string comando)
        {
            int registros;
            return Encoding.UTF8.GetString((byte[])AppServer.AS_GetRecords(proveedor, -1, out registros, 0, comando, ref parametros, ref owner));
        }

        void ReabrirServidor()
        {
            // Closing the host ends the client's server session. The new host gets a new session
            // with no login, while the static packet store survives the restart.
            host.Close();
            host = AppServerService.Hospedar(puerto, Servicio);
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

        [Fact]
        public void AS_ApplyUpdates_SavesAPacketThatAS_GetRecordsReadsBack()
        {
            Ingresar();
            // The server returns null here; the test expects the client to turn that into
            // DBNull.Value.
            Assert.Equal(DBNull.Value, Guardar("dspGuardar", "codigo=1"));
            Assert.Equal("codigo=1", Leer("dspGuardar", new object[] { "p" }, "select"));
        }

        [Fact]
        public void ProviderCalls_ReachTheServerWithTheirArguments()
        {
            Ingresar();
            Guardar("dspNombres", "x");
            // Contains rather than Equal, because the name list is every provider saved during the
            // run, sorted and joined with commas.
            Assert.Contains("dspNombres", ((string)AppServer.AS_GetProviderNames()).Split(','));
            Assert.Equal("dspParams", AppServer.AS_GetParams("dspParams", ref owner));
            // AS_GetParams and AS_RowRequest echo their argument, so equality shows the argument
            // arrived unchanged.
            Assert.Equal(new byte[] { 1, 2 }, AppServer.AS_RowRequest("dspFila", new byte[] { 1, 2 }, 1, ref owner));
            Assert.Equal("a,b,c", AppServer.AS_DataRequest("dspDatos", new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AS_Execute_RunsTheProviderCommand()
        {
            Ingresar();
            object parametros = null;
            AppServer.AS_Execute("dspComando", "update x", ref parametros, ref owner);
            // The server writes the command text into Params, so this checks that the ref value
            // travels back to the caller.
            Assert.Equal("update x", parametros);
        }

        [Fact]
        public void Generic_SendsAndReceivesData()
        {
            Ingresar();
            object salida;
            Assert.Equal(2, cliente.Generic(new object[] { "op", 7 }, out salida));
            Assert.Equal(new object[] { "op", 7 }, (object[])salida);
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServerSession()
        {
            Ingresar();
            cliente.ActualizarSalidas("NOM001");
            // Ultima is the session object the server built most recently, which is the one
            // serving this client.
            Assert.Equal("NOM001", AppServerService.Ultima.Salidas);
        }

        [Fact]
        public void AsignaEmpresa_ReachesTheServerSession()
        {
            Ingresar();
            cliente.AsignaEmpresa(new object[] { 420 });
            Assert.Equal(new object[] { 420 }, AppServerService.Ultima.Empresa);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsTheServerAnswer()
        {
            Ingresar();
            object salida;
            cliente.BuscarPathProgramaArreglo(new object[] { "NOM001" }, "-p", "A", "admin", out salida);
            // The server appends the three string arguments to the program array: {"NOM001"} plus
            // "-p", "A", "admin".
            Assert.Equal(new object[] { "NOM001", "-p", "A", "admin" }, (object[])salida);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServerAnswer()
        {
            Ingresar();
            // The server answers with the length of the array it received, here 2.
            Assert.Equal(2, cliente.GenerarRMT(new object[] { "2026", "12" }));
        }

        [Fact]
        public void EjecutarSQL_ReturnsDataAndNoError()
        {
            Ingresar();
            object salida;
            string error;
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void DBNullArguments_AreSentAsAnEmptyString()
        {
            Ingresar();
            Guardar("dspNulos", "n");
            // The server ignores Params and CommandText, so the packet is read back even when they
            // are DBNull and null.
            Assert.Equal("n", Leer("dspNulos", DBNull.Value, null));
            // The server joins the array it receives with commas; an empty result means DBNull
            // reached it as {""}.
            Assert.Equal("", AppServer.AS_DataRequest("dspNulos", DBNull.Value));
            object salida;
            // The count of 1 and the echoed {""} show that DBNull was sent as a one-element array
            // holding an empty string.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, (object[])salida);
        }

        [Fact]
        public void ServerFaults_ComeBackAsCOMExceptionWithTheirText()
        {
            // Before any login the server faults with text that names ProgramLogin; the client
            // surfaces it as a COMException.
            Assert.Contains("ProgramLogin", Assert.Throws<COMException>(() => cliente.GenerarRMT(new object[] { 1 })).Message);
            Ingresar();
            object parametros = null;
            Assert.Equal("El proveedor dspVacio no recibio comando",
                Assert.Throws<COMException>(() => AppServer.AS_Execute("dspVacio", "", ref parametros, ref owner)).Message);
            Assert.Equal("No hay datos para el proveedor dspNinguno",
                Assert.Throws<COMException>(() => Leer("dspNinguno", null, "")).Message);
        }

        [Fact]
        public void DroppedSession_IsReopenedLoggedInAgainAndTheCallRepeated()
        {
            Ingresar();
            Guardar("dspCaida", "antes");
            ReabrirServidor();
            // After the restart the new session has no login, so this read succeeds only if the
            // client reconnects, logs in again and repeats the call; the packet is still there
            // because the store is static.
            Assert.Equal("antes", Leer("dspCaida", null, ""));
            ReabrirServidor();
            object salida;
            string error;
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
        }

        [Fact]
        public void ProgramLogin_AfterTheServerHasGone_ReturnsTheErrorText()
        {
            Ingresar();
            // The host is closed without being reopened, so the login attempt has no server to
            // reach.
            host.Close();
            object datos;
            string error;
            // The test expects a return of 0 even though the login fails; the failure shows only
            // as a non-empty error text.
            Assert.Equal(0, Login("admin", out datos, out error));
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Ingresar();
            cliente.Dispose();
            // Once the channel is closed, any further call is expected to raise a COMException.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }
    }
}
