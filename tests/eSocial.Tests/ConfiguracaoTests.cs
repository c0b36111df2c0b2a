/*
 * Tests how Configuracao loads and saves the two schema lists. The constructor gives each test a
 * new empty folder as the current directory, so relative names such as lista.xml are missing at
 * the start and never clash between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Base;
using Xunit;

namespace eSocial.Tests
{
    public class ConfiguracaoTests
    {
        public ConfiguracaoTests()
        {
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        static string Texto(SchemaXML lxItem) => lxItem.Evento + "|" + lxItem.URI + "|" + lxItem.File + "|" + lxItem.TagIDAssinatura;

        /// <summary>
        /// Type 1 selects ListaXSD, and any other type selects ListaXSDOld.
        /// </summary>
        static List<SchemaXML> Lista(int lnTipo) => lnTipo == 1 ? Configuracao.ListaXSD : Configuracao.ListaXSDOld;

        [Theory]
        [InlineData(1, "eSocial.xml", "v_S_01_03_00", "vs1.03")]
        [InlineData(2, "eSocialOld.xml", "v_S_01_02_00", "vs1.02")]
        public void Carrega_SemArquivo_GravaOsPadroesQueACargaSeguinteLe(int lnTipo, string lcArquivo, string lcVersao, string lcPasta)
        {
            // With no file present, Carrega writes the default list. The second Carrega reads that
            // file back into a new list with the same 47 entries: the first is event 1000, and the
            // last is the xmldsig schema with event 0 and an empty tag.
            Configuracao.Carrega(lcArquivo, lnTipo);
            List<SchemaXML> lxPadrao = Lista(lnTipo);

            Assert.True(File.Exists(lcArquivo));
            Assert.Equal(47, lxPadrao.Count);
            Assert.Equal("1000|http://www.esocial.gov.br/schema/evt/evtInfoEmpregador/" + lcVersao + "|XSD\\eSocial\\" + lcPasta + "\\evtInfoEmpregador.xsd|evtInfoEmpregador", Texto(lxPadrao[0]));
            Assert.Equal("0|http://www.w3.org/2000/09/xmldsig#|XSD\\Assinatura\\xmldsig-core-schema.xsd|", Texto(lxPadrao.Last()));

            Configuracao.Carrega(lcArquivo, lnTipo);

            Assert.NotSame(lxPadrao, Lista(lnTipo));
            Assert.Equal(lxPadrao.Select(Texto), Lista(lnTipo).Select(Texto));
        }

        [Fact]
        public void Carrega_SchemasSemUmCampo_DeixaOCampoVazio()
        {
            // Spaces around Evento and URI are trimmed, and the missing File and TagIDAssinatura
            // become empty strings.
            File.WriteAllText("lista.xml", "<Config><ListSchemas><Schemas><Evento> 1200 </Evento><URI> u </URI></Schemas></ListSchemas></Config>");

            Configuracao.Carrega("lista.xml", 1);

            Assert.Equal("1200|u||", Texto(Configuracao.ListaXSD.Single()));
        }

        [Fact]
        public void Carrega_EventoVazio_LancaFormatException()
        {
            File.WriteAllText("lista.xml", "<Config><ListSchemas><Schemas><URI>u</URI></Schemas></ListSchemas></Config>");

            // With no Evento element, Carrega lets a FormatException reach the caller.
            Assert.Throws<FormatException>(() => Configuracao.Carrega("lista.xml", 2));
        }

        [Fact]
        public void Gravar_CampoNulo_MostraMensagemERelancaAFalha()
        {
            var lxLista = new List<SchemaXML> { new SchemaXML(1200, null, "", "") };

            // A null URI makes Gravar show one MessageBox and then throw the
            // NullReferenceException again.
            Assert.Equal(1, Mensagem.Fecha(() => Assert.Throws<NullReferenceException>(() => Configuracao.Gravar(false, "lista.xml", lxLista))));
        }
    }
}
