// The Web References (method 1) of Envio and Consulta: SOAP 1.1, document/literal, wrapped.
// Each method returns the ...Result element itself, so that its InnerXml is the <eSocial>
// document of the answer.
namespace eSocial.wsEnviaLoteProducao
{
	using System.Web.Services;
	using System.Web.Services.Description;
	using System.Web.Services.Protocols;
	using System.Xml;
	using System.Xml.Serialization;

	/// <summary>
	/// Namespace refers to the constant through the class name. The binding puts this client's SOAP
	/// 1.1 messages in the namespace of the EnviarLoteEventos service.
	/// </summary>
	[WebServiceBinding(Name = "ServicoEnviarLoteEventos", Namespace = ServicoEnviarLoteEventos.lcNamespace)]
	public class ServicoEnviarLoteEventos : SoapHttpClientProtocol
	{
		/// <summary>
		/// This one namespace is the namespace of the request and response wrappers and the prefix
		/// of the SOAPAction.
		/// </summary>
		const string lcNamespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0";

		public ServicoEnviarLoteEventos()
		{
			// Production address. The homologação subclass replaces it after this constructor has
			// run.
			Url = "https://webservices.envio.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
		}

		/// <summary>
		/// The SOAPAction becomes lcNamespace + "/ServicoEnviarLoteEventos/EnviarLoteEventos", the
		/// same action as in the Connected Services contract. Wrapped style sends the XmlElement
		/// inside a loteEventos element within EnviarLoteEventos.
		/// </summary>
		[SoapDocumentMethod(lcNamespace + "/ServicoEnviarLoteEventos/EnviarLoteEventos", RequestNamespace = lcNamespace, ResponseNamespace = lcNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlAnyElement]
		public XmlElement EnviarLoteEventos(XmlElement loteEventos)
		{
			// Invoke puts the return value first in its array. XmlAnyElement makes that value the
			// whole ...Result element rather than its content.
			return (XmlElement)Invoke("EnviarLoteEventos", new object[] { loteEventos })[0];
		}
	}
}

namespace eSocial.wsEnviaLoteHomologacao
{
	/// <summary>
	/// Only the address differs: the base constructor sets the production Url first, and this
	/// constructor then overwrites it.
	/// </summary>
	public class ServicoEnviarLoteEventos : wsEnviaLoteProducao.ServicoEnviarLoteEventos
	{
		public ServicoEnviarLoteEventos()
		{
			Url = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
		}
	}
}

namespace eSocial.wsConsultaProducao
{
	using System.Web.Services;
	using System.Web.Services.Description;
	using System.Web.Services.Protocols;
	using System.Xml;
	using System.Xml.Serialization;

	[WebServiceBinding(Name = "ServicoConsultarLoteEventos", Namespace = ServicoConsultarLoteEventos.lcNamespace)]
	public class ServicoConsultarLoteEventos : SoapHttpClientProtocol
	{
		/// <summary>
		/// This is the namespace of the consulta service, distinct from the sending one, and it
		/// also prefixes the action below.
		/// </summary>
		const string lcNamespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0";

		public ServicoConsultarLoteEventos()
		{
			Url = "https://webservices.consulta.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";
		}

		[SoapDocumentMethod(lcNamespace + "/ServicoConsultarLoteEventos/ConsultarLoteEventos", RequestNamespace = lcNamespace, ResponseNamespace = lcNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlAnyElement]
		public XmlElement ConsultarLoteEventos(XmlElement consulta)
		{
			// The parameter travels in a consulta element, and index 0 of Invoke's array is again
			// the ...Result element.
			return (XmlElement)Invoke("ConsultarLoteEventos", new object[] { consulta })[0];
		}
	}
}

namespace eSocial.wsConsultaHomologacao
{
	public class ServicoConsultarLoteEventos : wsConsultaProducao.ServicoConsultarLoteEventos
	{
		public ServicoConsultarLoteEventos()
		{
			// The homologação host replaces the production Url set by the base constructor.
			Url = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";
		}
	}
}
