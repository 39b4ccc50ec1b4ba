using System.ServiceModel;

namespace KactusDiscovery
{
    // Abre el canal WCF al servidor de aplicaciones: valueA es el servidor (host:puerto), valueB el nombre del servicio.
    // Seguridad de transporte (credenciales de Windows): cifra el canal y autentica al servidor.
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
