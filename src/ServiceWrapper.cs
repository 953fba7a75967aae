using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds a channel to the service: the binding and contract come from the client endpoint
    /// named endpointName in the program's .config file, the address from address.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string endpointName, string address)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(endpointName, new EndpointAddress(address));
            Channel = factory.CreateChannel();
        }
    }
}
