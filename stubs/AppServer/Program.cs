// Stand-in for the Kactus application server: mono AppServer.exe PORT SERVICE serves net.tcp://localhost:PORT/SERVICE until Enter.
using System;
using System.ServiceModel;

namespace AppServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            ServiceHost host = AppServerService.Hospedar(int.Parse(args[0]), args[1]);
            Console.WriteLine("Servidor de aplicaciones (stand-in) en net.tcp://localhost:" + args[0] + "/" + args[1] + "; Enter para terminar");
            Console.ReadLine();
            host.Close();
        }
    }
}
