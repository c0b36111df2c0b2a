/*
 * Sends lotes through Envio and consults them through Consulta with both client kinds: method 1
 * (Web References) and method 2 (Connected Services). The requests go to the service that
 * stubs/start runs, and Retorno reads the answers. Protocolo, Consulta and ConfereRecibo chain one
 * round: the reception must give 201 and a protocol, and the consulta of that protocol must give
 * 201, a recibo and the event's hash. The constructor runs before each test, so each test starts
 * from the client certificate and homologação, however the previous test left Configuracao's
 * static state.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace eSocial.Tests
{
    /// <summary>These run through the stand-in of stubs/, which stubs/start sets up.</summary>
    public class EnvioConsultaTests
    {
        /// <summary>
        /// ConfereRecibo compares the answer with the SHA-256 of exactly this text. The service
        /// hashes the event as it re-serializes it, compact and with double quotes, so extra spaces
        /// or single quotes here would make the two hashes differ.
        /// </summary>
        const string lcEvento = "<eSocial xmlns=\"http://www.esocial.gov.br/schema/evt/evtInfoEmpregador/v_S_01_03_00\"><evtInfoEmpregador Id=\"ID1123456780000002026121310000000001\">" +
            "<ideEmpregador><tpInsc>1</tpInsc><nrInsc>12345678</nrInsc></ideEmpregador></evtInfoEmpregador></eSocial>";
        /// <summary>
        /// The lote's namespace differs from the namespaces the service answers in, because the
        /// service looks up the lote's elements by local name only.
        /// </summary>
        const string lcLote = "<eSocial xmlns=\"http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1\"><envioLoteEventos grupo=\"1\">" +
            "<ideEmpregador><tpInsc>1</tpInsc><nrInsc>12345678</nrInsc></ideEmpregador><ideTransmissor><tpInsc>1</tpInsc><nrInsc>12345678000190</nrInsc></ideTransmissor>" +
            "<eventos><evento Id=\"ID1123456780000002026121310000000001\">" + lcEvento + "</evento></eventos></envioLoteEventos></eSocial>";

        public EnvioConsultaTests()
        {
            string lcPasta = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the folder of the test binaries to the one that holds stubs/. If no
            // folder holds the certificate, GetDirectoryName eventually gives null and
            // Path.Combine throws.
            while (!File.Exists(Path.Combine(lcPasta, "stubs", "certificados", "cliente.pfx")))
                lcPasta = Path.GetDirectoryName(lcPasta.TrimEnd(Path.DirectorySeparatorChar));
            Configuracao.Certificado = new X509Certificate2(Path.Combine(lcPasta, "stubs", "certificados", "cliente.pfx"), "esocial");
            Configuracao.TP_Webservice = Configuracao.Ws.homologacao;
        }

        static string Protocolo(string lcResposta, string lcErro)
        {
            Assert.Equal("", lcErro);
            var lxRetorno = new Retorno();
            Assert.True(lxRetorno.RecepcaoEvento(lcResposta));
            Assert.Equal("201", lxRetorno.lxRecepcaoCDResposta);
            Assert.NotEqual("", lxRetorno.lxRecepcaoProtocolo);
            return lxRetorno.lxRecepcaoProtocolo;
        }

        static Retorno Consulta(string lcProtocolo, int lnMetodo)
        {
            var lxRetorno = new Retorno();
            Assert.True(lxRetorno.ProcessamentoLote(new Consulta().Lote(lcProtocolo, lnMetodo)));
            return lxRetorno;
        }

        static void ConfereRecibo(Retorno lxRetorno)
        {
            Assert.Equal("201", lxRetorno.lxProcessamentoCDResposta);
            Assert.NotEqual("", lxRetorno.lxProcessamentoRecibo);
            Assert.Equal(Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(lcEvento))), lxRetorno.lxProcessamentoHASH);
        }

        [Theory]
        [InlineData(Configuracao.Ws.homologacao, 1)]
        [InlineData(Configuracao.Ws.homologacao, 2)]
        [InlineData(Configuracao.Ws.producao, 1)]
        [InlineData(Configuracao.Ws.producao, 2)]
        public void Lote_EnviaEConsultaPeloProtocolo(Configuracao.Ws lxWebservice, int lnMetodo)
        {
            // The two environments keep their lotes apart, so sending and consulting must use the
            // same TP_Webservice, as they do here.
            Configuracao.TP_Webservice = lxWebservice;

            string lcProtocolo = Protocolo(new Envio().Lote(lcLote, out string lcEnvelope, out string lcErro, lnMetodo), lcErro);

            // The envelope that Envio returns must contain the lote text unchanged.
            Assert.Contains(lcLote, lcEnvelope);
            ConfereRecibo(Consulta(lcProtocolo, lnMetodo));
        }

        [Fact]
        public void Metodo2_NaThreadDeUmaJanela_EnviaEConsulta()
        {
            // An exception on the window thread would not fail the test by itself, so it is kept
            // and checked after Join.
            Exception lxFalha = null;
            var lxJanela = new Thread(() =>
            {
                try
                {
                    // As on a Windows Forms program's UI thread, calling every half second as a Timer would.
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    // Six rounds run half a second apart. The thread runs no message loop, so any
                    // work posted to its context would never run and the round would hang.
                    for (int lnVez = 0; lnVez < 6; lnVez++)
                    {
                        ConfereRecibo(Consulta(Protocolo(new Envio().Lote(lcLote, out string lcEnvelope, out string lcErro, 2), lcErro), 2));
                        Thread.Sleep(500);
                    }
                }
                catch (Exception lxErro)
                {
                    lxFalha = lxErro;
                }
            });
            // Windows Forms UI threads are single-threaded apartments.
            lxJanela.SetApartmentState(ApartmentState.STA);
            lxJanela.Start();
            lxJanela.Join();

            Assert.Null(lxFalha);
        }

        [Fact]
        public void Lote2_EnviaOEventoDentroDeUmLote()
        {
            // Lote2 builds the lote around the event. The Id goes in with spaces around it, and
            // the envelope must hold it trimmed in the evento attribute, with the event text
            // unchanged inside.
            string lcProtocolo = Protocolo(new Envio().Lote2(lcEvento, 1, "12345678", 1, "12345678000190", " ID1123456780000002026121310000000001 ", 1, out string lcEnvelope, out string lcErro), lcErro);

            Assert.Contains("<evento Id=\"ID1123456780000002026121310000000001\">" + lcEvento + "</evento>", lcEnvelope);
            ConfereRecibo(Consulta(lcProtocolo, 2));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void Consulta_ProtocoloDesconhecido_DevolveSoOStatusDeErro(int lnMetodo)
        {
            // The lote is sent to homologação with method 1 and then consulted in production,
            // which has never seen that protocol. The answer is 501 with only a status, so the
            // recibo stays empty.
            string lcProtocolo = Protocolo(new Envio().Lote(lcLote, out string lcEnvelope, out string lcErro, 1), lcErro);
            Configuracao.TP_Webservice = Configuracao.Ws.producao;

            Retorno lxRetorno = Consulta(lcProtocolo, lnMetodo);

            Assert.Equal("501", lxRetorno.lxProcessamentoCDResposta);
            Assert.Equal("", lxRetorno.lxProcessamentoRecibo);
        }

        [Fact]
        public void Lote_XMLInvalido_DevolveAFalhaEmLcErro()
        {
            // Unparseable XML gives no exception: Lote returns an empty answer and puts the
            // failure text in lcErro.
            Assert.Equal("", new Envio().Lote("<eSocial>", out string lcEnvelope, out string lcErro, 1));

            Assert.StartsWith("Falha no envio", lcErro);
        }

        [Fact]
        public void WebserviceNaoDefinido_MostraMensagemENaoEnvia()
        {
            // With TP_Webservice set to 0, each of the five calls (both methods of Lote, Lote2,
            // and both methods of Consulta) must show one MessageBox and return "".
            Configuracao.TP_Webservice = 0;
            // One variable takes every out argument, since only the returned string is checked.
            string lx;
            Func<string>[] lxChamadas =
            {
                () => new Envio().Lote(lcLote, out lx, out lx, 1),
                () => new Envio().Lote(lcLote, out lx, out lx, 2),
                () => new Envio().Lote2(lcEvento, 1, "12345678", 1, "12345678000190", "ID1", 1, out lx, out lx),
                () => new Consulta().Lote("1.2.202612.0000000000000000001", 1),
                () => new Consulta().Lote("1.2.202612.0000000000000000001", 2),
            };

            foreach (Func<string> lxChamada in lxChamadas)
            {
                string lcResposta = null;
                Assert.Equal(1, Mensagem.Fecha(() => lcResposta = lxChamada()));
                Assert.Equal("", lcResposta);
            }
        }
    }
}
