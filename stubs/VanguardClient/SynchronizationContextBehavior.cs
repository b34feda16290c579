// Part of the Vanguard client stand-in. Under Mono, System.Net posts the completion of a request to
// the caller's SynchronizationContext, so a call made on a UI thread would wait for itself; this
// behavior sends each call with no context and puts the caller's back when the reply is in.
namespace Privifen.Nucleus.ClientHelper
{
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Description;
	using System.ServiceModel.Dispatcher;
	using System.Threading;

	internal class SynchronizationContextBehavior : IEndpointBehavior, IClientMessageInspector
	{
		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			clientRuntime.MessageInspectors.Add(this);
		}

		public object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			var context = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			return context;
		}

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
			SynchronizationContext.SetSynchronizationContext((SynchronizationContext)correlationState);
		}

		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
		}

		public void Validate(ServiceEndpoint endpoint)
		{
		}
	}
}
