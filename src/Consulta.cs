/*
 * Asks the eSocial service for the processing result of an event batch, identified by its send
 * protocol. Lote picks one of two client stacks: the classic SOAP proxy or the WCF client. Both
 * build the same consultaLoteEventos request and choose the production or restricted-production
 * endpoint from Configuracao.TP_Webservice. Both authenticate with Configuracao.Certificado and
 * wrap a failure in an exception whose message ends with error code 11. The WCF path also retries
 * over several TLS versions, changing the process-wide ServicePointManager setting.
 */
namespace eSocial
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Classe para consultar os eventos por meio de seu protocolo de envio.
	/// </summary>
	public class Consulta
	{

		/// <summary> 
		/// Função para consultar o lote de eventos pelo protocolo de envio.
		/// </summary>
		/// <param name="lcProtocolo">Protocolo de envio do lote.</param>
		/// <param name="lnMetodo">Método de consulta: 1 Web References, outro valor Connected Services.</param>
		/// <returns>Retornar o XML de retorno da consulta.</returns>
		public string Lote(string lcProtocolo, int lnMetodo)

		{
			string lcRetorno = "";

			// Only the value 1 selects the SOAP proxy; 0, 2 or any other number goes to the WCF
			// path.
			if (lnMetodo == 1)
				lcRetorno = ConsultarViaWebReferences(lcProtocolo);
			else
				lcRetorno = ConsultarViaConnectedServices(lcProtocolo);

			return lcRetorno;
		}

		private string ConsultarViaWebReferences(string lcProtocolo)
		{
			string lcNamespace = "http://www.esocial.gov.br/schema/lote/eventos/envio/consulta/retornoProcessamento/v1_0_0";

			// The protocol is inserted as raw text, so a value containing XML markup characters
			// makes LoadXml throw, which surfaces as the wrapped error-code-11 exception.
			string lcXML =  $"<eSocial xmlns='{lcNamespace}'>" +
							"<consultaLoteEventos>" +
							$"<protocoloEnvio>{lcProtocolo}</protocoloEnvio>" +
							"</consultaLoteEventos>" +
							"</eSocial>";

			try
			{
				string lcRetorno = "";

				// Cria um documento XML e carrega o conteúdo da string
				var xmlDocument = new System.Xml.XmlDocument();
				xmlDocument.LoadXml(lcXML);

				// Obtém o elemento raiz do documento XML
				System.Xml.XmlElement xmlEnvio = xmlDocument.DocumentElement;

				switch (Configuracao.TP_Webservice)
				{
					case Configuracao.Ws.producao:
						var wsProd = new wsConsultaProducao.ServicoConsultarLoteEventos();
						// Timeout is in milliseconds, so a call waits at most 6 seconds.
						wsProd.Timeout = 6000;
						wsProd.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
						wsProd.ClientCertificates.Add(Configuracao.Certificado);
						// InnerXml returns the response element's children without its root tag,
						// unlike the WCF path, which returns the whole element as text.
						lcRetorno = wsProd.ConsultarLoteEventos(xmlEnvio).InnerXml;
						break;

					case Configuracao.Ws.homologacao:
						var wsHom = new wsConsultaHomologacao.ServicoConsultarLoteEventos();
						wsHom.Timeout = 6000;
						wsHom.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
						wsHom.ClientCertificates.Add(Configuracao.Certificado);
						lcRetorno = wsHom.ConsultarLoteEventos(xmlEnvio).InnerXml;
						break;

					default:
						// With no recognized environment the user sees a message box and the
						// caller gets an empty string rather than an exception.
						MessageBox.Show("Configuração de webservice não definida.");
						lcRetorno = "";
						break;
				}
				return lcRetorno;
			}
			catch (Exception ex)
			{
				// The original exception type and stack trace are dropped; only the trimmed
				// message survives, e.g. "Falha na consulta The operation has timed out. (Código
				// do Erro: 11)".
				throw new Exception(String.Concat("Falha na consulta ",
					ex.Message.Trim(),
					". (Código do Erro: 11)"));
			}
		}

		private string ConsultarViaConnectedServices(string lcProtocolo)
		{
			string lcRetorno = "";

			bool llRetornou = false;
			string lcErro = "";

			//Corpo do consulta de envio do lote
			string lcCorpoConsulta = $"<eSocial xmlns='http://www.esocial.gov.br/schema/lote/eventos/envio/consulta/retornoProcessamento/v1_0_0'>" +
								"<consultaLoteEventos>" +
								"<protocoloEnvio>" +
								lcProtocolo +
								"</protocoloEnvio>" +
								"</consultaLoteEventos>" +
								"</eSocial>";

			// Parsing happens before the try block, so malformed input throws the raw exception
			// without the error-code-11 wrapper.
			var xConsulta = System.Xml.Linq.XElement.Parse(lcCorpoConsulta);

			// Only the default branch keeps this value; both environment branches overwrite it
			// before each attempt.
			System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.SystemDefault;

			// Criar a pilha de protocolos de segurança
			var protocolos = new System.Collections.Generic.Stack<System.Net.SecurityProtocolType>();
			protocolos.Push(System.Net.SecurityProtocolType.Tls);
			protocolos.Push(System.Net.SecurityProtocolType.Tls11);
			// A stack is last-in first-out, so attempts go Tls12, then Tls11, then Tls, at most
			// three calls; only one switch branch consumes it.
			protocolos.Push(System.Net.SecurityProtocolType.Tls12);

			try
			{
				switch (Configuracao.TP_Webservice)
				{
					case Configuracao.Ws.producao:
						var endpointAddressProd = new System.ServiceModel.EndpointAddress("https://webservices.consulta.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc");
						var bindingProd = new System.ServiceModel.BasicHttpBinding(System.ServiceModel.BasicHttpSecurityMode.Transport);
						bindingProd.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Certificate;
						// Responses up to 100000000 bytes are accepted; a larger one fails and
						// triggers the next protocol attempt.
						bindingProd.MaxReceivedMessageSize = 100000000;

						// Loop para tentar diferentes protocolos de segurança
						llRetornou = false;
						lcErro     = "";

						do
						{
							wsConsultarLoteProducao.ServicoConsultarLoteEventosClient client = null;
							// SecurityProtocol is static, so this affects every HTTPS connection
							// in the process and keeps the last popped value after the loop.
							System.Net.ServicePointManager.SecurityProtocol = protocolos.Pop();
							try
							{
								client = new wsConsultarLoteProducao.ServicoConsultarLoteEventosClient(bindingProd, endpointAddressProd);
								client.ClientCredentials.ClientCertificate.Certificate = Configuracao.Certificado;
								lcRetorno = client.ConsultarLoteEventos(xConsulta).ToString();
								client.Close();
								lcErro = "";
								llRetornou = false;
							}
							catch (Exception ex)
							{
								// Abort releases a channel after a failed call; client is still
								// null if construction itself threw.
								client?.Abort();
								lcErro = ex.Message;
								llRetornou = true;
							}

						} while (llRetornou && System.Linq.Enumerable.Count(protocolos) > 0);

						// A non-empty lcErro means all three attempts failed; only the last
						// message is rethrown, then wrapped by the outer catch.
						if (lcErro != "")
						{
							throw new Exception (lcErro);
						}

						break;

					// Same retry sequence as production, with the restricted-production endpoint
					// and generated client.
					case Configuracao.Ws.homologacao:
						var endpointAddressHom = new System.ServiceModel.EndpointAddress("https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc");
						var bindingHom = new System.ServiceModel.BasicHttpBinding(System.ServiceModel.BasicHttpSecurityMode.Transport);
						bindingHom.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Certificate;
						bindingHom.MaxReceivedMessageSize = 100000000;

						// Loop para tentar diferentes protocolos de segurança
						llRetornou = false;
						lcErro = "";

						do
						{
							wsConsultarLoteHomologacao.ServicoConsultarLoteEventosClient client = null;
							System.Net.ServicePointManager.SecurityProtocol = protocolos.Pop();
							try
							{
								client = new wsConsultarLoteHomologacao.ServicoConsultarLoteEventosClient(bindingHom, endpointAddressHom);
								client.ClientCredentials.ClientCertificate.Certificate = Configuracao.Certificado;
								lcRetorno = client.ConsultarLoteEventos(xConsulta).ToString();
								client.Close();
								lcErro = "";
								llRetornou = false;
							}
							catch (Exception ex)
							{
								client?.Abort();
								lcErro = ex.Message;
								llRetornou = true;
							}

						} while (llRetornou && System.Linq.Enumerable.Count(protocolos) > 0);

						if (lcErro != "")
						{
							throw new Exception(lcErro);
						}

						break;

					default:
						MessageBox.Show("Configuração de webservice não definida.");
						lcRetorno = "";
						break;
				}
				return lcRetorno;
			}
			catch (Exception ex)
			{
				throw new Exception(String.Concat("Falha na consulta ",
					ex.Message.Trim(),
					". (Código do Erro: 11)"));
			}
		}
	}
}
