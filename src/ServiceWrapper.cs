using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Makes the client channel of contract T: net.tcp to host valueA, port valueB, at the
    /// contract's name (net.tcp://localhost:8523/IKNmPlacaWCF for IKNmPlacaWCF).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String valueA, String valueB)
        {
            var address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
