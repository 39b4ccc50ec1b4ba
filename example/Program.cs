// Does the COM host's part: what the Delphi client gets from ProgId KNmNprnoBD.KNmNprno.
// mono Example.exe localhost:PORT SERVICE USER PASSWORD
using System;
using System.Text;
using AppServerBridge;

namespace Example
{
    static class Program
    {
        static int Main(string[] args)
        {
            // The first argument is host:port and the second the service name; together they form
            // the net.tcp address.
            AppServerClient cliente = new AppServerClient();
            cliente.Set_Appserver(args[0], args[1]);
            object datosLogin;
            string error;
            // A nonzero result means the login was refused, and error then holds the server's
            // reason.
            if (cliente.ProgramLogin(new object[] { args[2], args[3] }, out datosLogin, out error) != 0)
            {
                Console.WriteLine("Login rechazado: " + error);
                return 1;
            }
            Console.WriteLine("Fecha del servidor: " + cliente.BuscarFechaServidor());

            // The provider calls go through the Midas interface, which the client implements for
            // COM callers.
            Midas.IAppServer appServer = cliente;
            int errores, registros;
            object owner = null, parametros = DBNull.Value;
            // Saves a UTF-8 packet under the provider name, then reads the same provider back.
            appServer.AS_ApplyUpdates("dspEjemplo", Encoding.UTF8.GetBytes("codigo=1;nombre=Ejemplo"), 0, out errores, ref owner);
            byte[] paquete = (byte[])appServer.AS_GetRecords("dspEjemplo", -1, out registros, 0, null, ref parametros, ref owner);
            Console.WriteLine("Paquete leido: " + Encoding.UTF8.GetString(paquete));
            cliente.Dispose();
            return 0;
        }
    }
}
