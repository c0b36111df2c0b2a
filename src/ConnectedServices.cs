// The Connected Services of Envio and Consulta (any method but 1): WCF clients of the same
// services. Each operation returns the content of its ...Result element, the <eSocial> document.
namespace eSocial.wsEnviarLoteProducao
{
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Threading;
	using System.Xml.Linq;

	[ServiceContract(Namespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0")]
	public interface ServicoEnviarLoteEventos
	{
		[OperationContract(Action = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0/ServicoEnviarLoteEventos/EnviarLoteEventos", ReplyAction = "*")]
		XElement EnviarLoteEventos(XElement loteEventos);
	}

	public class ServicoEnviarLoteEventosClient : ClientBase<ServicoEnviarLoteEventos>, ServicoEnviarLoteEventos
	{
		public ServicoEnviarLoteEventosClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		public XElement EnviarLoteEventos(XElement loteEventos)
		{
			// Mono's WCF hands part of the TLS exchange to the thread's synchronization context; a
			// Windows Forms thread waiting here would never run it, so the call goes without one.
			SynchronizationContext lxContexto = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				return Channel.EnviarLoteEventos(loteEventos);
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(lxContexto);
			}
		}
	}
}

namespace eSocial.wsEnviarLoteHomologacao
{
	using System.ServiceModel;
	using System.ServiceModel.Channels;

	public class ServicoEnviarLoteEventosClient : wsEnviarLoteProducao.ServicoEnviarLoteEventosClient
	{
		public ServicoEnviarLoteEventosClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}
	}
}

namespace eSocial.wsConsultarLoteProducao
{
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Threading;
	using System.Xml.Linq;

	[ServiceContract(Namespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0")]
	public interface ServicoConsultarLoteEventos
	{
		[OperationContract(Action = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0/ServicoConsultarLoteEventos/ConsultarLoteEventos", ReplyAction = "*")]
		XElement ConsultarLoteEventos(XElement consulta);
	}

	public class ServicoConsultarLoteEventosClient : ClientBase<ServicoConsultarLoteEventos>, ServicoConsultarLoteEventos
	{
		public ServicoConsultarLoteEventosClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		public XElement ConsultarLoteEventos(XElement consulta)
		{
			// Mono's WCF hands part of the TLS exchange to the thread's synchronization context; a
			// Windows Forms thread waiting here would never run it, so the call goes without one.
			SynchronizationContext lxContexto = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				return Channel.ConsultarLoteEventos(consulta);
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(lxContexto);
			}
		}
	}
}

namespace eSocial.wsConsultarLoteHomologacao
{
	using System.ServiceModel;
	using System.ServiceModel.Channels;

	public class ServicoConsultarLoteEventosClient : wsConsultarLoteProducao.ServicoConsultarLoteEventosClient
	{
		public ServicoConsultarLoteEventosClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}
	}
}
