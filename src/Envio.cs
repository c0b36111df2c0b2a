namespace eSocial
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Classe para transmitir eventos para o web-serivce do eSocial.
	/// </summary>
	public class Envio
	{
		/// <summary> 
		/// Função para transmitir o XML do eventos.
		/// </summary>
		/// <param name="lcXML">XML do evento.</param>
		/// <param name="lcEnvelopeCompleto">Retorna a composição completa do envelope depois do evento.</param>
		/// <param name="lcErro">Parâmetro de saída para retornar mensagem de erro do método caso haja.</param>
		/// <param name="lnMetodo">Método de envio: 1 Web References, outro valor Connected Services.</param>
		/// <returns>Retornar o protocolo de envio.</returns>
		public string Lote(string lcXML, out string lcEnvelopeCompleto, out string lcErro, int lnMetodo)
		{
			string lcRetorno = "";

			// Only the value 1 selects the Web References proxy. Any other value uses the
			// Connected Services client.
			if (lnMetodo == 1)
				lcRetorno = EnviarViaWebReferences(lcXML, out lcEnvelopeCompleto, out lcErro);
			else
				lcRetorno = EnviarViaConnectedServices(lcXML, out lcEnvelopeCompleto, out lcErro);

			return lcRetorno;
		}

		/// <summary>
		/// Sends lcXML as given, so it must already be the complete eSocial batch document. No
		/// batch wrapper is added here.
		/// </summary>
		private string EnviarViaWebReferences(string lcXML, out string lcEnvelopeCompleto, out string lcErro)
		{
			lcErro              = "";
			lcEnvelopeCompleto  = "";

			//Inicio do envelope SOAP
			string lcCabecalhoSoap = "<?xml version='1.0' encoding='UTF-8' ?>" +
								"<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
								" xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
								"xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' " +
								"xmlns:v1='http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1'>" +
								"<soap:Body>" +
								"<v1:EnviarLoteEventos>" +
								"<v1:loteEventos>";
			//Fim do envelope SOAP
			string lcRodapeSoap = "</v1:loteEventos>" +
								"</v1:EnviarLoteEventos>" +
								"</soap:Body>" +
								"</soap:Envelope>";

			// The SOAP envelope is only handed back to the caller and is never sent; the proxy
			// receives just the parsed root element. It is assigned before the try so the caller
			// gets it even when sending fails.
			lcEnvelopeCompleto = lcCabecalhoSoap + lcXML + lcRodapeSoap;

			try
			{
				//Cria um documento XML e carrega o conteúdo da string
				var xmlDocument = new System.Xml.XmlDocument();
				xmlDocument.LoadXml(lcXML);

				//Obtém o elemento raiz do documento XML
				System.Xml.XmlElement xmlEnvio = xmlDocument.DocumentElement;

				string lcRetorno = "";

				switch (Configuracao.TP_Webservice)
				{
					case Configuracao.Ws.producao:
						var wsProd = new wsEnviaLoteProducao.ServicoEnviarLoteEventos();
						// Timeout is in milliseconds, so 6000 means 6 seconds.
						wsProd.Timeout = 6000;
						wsProd.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
						wsProd.ClientCertificates.Add(Configuracao.Certificado);
						lcRetorno = wsProd.EnviarLoteEventos(xmlEnvio).InnerXml;
						break;

					case Configuracao.Ws.homologacao:
						var wsHom = new wsEnviaLoteHomologacao.ServicoEnviarLoteEventos();
						wsHom.Timeout = 6000;
						wsHom.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
						wsHom.ClientCertificates.Add(Configuracao.Certificado);
						lcRetorno = wsHom.EnviarLoteEventos(xmlEnvio).InnerXml;
						break;

					// On an unset environment the user is alerted, and both the return value and
					// lcErro stay empty. Callers cannot tell this case from a blank response by
					// lcErro alone.
					default:
						MessageBox.Show("Configuração de webservice não definida.");
						lcRetorno = "";
						break;
				}
				return lcRetorno;
			}
			catch (Exception ex)
			{
				// Failures are reported through lcErro instead of being thrown, and the method
				// then returns an empty string.
				lcErro = "Falha no envio " + "\n" +
							"  Mensagem: " + ex.Message.Trim() + "\n" +
							"Fonte: " + ex.Source + "\n" +
							"Pilha: " + ex.StackTrace;
			}

			return "";

		}

		private string EnviarViaConnectedServices(string lcXML, out string lcEnvelopeCompleto, out string lcErro)
		{
			lcErro               = "";
			lcEnvelopeCompleto   = "";
			string lcRetorno     = "";

			bool llRetornou  = false;
			string lcCodErro = "";

			//Inicio do envelope SOAP
			string lcCabecalhoSoap = "<?xml version='1.0' encoding='UTF-8' ?>" +
									"<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
									" xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
									"xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' " +
									"xmlns:v1='http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1'>" +
									"<soap:Body>" +
									"<v1:EnviarLoteEventos>" +
									"<v1:loteEventos>";
			//Fim do envelope SOAP
			string lcRodapeSoap = "</v1:loteEventos>" +
								"</v1:EnviarLoteEventos>" +
								"</soap:Body>" +
								"</soap:Envelope>";


			lcEnvelopeCompleto = lcCabecalhoSoap + lcXML + lcRodapeSoap;

			// This parse is outside the try, so malformed event XML throws to the caller instead
			// of filling lcErro.
			var xEnvio = System.Xml.Linq.XElement.Parse(lcXML);

			System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.SystemDefault;

			// Criar a pilha de protocolos de segurança
			var protocolos = new System.Collections.Generic.Stack<System.Net.SecurityProtocolType>();
			protocolos.Push(System.Net.SecurityProtocolType.Tls);
			protocolos.Push(System.Net.SecurityProtocolType.Tls11);
			// Protocols are popped in reverse order: Tls12 first, then Tls11, then Tls. The
			// process-wide setting keeps the last protocol tried.
			protocolos.Push(System.Net.SecurityProtocolType.Tls12);

			try
			{
				switch (Configuracao.TP_Webservice)
				{
					case Configuracao.Ws.producao:
						var endpointAddressProd = new System.ServiceModel.EndpointAddress("https://webservices.envio.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc");
						// BasicHttpsBinding already uses transport security, so only the client
						// certificate credential needs setting.
						var bindingProd = new System.ServiceModel.BasicHttpsBinding();
						bindingProd.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Certificate;
						bindingProd.MaxReceivedMessageSize = 100000000;

						// Loop para tentar diferentes protocolos de segurança
						llRetornou = false;
						lcCodErro  = "";
						
						// Retries with the next protocol only while calls fail and protocols
						// remain. After three failures the last message is rethrown and caught
						// below.
						do
						{


							wsEnviarLoteProducao.ServicoEnviarLoteEventosClient client = null;
							System.Net.ServicePointManager.SecurityProtocol = protocolos.Pop();
							try
							{
								client = new wsEnviarLoteProducao.ServicoEnviarLoteEventosClient(bindingProd, endpointAddressProd);
								client.ClientCredentials.ClientCertificate.Certificate = Configuracao.Certificado;
								lcRetorno = client.EnviarLoteEventos(xEnvio).ToString();
								client.Close();
								lcCodErro = "";
								llRetornou = false;
							}
							catch (Exception ex)
							{
								client?.Abort();
								lcCodErro = ex.Message;
								llRetornou = true;
							}

						} while (llRetornou && System.Linq.Enumerable.Count(protocolos) > 0);

						if (lcCodErro != "")
						{
							throw new Exception (lcCodErro);
						}

						break;

					case Configuracao.Ws.homologacao:
						var endpointAddressHom = new System.ServiceModel.EndpointAddress("https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc");
						var bindingHom = new System.ServiceModel.BasicHttpsBinding();
						bindingHom.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Certificate;
						bindingHom.MaxReceivedMessageSize = 100000000;

						// Loop para tentar diferentes protocolos de segurança
						llRetornou = false;
						lcCodErro = "";


						do
						{
							wsEnviarLoteHomologacao.ServicoEnviarLoteEventosClient client = null;
							System.Net.ServicePointManager.SecurityProtocol = protocolos.Pop();
							try
							{
								client = new wsEnviarLoteHomologacao.ServicoEnviarLoteEventosClient(bindingHom, endpointAddressHom);
								client.ClientCredentials.ClientCertificate.Certificate = Configuracao.Certificado;
								lcRetorno = client.EnviarLoteEventos(xEnvio).ToString();
								client.Close();
								lcCodErro = "";
								llRetornou = false;
							}
							catch (Exception ex)
							{
								client?.Abort();
								lcCodErro = ex.Message;
								llRetornou = true;
							}

						} while (llRetornou && System.Linq.Enumerable.Count(protocolos) > 0);

						if (lcCodErro != "")
						{
							throw new Exception(lcCodErro);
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
				// The error is reported through lcErro, and lcRetorno is returned as it stands
				// instead of throwing.
				lcErro = "Falha no envio " + "\n" +
							"  Mensagem: " + ex.Message.Trim() + "\n" +
							"Fonte: " + ex.Source + "\n" +
							"Pilha: " + ex.StackTrace;
			}

			return lcRetorno;
		}


		/// <summary> 
		/// Função para transmitir o XML do eventos.
		/// </summary>
		/// <param name="lcXML">XML do evento.</param>
		/// <param name="tpInscTransmissor">Tipo de inscrição do transmissor: 1 CNPJ, 2 CPF ou 3 CAEPF.</param>
		/// <param name="nrInscTransmissor">Número da inscrição do transmissor.</param>
		/// <param name="tpInscEmpregador">Tipo de inscrição do empregador: 1 CNPJ, 2 CPF ou 3 CAEPF.</param>
		/// <param name="nrInscEmpregador">Número da inscrição do empregador.</param>
		/// <param name="lcID">Identificador da TAG de Assinatura do Evento (vide Id do Evento no Registro de Eventos).</param>
		/// <param name="lnGrupo">Grupo de eventos: 1 Tabelas, 2 Não_Periódicos ou 3 Periódicos/SST.</param>
		/// <param name="lcEnvelopeCompleto">Retorna a composição completa do envelope depois do evento.</param>
		/// <param name="lcErro">Parâmetro de saída para retornar mensagem de erro do método caso haja.</param>
		/// <returns>Retornar o protocolo de envio.</returns>
		public string Lote2(string lcXML,
								int tpInscEmpregador,
								string nrInscEmpregador,
								int tpInscTransmissor,
								string nrInscTransmissor,
								string lcID,
								int lnGrupo,
								out string lcEnvelopeCompleto,
								out string lcErro)
		{

			// Positional arguments follow the signature order: employer type and number come
			// before transmitter type and number, which is not the order of the parameter docs
			// above.
			lcErro = "";
			lcEnvelopeCompleto = "";

			//Inicio do lote de eventos
			string lcCabecalhoEvento = "<eSocial xmlns = 'http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1'>" +
								"<envioLoteEventos grupo='" + lnGrupo.ToString() + "'>" +
								"<ideEmpregador>" +
								"<tpInsc>" + tpInscEmpregador.ToString() + "</tpInsc>" +
								"<nrInsc>" + nrInscEmpregador + "</nrInsc>" +
								"</ideEmpregador>" +
								"<ideTransmissor>" +
								"<tpInsc>" + tpInscTransmissor.ToString() + "</tpInsc>" +
								"<nrInsc>" + nrInscTransmissor + "</nrInsc>" +
								"</ideTransmissor>" +
								"<eventos>" +
								"<evento Id=\"" + lcID.Trim() + "\">";
			//Fim do lote de eventos
			string lcRodapeEvento = "</evento>" +
									"</eventos>" +
									"</envioLoteEventos>" +
									"</eSocial>";

			//Inicio do envelope SOAP
			string lcCabecalhoSoap = "<?xml version='1.0' encoding='UTF-8' ?>" +
									"<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
									" xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
									"xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' " +
									"xmlns:v1='http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1'>" +
									"<soap:Body>" +
									"<v1:EnviarLoteEventos>" +
									"<v1:loteEventos>";
			//Fim do envelope SOAP
			string lcRodapeSoap = "</v1:loteEventos>" +
								"</v1:EnviarLoteEventos>" +
								"</soap:Body>" +
								"</soap:Envelope>";


			// This envelope is for the caller only. The request actually sent is the batch
			// document parsed below.
			lcEnvelopeCompleto = lcCabecalhoSoap + lcCabecalhoEvento + lcXML + lcRodapeEvento + lcRodapeSoap;

			try
			{
				// Cria um documento XML e carrega o conteúdo da string
				System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
				// The batch wrapper plus lcXML must form one well-formed document. Otherwise
				// LoadXml throws and the failure is returned through lcErro.
				xmlDocument.LoadXml(lcCabecalhoEvento + lcXML + lcRodapeEvento);

				// Obtém o elemento raiz do documento XML
				System.Xml.XmlElement xmlEnvio = xmlDocument.DocumentElement;

				string lcRetorno = "";

				switch (Configuracao.TP_Webservice)
				{
					case Configuracao.Ws.producao:
						var wsProd = new wsEnviaLoteProducao.ServicoEnviarLoteEventos();
						wsProd.Timeout = 6000;
						wsProd.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
						wsProd.ClientCertificates.Add(Configuracao.Certificado);
						lcRetorno = wsProd.EnviarLoteEventos(xmlEnvio).InnerXml;
						break;

					case Configuracao.Ws.homologacao:
						var wsHom = new wsEnviaLoteHomologacao.ServicoEnviarLoteEventos();
						wsHom.Timeout = 6000;
						wsHom.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
						wsHom.ClientCertificates.Add(Configuracao.Certificado);
						lcRetorno = wsHom.EnviarLoteEventos(xmlEnvio).InnerXml;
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
				lcErro = "Falha no envio " + "\n" +
							"  Mensagem: " + ex.Message.Trim() + "\n" +
							"Fonte: " + ex.Source + "\n" +
							"Pilha: " + ex.StackTrace;
			}

			// Reached only after the catch, so an empty protocol here always comes with lcErro
			// set.
			return "";
		}
	}
}
