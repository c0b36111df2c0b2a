// Stand-in for the eSocial web services, for the tests and the example; not the real service.
// It answers EnviarLoteEventos and ConsultarLoteEventos in SOAP 1.1 on 127.0.0.1:443, with TLS
// and a client certificate, at the paths that src/Envio.cs and src/Consulta.cs name, and keeps
// the lotes it receives in memory. Homologação (webservices.producaorestrita) and production
// (webservices.envio and webservices.consulta) keep theirs apart. stubs/start runs it.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.Server.Kestrel.Https;

string lcCertificados = args[0];
var lxBuilder = WebApplication.CreateBuilder();
lxBuilder.WebHost.ConfigureKestrel(lxKestrel => lxKestrel.Listen(IPAddress.Loopback, 443, lxPorta => lxPorta.UseHttps(new HttpsConnectionAdapterOptions
{
    ServerCertificate = X509Certificate2.CreateFromPemFile(Path.Combine(lcCertificados, "servidor.crt"), Path.Combine(lcCertificados, "servidor.key")),
    ClientCertificateMode = ClientCertificateMode.RequireCertificate,
    CheckCertificateRevocation = false,
})));
var app = lxBuilder.Build();

var lxProducao = new Ambiente(1);
var lxHomologacao = new Ambiente(2);
Ambiente DoHost(HttpContext lxContexto) => lxContexto.Request.Host.Host == "webservices.producaorestrita.esocial.gov.br" ? lxHomologacao : lxProducao;
Task<XElement> Corpo(HttpContext lxContexto) => XElement.LoadAsync(lxContexto.Request.Body, LoadOptions.None, lxContexto.RequestAborted);

app.MapPost("/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc", async lxContexto =>
    await Soap.Responde(lxContexto, "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0", "EnviarLoteEventos", DoHost(lxContexto).Enviar(await Corpo(lxContexto))));

app.MapPost("/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc", async lxContexto =>
    await Soap.Responde(lxContexto, "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0", "ConsultarLoteEventos", DoHost(lxContexto).Consultar(await Corpo(lxContexto))));

app.Run();

/// <summary>An event of a lote: its Id, its recibo and the Base64 SHA-256 of its XML as received.</summary>
record Evento(string Id, string Recibo, string Hash);

/// <summary>One environment of the service, with the lotes it has received by protocol.</summary>
class Ambiente(int lnTpAmb)
{
    const string lcVersao = "stand-in 1.0";
    static readonly XNamespace lxEnvio = "http://www.esocial.gov.br/schema/lote/eventos/envio/retornoEnvio/v1_1_0";
    static readonly XNamespace lxProcessamento = "http://www.esocial.gov.br/schema/lote/eventos/envio/retornoProcessamento/v1_3_0";
    static readonly XNamespace lxRetornoEvento = "http://www.esocial.gov.br/schema/evt/retornoEvento/v1_2_1";

    readonly ConcurrentDictionary<string, List<Evento>> lxLotes = new();
    long lnNumero;

    string Numero() => Interlocked.Increment(ref lnNumero).ToString("D19");

    static string Agora() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff");

    /// <summary>The element in lxNamespace, with its attributes, text and children likewise.</summary>
    static XElement Em(XNamespace lxNamespace, XElement lxElemento) => lxElemento == null ? null :
        new XElement(lxNamespace + lxElemento.Name.LocalName, lxElemento.Attributes().Where(a => !a.IsNamespaceDeclaration),
            lxElemento.Nodes().Select(n => n is XElement e ? Em(lxNamespace, e) : n));

    static XElement Status(XNamespace ns, int lnCodigo, string lcResposta, string lcOcorrencia = null, string lcLocalizacao = null) =>
        new XElement(ns + "status", new XElement(ns + "cdResposta", lnCodigo), new XElement(ns + "descResposta", lcResposta),
            lcOcorrencia == null ? null : new XElement(ns + "ocorrencias", new XElement(ns + "ocorrencia",
                new XElement(ns + "codigo", lnCodigo), new XElement(ns + "descricao", lcOcorrencia),
                new XElement(ns + "tipo", 1), new XElement(ns + "localizacao", lcLocalizacao))));

