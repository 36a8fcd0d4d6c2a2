/*
 * Builds a WCF channel of contract T over net.tcp with transport security, addressed by host, port
 * and the bare type name of T.
 */
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel;

        public ServiceWrapper(string pServidor, string pPuerto)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport),
                new EndpointAddress("net.tcp://" + pServidor + ":" + pPuerto + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
        }
    }
}
