// An example of a caller: sends a lote to homologação, consults it by its protocol and prints
// what came back. Here the services are the stand-in of stubs/ (see the README).
// Use: mono Exemplo.exe certificado.pfx senha lote.xml metodo
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using eSocial;

namespace Exemplo
{
    static class Program
    {
        /// <summary>
        /// Returns 2 when the argument count is wrong, and 1 when sending fails or the lote gets no
        /// protocol. Otherwise it returns 0 once the consulta has been printed, whatever its
        /// cdResposta is.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("uso: Exemplo.exe certificado.pfx senha lote.xml metodo (1 Web References, 2 Connected Services)");
                return 2;
            }
            // The same method number goes to both Envio and Consulta, so sending and consulting
            // use the same kind of client. A non-numeric fourth argument throws FormatException
            // here.
            int lnMetodo = Convert.ToInt32(args[3]);

            // The certificate, the environment and the schema list are static settings of
            // Configuracao, set before the first Envio. With no eSocial.xml in the current
            // directory, Carrega writes its defaults there.
            Configuracao.Certificado = new X509Certificate2(args[0], args[1]);
            Configuracao.TP_Webservice = Configuracao.Ws.homologacao;
            Configuracao.Carrega("eSocial.xml", 1);

            string lcResposta = new Envio().Lote(File.ReadAllText(args[2]), out string lcEnvelope, out string lcErro, lnMetodo);
            // Failure comes back as text in lcErro, which is empty on success, rather than as an
            // exception.
            if (lcErro != "")
            {
                Console.Error.WriteLine(lcErro);
                return 1;
            }
            var lxRecepcao = new Retorno();
            lxRecepcao.RecepcaoEvento(lcResposta);
            Console.WriteLine("Envio: " + lxRecepcao.lxRecepcaoCDResposta + " " + lxRecepcao.lxRecepcaodescResposta);
            Console.WriteLine("Protocolo: " + lxRecepcao.lxRecepcaoProtocolo);
            Imprime(lxRecepcao);
            // A refused lote, such as one answered with 401, has an empty protocol, so there is
            // nothing to consult.
            if (lxRecepcao.lxRecepcaoProtocolo == "")
                return 1;

            // A second Retorno keeps the consulta's fields and ocorrências apart from those of the
            // reception.
            var lxProcessamento = new Retorno();
            lxProcessamento.ProcessamentoLote(new Consulta().Lote(lxRecepcao.lxRecepcaoProtocolo, lnMetodo));
            Console.WriteLine("Consulta: " + lxProcessamento.lxProcessamentoCDResposta + " " + lxProcessamento.lxProcessamentodescResposta);
            Console.WriteLine("Recibo: " + lxProcessamento.lxProcessamentoRecibo);
            Console.WriteLine("Hash: " + lxProcessamento.lxProcessamentoHASH);
            Imprime(lxProcessamento);
            return 0;
        }

        static void Imprime(Retorno lxRetorno)
        {
            // Prints nothing when the reading found no ocorrências.
            foreach (Base.Ocorrencia lxOcorrencia in lxRetorno.lstOcorrencia)
                Console.WriteLine("Ocorrência " + lxOcorrencia.Codigo + " (tipo " + lxOcorrencia.Tipo + "): " + lxOcorrencia.Descricao + " em " + lxOcorrencia.Localizacao);
        }
    }
}