    public XElement Enviar(XElement lxCorpo)
    {
        XNamespace ns = lxEnvio;
        // The lote is the eSocial document right inside loteEventos, as the service's schema has it.
        XElement lxLote = Soap.Primeiro(lxCorpo, "loteEventos")?.Elements().FirstOrDefault(e => e.Name.LocalName == "eSocial")?
            .Elements().FirstOrDefault(e => e.Name.LocalName == "envioLoteEventos");
        var lxEventos = lxLote?.Descendants().Where(e => e.Name.LocalName == "evento").ToList() ?? new List<XElement>();
        var lxRetorno = new XElement(ns + "retornoEnvioLoteEventos", Em(ns, Soap.Primeiro(lxLote, "ideEmpregador")), Em(ns, Soap.Primeiro(lxLote, "ideTransmissor")));

        // Unlike the eSocial service, which checks the schemas and signatures of what it receives,
        // this stub checks only that envioLoteEventos exists and holds at least one evento.
        // Anything else is accepted with 201.
        if (lxLote == null)
            lxRetorno.Add(Status(ns, 401, "Lote incorreto - erro de preenchimento.", "O lote não contém envioLoteEventos.", "/eSocial/envioLoteEventos"));
        else if (lxEventos.Count == 0)
            lxRetorno.Add(Status(ns, 405, "Lote nulo ou vazio.", "O lote não contém nenhum evento.", "/eSocial/envioLoteEventos/eventos"));
        else
        {
            string lcProtocolo = $"1.{lnTpAmb}.{DateTime.Now:yyyyMM}.{Numero()}";
            lxLotes[lcProtocolo] = lxEventos.Select(e => new Evento((string)e.Attribute("Id") ?? "", $"1.{lnTpAmb}.{Numero()}",
                Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes((e.Elements().FirstOrDefault() ?? e).ToString(SaveOptions.DisableFormatting)))))).ToList();
            lxRetorno.Add(Status(ns, 201, "Lote Recebido com Sucesso."),
                new XElement(ns + "dadosRecepcaoLote", new XElement(ns + "dhRecepcao", Agora()),
                    new XElement(ns + "versaoAplicativoRecepcao", lcVersao), new XElement(ns + "protocoloEnvio", lcProtocolo)));
        }
        return new XElement(ns + "eSocial", lxRetorno);
    }

    public XElement Consultar(XElement lxCorpo)
    {
        XNamespace ns = lxProcessamento, nsEvento = lxRetornoEvento;
        string lcProtocolo = Soap.Primeiro(lxCorpo, "protocoloEnvio")?.Value.Trim() ?? "";

        if (!lxLotes.TryGetValue(lcProtocolo, out List<Evento> lxEventos))
            return new XElement(ns + "eSocial", new XElement(ns + "retornoProcessamentoLoteEventos",
                Status(ns, 501, "Solicitação de consulta incorreta - erro de preenchimento.", "Protocolo de envio não encontrado: " + lcProtocolo, "/eSocial/consultaLoteEventos/protocoloEnvio")));

        // The eSocial service may answer 101 while a lote waits to be processed. This stub answers
        // every known protocol at once with 201, giving each event a 201 processamento, a recibo
        // and a hash.
        return new XElement(ns + "eSocial", new XElement(ns + "retornoProcessamentoLoteEventos",
            Status(ns, 201, "Lote processado com sucesso."),
            new XElement(ns + "retornoEventos", lxEventos.Select(e => new XElement(ns + "evento", new XAttribute("Id", e.Id),
                new XElement(ns + "retornoEvento", new XElement(nsEvento + "eSocial", new XElement(nsEvento + "retornoEvento", new XAttribute("Id", e.Id),
                    new XElement(nsEvento + "processamento", new XElement(nsEvento + "cdResposta", 201), new XElement(nsEvento + "descResposta", "Sucesso."),
                        new XElement(nsEvento + "versaoAppProcessamento", lcVersao), new XElement(nsEvento + "dhProcessamento", Agora())),
                    new XElement(nsEvento + "recibo", new XElement(nsEvento + "nrRecibo", e.Recibo), new XElement(nsEvento + "hash", e.Hash))))))))));
    }
}

static class Soap
{
    static readonly XNamespace lxSoap = "http://schemas.xmlsoap.org/soap/envelope/";

    /// <summary>The first element named lcNome below lxPai, in any namespace.</summary>
    public static XElement Primeiro(XElement lxPai, string lcNome) => lxPai?.Descendants().FirstOrDefault(e => e.Name.LocalName == lcNome);

    /// <summary>The SOAP 1.1 answer of a wrapped document/literal operation.</summary>
    public static Task Responde(HttpContext lxContexto, XNamespace lxServico, string lcOperacao, XElement lxESocial)
    {
        lxContexto.Response.ContentType = "text/xml; charset=utf-8";
        return lxContexto.Response.WriteAsync(new XElement(lxSoap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", lxSoap.NamespaceName),
            new XElement(lxSoap + "Body", new XElement(lxServico + (lcOperacao + "Response"), new XElement(lxServico + (lcOperacao + "Result"), lxESocial))))
            .ToString(SaveOptions.DisableFormatting));
    }
}
