using System.ServiceModel;

namespace KactusDiscovery
{
    // Abre el canal WCF al servidor de aplicaciones: servidor es host:puerto, servicio el nombre del servicio.
    // Seguridad de transporte (credenciales de Windows): cifra el canal y autentica al servidor.
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string servidor, string servicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
