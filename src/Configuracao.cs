/*
 * Keeps the eSocial settings as static state that every caller shares: a list of schema entries
 * for the current layout (ListaXSD), one for the previous layout (ListaXSDOld), a certificate
 * field and a web service choice. Carrega fills one of the two lists from an XML settings file.
 * When that file is missing, Carrega builds a built-in default table for the layout and saves it
 * through Gravar. Gravar and Carrega share one format: a Config root holding ListSchemas, with one
 * Schemas element per entry carrying Evento, URI, File and TagIDAssinatura. Each Carrega that
 * finds a Config element, or finds no file, swaps in a new list for the layout it was asked for.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.IO;

namespace eSocial
{
    /// <summary>
    /// Holds no instance state, so callers use the static members directly. ListaXSD and
    /// ListaXSDOld start as null, so Carrega must run before either list is read.
    /// </summary>
    public class Configuracao
    {
        /// <summary>
        /// Each member's underlying value is the event number without its S prefix, for example
        /// S2200 = 2200. These are the same integers the default tables in Carrega pass to
        /// SchemaXML. The Description text repeats the code and adds a label. Nothing in this class
        /// reads it back. Members 3500, 5503 and 8200 have no entry in either default table.
        /// </summary>
        public enum Evento
        {
            [Description("S1000 - Informações do Empregador/Contribuinte/Órgão Público")]
            S1000 = 1000,
            [Description("S1005 - Tabela de Estabelecimentos, Obras ou Unidades de Órgãos Públicos")]
            S1005 = 1005,
            [Description("S1010 - Tabela de Rubricas")]
            S1010 = 1010,
            [Description("S1020 - Tabela de Lotações Tributárias")]
            S1020 = 1020,
            [Description("S1070 - Tabela de Processos Administrativos/Judiciais")]
            S1070 = 1070,
            [Description("S1200 - Remuneração de trabalhador vinculado ao Regime Geral de Previd. Social")]
            S1200 = 1200,
            [Description("S1202 - Remuneração de servidor vinculado a Regime Próprio de Previd. Social")]
            S1202 = 1202,
            [Description("S1207 - Benefícios - Entes Públicos (RPPS)")]
            S1207 = 1207,
            [Description("S1210 - Pagamentos de Rendimentos do Trabalho")]
            S1210 = 1210,
            [Description("S1260 - Comercialização da Produção Rural Pessoa Física")]
            S1260 = 1260,
            [Description("S1270 - Contratação de Trabalhadores Avulsos Não Portuários")]
            S1270 = 1270,
            [Description("S1280 - Informações Complementares aos Eventos Periódicos")]
            S1280 = 1280,
            [Description("S1298 - Reabertura dos Eventos Periódicos")]
            S1298 = 1298,
            [Description("S1299 - Fechamento dos Eventos Periódicos")]
            S1299 = 1299,
            [Description("S2190 - Registro Preliminar de Trabalhador")]
            S2190 = 2190,
            [Description("S2200 - Cadastramento Inicial do Vínculo e Admissão/Ingresso de Trabalhador")]
            S2200 = 2200,
            [Description("S2205 - Alteração de Dados Cadastrais do Trabalhador")]
            S2205 = 2205,
            [Description("S2206 - Alteração de Contrato de Trabalho/Relação Estatutária")]
            S2206 = 2206,
            [Description("S2210 - Comunicação de Acidente de Trabalho")]
            S2210 = 2210,
            [Description("S2220 - Monitoramento da Saúde do Trabalhador")]
            S2220 = 2220,
            [Description("S2221 - Exame Toxicológico do Motorista Profissional Empregado")]
            S2221 = 2221,
            [Description("S2230 - Afastamento Temporário")]
            S2230 = 2230,
            [Description("S2231 - Cessão/Exercício em Outro Órgão")]
            S2231 = 2231,
            [Description("S2240 -  Condições Ambientais do Trabalho - Agentes Nocivos")]
            S2240 = 2240,
            [Description("S2298 - Reintegração/Outros Provimentos")]
            S2298 = 2298,
            [Description("S2299 - Desligamento")]
            S2299 = 2299,
            [Description("S2300 - Trabalhador Sem Vínculo de Emprego/Estatutário - Início")]
            S2300 = 2300,
            [Description("S2306 - Trabalhador Sem Vínculo de Emprego/Estatutário - Alteração Contratual")]
            S2306 = 2306,
            [Description("S2399 - Trabalhador Sem Vínculo de Emprego/Estatutário - Término")]
            S2399 = 2399,
            [Description("S2400 - Cadastro de Beneficiário - Entes Públicos - Início")]
            S2400 = 2400,
            [Description("S2405 - Cadastro de Beneficiário - Entes Públicos - Alteração")]
            S2405 = 2405,
            [Description("S2410 - Cadastro de Benefício - Entes Públicos - Início")]
            S2410 = 2410,
            [Description("S2416 - Cadastro de Benefício - Entes Públicos - Alteração")]
            S2416 = 2416,
            [Description("S2418 - Reativação de Benefício - Entes Públicos")]
            S2418 = 2418,
            [Description("S2420 - Cadastro de Benefício - Entes Públicos - Término")]
            S2420 = 2420,
            [Description("S2500 - Processo Trabalhista")]
            S2500 = 2500,
            [Description("S2501 - Informações de Tributos Decorrentes de Processo Trabalhista")]
            S2501 = 2501,
            [Description("S3000 - Exclusão de Eventos")]
            S3000 = 3000,
            [Description("S3500 - Exclusão de Eventos - Processo Trabalhista")]
            S3500 = 3500,
            [Description("S5001 - Informações das Contribuições Sociais por Trabalhador")]
            S5001 = 5001,
            [Description("S5002 - Imposto de Renda Retido na Fonte por Trabalhador")]
            S5002 = 5002,
            [Description("S5003 - Informações do FGTS por Trabalhador")]
            S5003 = 5003,
            [Description("S5011 - Informações das Contribuições Sociais Consolidadas por Contribuinte")]
            S5011 = 5011,
            [Description("S5012 - Imposto de Renda Retido na Fonte Consolidado por Contribuinte")]
            S5012 = 5012,
            [Description("S5013 - Informações do FGTS Consolidadas por Contribuinte")]
            S5013 = 5013,
            [Description("S5501 - Informações Consolidadas de Tributos Decorrentes de Processo Trabalhista")]
            S5501 = 5501,
            [Description("S5503 - Informações do FGTS por Trabalhador em Processo Trabalhista")]
            S5503 = 5503,
            [Description("S8200- Anotação Judicial do Vínculo")]
            S8200 = 8200,
            [Description("S8299 - Baixa Judicial do Vínculo")]
            S8299 = 8299, 
        }

         /// <summary>
         /// The leading digit in each Description matches the member's value: producao is 1 and
         /// homologacao is 2.
         /// </summary>
         public enum Ws
        {
            [Description("1 Webservice de produção")] producao = 1,
            [Description("2 Webservice de homologação")] homologacao = 2         
        }

        /// <summary>
        /// Public static field, null until something assigns it. Nothing in this class reads or
        /// sets it.
        /// </summary>
        public static X509Certificate2 Certificado;
        

        /// <summary>
        /// Schema entries for the current layout. Carrega fills it when lnTipo is 1, and it is null
        /// until the first such call.
        /// </summary>
        public static List<Base.SchemaXML> ListaXSD { get; set; }
        /// <summary>
        /// Same shape as ListaXSD, for the previous layout. Carrega fills it for any lnTipo other
        /// than 1, not only 2.
        /// </summary>
        public static List<Base.SchemaXML> ListaXSDOld{ get; set; }
        /// <summary>
        /// Holds default(Ws) until set. That value is 0, which matches neither member.
        /// </summary>
        public static Ws TP_Webservice { get; set; }

        /// <summary>
        /// Writes ListaXSDTmp to lcNomeArquivo in the format Carrega reads, creating or overwriting
        /// the file. It returns true on success and never returns false. A null entry, or a null
        /// URI, File or TagIDAssinatura reaching Trim, ends in the catch block, which shows a
        /// message and rethrows.
        /// </summary>
        public static bool Gravar(bool lMensagem, string lcNomeArquivo, List<Base.SchemaXML> ListaXSDTmp)
        {
            try
            {
                // No WriteStartDocument call is made, so no XML declaration is written and the
                // output begins at the Config element. The writer's default formatting puts the
                // whole document on one line.
                XmlTextWriter writer = new XmlTextWriter(lcNomeArquivo, System.Text.Encoding.UTF8);
                // Nesting is Config, then ListSchemas, then one Schemas element per entry. Carrega
                // only needs a Config element to exist and then finds Schemas elements by tag name
                // anywhere in the document.
                writer.WriteStartElement("Config");

                writer.WriteStartElement("ListSchemas");

                // An empty list still gives a readable file with an empty ListSchemas. Carrega
                // reads that back as an empty list.
                foreach (Base.SchemaXML item in ListaXSDTmp)
                {
                    // One Schemas element per entry, in list order, so Carrega rebuilds the list
                    // in the same order.
                    writer.WriteStartElement("Schemas");
                    // Carrega parses this text with Convert.ToInt32. It must therefore come out as
                    // a plain integer such as 2200, or the file will not load again.
                    writer.WriteElementString("Evento", item.Evento.ToString().Trim());
                    // Each value is trimmed here and trimmed again when read. A value of "  evtCAT
                    // " is stored and reloaded as "evtCAT".
                    writer.WriteElementString("URI", item.URI.Trim());
                    writer.WriteElementString("File", item.File.Trim());
                    writer.WriteElementString("TagIDAssinatura", item.TagIDAssinatura.Trim());
                    // Ends this entry's Schemas element before the next entry starts, so the
                    // children never nest across entries.
                    writer.WriteEndElement();
                }

                // Closes ListSchemas. The call below closes Config, and their order mirrors the
                // two starts above.
                writer.WriteEndElement();

                writer.WriteEndElement();
                // Close flushes the buffered output and releases the file. On the success path
                // nothing reaches disk until this runs.
                writer.Close();

                return true;
            }
            catch (Exception)
            {
                // Shown for any failure in the try block, whether the file could not be created or
                // an entry could not be written. The message names the file.
                System.Windows.Forms.MessageBox.Show("Falha ao criar o arquivo " + lcNomeArquivo + " do eSocial.");
                // The bare rethrow keeps the original exception and stack trace. Callers such as
                // Carrega therefore still receive the failure after the message box closes.
                throw;
            }
        }

        /// <summary>
        /// Fills ListaXSD when lnTipo is 1 and ListaXSDOld for any other value. An existing
        /// ArquivoXml is parsed. A missing one is replaced by the built-in table for that layout,
        /// which is then saved. Exceptions from loading, number parsing or saving are not caught
        /// here and reach the caller.
        /// </summary>
        public static void Carrega(string ArquivoXml, int lnTipo)
        {
            // Only existence is checked. A file that is present but unreadable or malformed throws
            // from Load below.
            if (System.IO.File.Exists(ArquivoXml))
            {
                XmlDocument xDoc = new XmlDocument();
                // Load throws XmlException on a file that is not well-formed. This happens
                // before either list is touched, so the previous lists survive a bad file.
                xDoc.Load(ArquivoXml);
                // If the document has no Config element, the loop body never runs. The selected
                // list then keeps whatever it held before, including null.
                XmlNodeList xNodeList = xDoc.GetElementsByTagName("Config");
                // GetElementsByTagName returns only elements, so the XmlElement cast in this
                // foreach always succeeds.
                foreach (XmlElement xmlElement in xNodeList)
                {
                    // The search covers the whole document, not just this Config element. With
                    // several Config elements, each pass rebuilds the list from every Schemas
                    // element, and the last pass leaves that same result.
                    XmlNodeList xNodeListSchemas = xDoc.GetElementsByTagName("Schemas");
                    // The list is replaced by a new instance rather than cleared. A caller still
                    // holding the previous list keeps its old entries.
                    if (lnTipo == 1)
                    {
                        ListaXSD = null;
                        ListaXSD = new List<Base.SchemaXML>();
                    }
                    else
                    {
                        ListaXSDOld = null;
                        ListaXSDOld = new List<Base.SchemaXML>();
                    }
                    // Entries keep document order and are not merged. Two Schemas elements with
                    // the same Evento number both end up in the list.
                    foreach (XmlElement item in xNodeListSchemas)
                    {
                        // Absent children fall back to empty strings. An empty URI, File or
                        // TagIDAssinatura is stored as is. An empty or non-numeric Evento,
                        // however, makes Convert.ToInt32 throw FormatException. The new list then
                        // holds only the entries read before it.
                        string lcEvento = "", lcURI = "", lcFile = "", lcTagIDAssinatura = "";
                        // Example: an Evento element whose text is " 2200 " is trimmed to "2200"
                        // and converted to 2200.
                        if (item.GetElementsByTagName("Evento").Count > 0) { lcEvento = item["Evento"].InnerText.Trim(); }
                        // The indexer returns the first direct child with that name, so a repeated
                        // child element is ignored after the first.
                        if (item.GetElementsByTagName("URI").Count > 0) { lcURI = item["URI"].InnerText.Trim(); }
                        if (item.GetElementsByTagName("File").Count > 0) { lcFile = item["File"].InnerText.Trim(); }
                        if (item.GetElementsByTagName("TagIDAssinatura").Count > 0) { lcTagIDAssinatura = item["TagIDAssinatura"].InnerText.Trim(); }
                        // Repeats the lnTipo test, so each entry goes into the list created for
                        // this pass.
                        if (lnTipo == 1)
                            ListaXSD.Add(new Base.SchemaXML(Convert.ToInt32(lcEvento), lcURI, lcFile, lcTagIDAssinatura));
                        else
                            ListaXSDOld.Add(new Base.SchemaXML(Convert.ToInt32(lcEvento), lcURI, lcFile, lcTagIDAssinatura));

                    }
                }


            }
            else
            {
                // No settings file: the same lnTipo test picks which default table to build.
                if (lnTipo == 1)
                {
                    // Current-layout defaults. Each entry pairs an event number with its namespace
                    // URI (suffix v_S_01_03_00), a relative schema path under XSD\eSocial\vs1.03
                    // and a TagIDAssinatura equal to the event's root element name. For example,
                    // 2200 pairs with evtAdmissao.
                    ListaXSD = new List<Base.SchemaXML>();
                    ListaXSD.Add(new Base.SchemaXML(1000, "http://www.esocial.gov.br/schema/evt/evtInfoEmpregador/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtInfoEmpregador.xsd", "evtInfoEmpregador"));
                    ListaXSD.Add(new Base.SchemaXML(1005, "http://www.esocial.gov.br/schema/evt/evtTabEstab/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtTabEstab.xsd", "evtTabEstab"));
                    ListaXSD.Add(new Base.SchemaXML(1010, "http://www.esocial.gov.br/schema/evt/evtTabRubrica/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtTabRubrica.xsd", "evtTabRubrica"));
                    ListaXSD.Add(new Base.SchemaXML(1020, "http://www.esocial.gov.br/schema/evt/evtTabLotacao/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtTabLotacao.xsd", "evtTabLotacao"));
                    ListaXSD.Add(new Base.SchemaXML(1070, "http://www.esocial.gov.br/schema/evt/evtTabProcesso/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtTabProcesso.xsd", "evtTabProcesso"));
                    ListaXSD.Add(new Base.SchemaXML(1200, "http://www.esocial.gov.br/schema/evt/evtRemun/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtRemun.xsd", "evtRemun"));
                    ListaXSD.Add(new Base.SchemaXML(1202, "http://www.esocial.gov.br/schema/evt/evtRmnRPPS/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtRmnRPPS.xsd", "evtRmnRPPS"));
                    ListaXSD.Add(new Base.SchemaXML(1207, "http://www.esocial.gov.br/schema/evt/evtBenPrRP/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtBenPrRP.xsd", "evtBenPrRP"));
                    ListaXSD.Add(new Base.SchemaXML(1210, "http://www.esocial.gov.br/schema/evt/evtPgtos/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtPgtos.xsd", "evtPgtos"));
                    ListaXSD.Add(new Base.SchemaXML(1260, "http://www.esocial.gov.br/schema/evt/evtComProd/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtComProd.xsd", "evtComProd"));
                    ListaXSD.Add(new Base.SchemaXML(1270, "http://www.esocial.gov.br/schema/evt/evtContratAvNP/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtContratAvNP.xsd", "evtContratAvNP"));
                    ListaXSD.Add(new Base.SchemaXML(1280, "http://www.esocial.gov.br/schema/evt/evtInfoComplPer/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtInfoComplPer.xsd", "evtInfoComplPer"));
                    ListaXSD.Add(new Base.SchemaXML(1298, "http://www.esocial.gov.br/schema/evt/evtReabreEvPer/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtReabreEvPer.xsd", "evtReabreEvPer"));
                    ListaXSD.Add(new Base.SchemaXML(1299, "http://www.esocial.gov.br/schema/evt/evtFechaEvPer/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtFechaEvPer.xsd", "evtFechaEvPer"));
                    ListaXSD.Add(new Base.SchemaXML(2190, "http://www.esocial.gov.br/schema/evt/evtAdmPrelim/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtAdmPrelim.xsd", "evtAdmPrelim"));
                    ListaXSD.Add(new Base.SchemaXML(2200, "http://www.esocial.gov.br/schema/evt/evtAdmissao/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtAdmissao.xsd", "evtAdmissao"));
                    ListaXSD.Add(new Base.SchemaXML(2205, "http://www.esocial.gov.br/schema/evt/evtAltCadastral/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtAltCadastral.xsd", "evtAltCadastral"));
                    ListaXSD.Add(new Base.SchemaXML(2206, "http://www.esocial.gov.br/schema/evt/evtAltContratual/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtAltContratual.xsd", "evtAltContratual"));
                    ListaXSD.Add(new Base.SchemaXML(2210, "http://www.esocial.gov.br/schema/evt/evtCAT/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtCAT.xsd", "evtCAT"));
                    ListaXSD.Add(new Base.SchemaXML(2220, "http://www.esocial.gov.br/schema/evt/evtMonit/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtMonit.xsd", "evtMonit"));
                    ListaXSD.Add(new Base.SchemaXML(2221, "http://www.esocial.gov.br/schema/evt/evtToxic/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtToxic.xsd", "evtToxic"));
                    ListaXSD.Add(new Base.SchemaXML(2230, "http://www.esocial.gov.br/schema/evt/evtAfastTemp/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtAfastTemp.xsd", "evtAfastTemp"));
                    ListaXSD.Add(new Base.SchemaXML(2231, "http://www.esocial.gov.br/schema/evt/evtCessao/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtCessao.xsd", "evtCessao"));
                    ListaXSD.Add(new Base.SchemaXML(2240, "http://www.esocial.gov.br/schema/evt/evtExpRisco/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtExpRisco.xsd", "evtExpRisco"));
                    ListaXSD.Add(new Base.SchemaXML(2298, "http://www.esocial.gov.br/schema/evt/evtReintegr/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtReintegr.xsd", "evtReintegr"));
                    ListaXSD.Add(new Base.SchemaXML(2299, "http://www.esocial.gov.br/schema/evt/evtDeslig/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtDeslig.xsd", "evtDeslig"));
                    ListaXSD.Add(new Base.SchemaXML(2300, "http://www.esocial.gov.br/schema/evt/evtTSVInicio/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtTSVInicio.xsd", "evtTSVInicio"));
                    ListaXSD.Add(new Base.SchemaXML(2306, "http://www.esocial.gov.br/schema/evt/evtTSVAltContr/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtTSVAltContr.xsd", "evtTSVAltContr"));
                    ListaXSD.Add(new Base.SchemaXML(2399, "http://www.esocial.gov.br/schema/evt/evtTSVTermino/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtTSVTermino.xsd", "evtTSVTermino"));
                    ListaXSD.Add(new Base.SchemaXML(2400, "http://www.esocial.gov.br/schema/evt/evtCdBenefIn/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtCdBenefIn.xsd", "evtCdBenefIn"));
                    ListaXSD.Add(new Base.SchemaXML(2405, "http://www.esocial.gov.br/schema/evt/evtCdBenefAlt/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtCdBenefAlt.xsd", "evtCdBenefAlt"));
                    ListaXSD.Add(new Base.SchemaXML(2410, "http://www.esocial.gov.br/schema/evt/evtCdBenIn/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtCdBenIn.xsd", "evtCdBenIn"));
                    ListaXSD.Add(new Base.SchemaXML(2416, "http://www.esocial.gov.br/schema/evt/evtCdBenAlt/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtCdBenAlt.xsd", "evtCdBenAlt"));
                    ListaXSD.Add(new Base.SchemaXML(2418, "http://www.esocial.gov.br/schema/evt/evtReativBen/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtReativBen.xsd", "evtReativBen"));
                    ListaXSD.Add(new Base.SchemaXML(2420, "http://www.esocial.gov.br/schema/evt/evtCdBenTerm/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtCdBenTerm.xsd", "evtCdBenTerm"));
                    ListaXSD.Add(new Base.SchemaXML(2500, "http://www.esocial.gov.br/schema/evt/evtProcTrab/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtProcTrab.xsd", "evtProcTrab"));
                    ListaXSD.Add(new Base.SchemaXML(2501, "http://www.esocial.gov.br/schema/evt/evtContProc/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtContProc.xsd", "evtContProc"));
                    // 3000 is followed directly by 5001. The table lists 46 event numbers in
                    // ascending order before the signature entry.
                    ListaXSD.Add(new Base.SchemaXML(3000, "http://www.esocial.gov.br/schema/evt/evtExclusao/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtExclusao.xsd", "evtExclusao"));
                    ListaXSD.Add(new Base.SchemaXML(5001, "http://www.esocial.gov.br/schema/evt/evtBasesTrab/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtBasesTrab.xsd", "evtBasesTrab"));
                    ListaXSD.Add(new Base.SchemaXML(5002, "http://www.esocial.gov.br/schema/evt/evtIrrfBenef/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtIrrfBenef.xsd", "evtIrrfBenef"));
                    ListaXSD.Add(new Base.SchemaXML(5003, "http://www.esocial.gov.br/schema/evt/evtBasesFGTS/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtBasesFGTS.xsd", "evtBasesFGTS"));
                    ListaXSD.Add(new Base.SchemaXML(5011, "http://www.esocial.gov.br/schema/evt/evtCS/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtCS.xsd", "evtCS"));
                    ListaXSD.Add(new Base.SchemaXML(5012, "http://www.esocial.gov.br/schema/evt/evtIrrf/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtIrrf.xsd", "evtIrrf"));
                    ListaXSD.Add(new Base.SchemaXML(5013, "http://www.esocial.gov.br/schema/evt/evtFGTS/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtFGTS.xsd", "evtFGTS"));
                    ListaXSD.Add(new Base.SchemaXML(5501, "http://www.esocial.gov.br/schema/evt/evtTribProcTrab/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtTribProcTrab.xsd", "evtTribProcTrab"));
                    ListaXSD.Add(new Base.SchemaXML(8299, "http://www.esocial.gov.br/schema/evt/evtBaixa/v_S_01_03_00", "XSD\\eSocial\\vs1.03\\evtBaixa.xsd", "evtBaixa"));
                    // Event number 0 matches no Evento member. This entry carries the XML digital
                    // signature namespace and its schema file under XSD\Assinatura, with an empty
                    // TagIDAssinatura.
                    ListaXSD.Add(new Base.SchemaXML(0, "http://www.w3.org/2000/09/xmldsig#", "XSD\\Assinatura\\xmldsig-core-schema.xsd", ""));
                    // Saves the defaults under the fixed relative name eSocial.xml, resolved
                    // against the current directory, whatever ArquivoXml was. A later Carrega with
                    // lnTipo 1 reads this file only when ArquivoXml names that same file. If
                    // saving fails, the message box shows and the exception leaves Carrega with
                    // ListaXSD already filled.
                    Configuracao.Gravar(false, "eSocial.xml", ListaXSD);
                }
                else
                {
                    // Previous-layout defaults. These have the same event numbers, root names and
                    // order as the lnTipo 1 table, but every URI ends in v_S_01_02_00 and every
                    // path points under XSD\eSocial\vs1.02.
                    ListaXSDOld = new List<Base.SchemaXML>();
                    ListaXSDOld.Add(new Base.SchemaXML(1000, "http://www.esocial.gov.br/schema/evt/evtInfoEmpregador/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtInfoEmpregador.xsd", "evtInfoEmpregador"));
                    ListaXSDOld.Add(new Base.SchemaXML(1005, "http://www.esocial.gov.br/schema/evt/evtTabEstab/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtTabEstab.xsd", "evtTabEstab"));
                    ListaXSDOld.Add(new Base.SchemaXML(1010, "http://www.esocial.gov.br/schema/evt/evtTabRubrica/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtTabRubrica.xsd", "evtTabRubrica"));
                    ListaXSDOld.Add(new Base.SchemaXML(1020, "http://www.esocial.gov.br/schema/evt/evtTabLotacao/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtTabLotacao.xsd", "evtTabLotacao"));
                    ListaXSDOld.Add(new Base.SchemaXML(1070, "http://www.esocial.gov.br/schema/evt/evtTabProcesso/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtTabProcesso.xsd", "evtTabProcesso"));
                    ListaXSDOld.Add(new Base.SchemaXML(1200, "http://www.esocial.gov.br/schema/evt/evtRemun/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtRemun.xsd", "evtRemun"));
                    ListaXSDOld.Add(new Base.SchemaXML(1202, "http://www.esocial.gov.br/schema/evt/evtRmnRPPS/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtRmnRPPS.xsd", "evtRmnRPPS"));
                    ListaXSDOld.Add(new Base.SchemaXML(1207, "http://www.esocial.gov.br/schema/evt/evtBenPrRP/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtBenPrRP.xsd", "evtBenPrRP"));
                    ListaXSDOld.Add(new Base.SchemaXML(1210, "http://www.esocial.gov.br/schema/evt/evtPgtos/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtPgtos.xsd", "evtPgtos"));
                    ListaXSDOld.Add(new Base.SchemaXML(1260, "http://www.esocial.gov.br/schema/evt/evtComProd/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtComProd.xsd", "evtComProd"));
                    ListaXSDOld.Add(new Base.SchemaXML(1270, "http://www.esocial.gov.br/schema/evt/evtContratAvNP/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtContratAvNP.xsd", "evtContratAvNP"));
                    ListaXSDOld.Add(new Base.SchemaXML(1280, "http://www.esocial.gov.br/schema/evt/evtInfoComplPer/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtInfoComplPer.xsd", "evtInfoComplPer"));
                    ListaXSDOld.Add(new Base.SchemaXML(1298, "http://www.esocial.gov.br/schema/evt/evtReabreEvPer/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtReabreEvPer.xsd", "evtReabreEvPer"));
                    ListaXSDOld.Add(new Base.SchemaXML(1299, "http://www.esocial.gov.br/schema/evt/evtFechaEvPer/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtFechaEvPer.xsd", "evtFechaEvPer"));
                    ListaXSDOld.Add(new Base.SchemaXML(2190, "http://www.esocial.gov.br/schema/evt/evtAdmPrelim/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtAdmPrelim.xsd", "evtAdmPrelim"));
                    ListaXSDOld.Add(new Base.SchemaXML(2200, "http://www.esocial.gov.br/schema/evt/evtAdmissao/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtAdmissao.xsd", "evtAdmissao"));
                    ListaXSDOld.Add(new Base.SchemaXML(2205, "http://www.esocial.gov.br/schema/evt/evtAltCadastral/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtAltCadastral.xsd", "evtAltCadastral"));
                    ListaXSDOld.Add(new Base.SchemaXML(2206, "http://www.esocial.gov.br/schema/evt/evtAltContratual/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtAltContratual.xsd", "evtAltContratual"));
                    ListaXSDOld.Add(new Base.SchemaXML(2210, "http://www.esocial.gov.br/schema/evt/evtCAT/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtCAT.xsd", "evtCAT"));
                    ListaXSDOld.Add(new Base.SchemaXML(2220, "http://www.esocial.gov.br/schema/evt/evtMonit/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtMonit.xsd", "evtMonit"));
                    ListaXSDOld.Add(new Base.SchemaXML(2221, "http://www.esocial.gov.br/schema/evt/evtToxic/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtToxic.xsd", "evtToxic"));
                    ListaXSDOld.Add(new Base.SchemaXML(2230, "http://www.esocial.gov.br/schema/evt/evtAfastTemp/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtAfastTemp.xsd", "evtAfastTemp"));
                    ListaXSDOld.Add(new Base.SchemaXML(2231, "http://www.esocial.gov.br/schema/evt/evtCessao/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtCessao.xsd", "evtCessao"));
                    ListaXSDOld.Add(new Base.SchemaXML(2240, "http://www.esocial.gov.br/schema/evt/evtExpRisco/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtExpRisco.xsd", "evtExpRisco"));
                    ListaXSDOld.Add(new Base.SchemaXML(2298, "http://www.esocial.gov.br/schema/evt/evtReintegr/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtReintegr.xsd", "evtReintegr"));
                    ListaXSDOld.Add(new Base.SchemaXML(2299, "http://www.esocial.gov.br/schema/evt/evtDeslig/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtDeslig.xsd", "evtDeslig"));
                    ListaXSDOld.Add(new Base.SchemaXML(2300, "http://www.esocial.gov.br/schema/evt/evtTSVInicio/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtTSVInicio.xsd", "evtTSVInicio"));
                    ListaXSDOld.Add(new Base.SchemaXML(2306, "http://www.esocial.gov.br/schema/evt/evtTSVAltContr/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtTSVAltContr.xsd", "evtTSVAltContr"));
                    ListaXSDOld.Add(new Base.SchemaXML(2399, "http://www.esocial.gov.br/schema/evt/evtTSVTermino/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtTSVTermino.xsd", "evtTSVTermino"));
                    ListaXSDOld.Add(new Base.SchemaXML(2400, "http://www.esocial.gov.br/schema/evt/evtCdBenefIn/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtCdBenefIn.xsd", "evtCdBenefIn"));
                    ListaXSDOld.Add(new Base.SchemaXML(2405, "http://www.esocial.gov.br/schema/evt/evtCdBenefAlt/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtCdBenefAlt.xsd", "evtCdBenefAlt"));
                    ListaXSDOld.Add(new Base.SchemaXML(2410, "http://www.esocial.gov.br/schema/evt/evtCdBenIn/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtCdBenIn.xsd", "evtCdBenIn"));
                    ListaXSDOld.Add(new Base.SchemaXML(2416, "http://www.esocial.gov.br/schema/evt/evtCdBenAlt/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtCdBenAlt.xsd", "evtCdBenAlt"));
                    ListaXSDOld.Add(new Base.SchemaXML(2418, "http://www.esocial.gov.br/schema/evt/evtReativBen/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtReativBen.xsd", "evtReativBen"));
                    ListaXSDOld.Add(new Base.SchemaXML(2420, "http://www.esocial.gov.br/schema/evt/evtCdBenTerm/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtCdBenTerm.xsd", "evtCdBenTerm"));
                    ListaXSDOld.Add(new Base.SchemaXML(2500, "http://www.esocial.gov.br/schema/evt/evtProcTrab/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtProcTrab.xsd", "evtProcTrab"));
                    ListaXSDOld.Add(new Base.SchemaXML(2501, "http://www.esocial.gov.br/schema/evt/evtContProc/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtContProc.xsd", "evtContProc"));
                    ListaXSDOld.Add(new Base.SchemaXML(3000, "http://www.esocial.gov.br/schema/evt/evtExclusao/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtExclusao.xsd", "evtExclusao"));
                    ListaXSDOld.Add(new Base.SchemaXML(5001, "http://www.esocial.gov.br/schema/evt/evtBasesTrab/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtBasesTrab.xsd", "evtBasesTrab"));
                    ListaXSDOld.Add(new Base.SchemaXML(5002, "http://www.esocial.gov.br/schema/evt/evtIrrfBenef/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtIrrfBenef.xsd", "evtIrrfBenef"));
                    ListaXSDOld.Add(new Base.SchemaXML(5003, "http://www.esocial.gov.br/schema/evt/evtBasesFGTS/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtBasesFGTS.xsd", "evtBasesFGTS"));
                    ListaXSDOld.Add(new Base.SchemaXML(5011, "http://www.esocial.gov.br/schema/evt/evtCS/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtCS.xsd", "evtCS"));
                    ListaXSDOld.Add(new Base.SchemaXML(5012, "http://www.esocial.gov.br/schema/evt/evtIrrf/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtIrrf.xsd", "evtIrrf"));
                    ListaXSDOld.Add(new Base.SchemaXML(5013, "http://www.esocial.gov.br/schema/evt/evtFGTS/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtFGTS.xsd", "evtFGTS"));
                    ListaXSDOld.Add(new Base.SchemaXML(5501, "http://www.esocial.gov.br/schema/evt/evtTribProcTrab/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtTribProcTrab.xsd", "evtTribProcTrab"));
                    // As in the current-layout table, 8299 is the last event entry before the
                    // signature schema.
                    ListaXSDOld.Add(new Base.SchemaXML(8299, "http://www.esocial.gov.br/schema/evt/evtBaixa/v_S_01_02_00", "XSD\\eSocial\\vs1.02\\evtBaixa.xsd", "evtBaixa"));
                    // The signature schema entry is identical in both tables, so both layouts
                    // validate signatures against the same file.
                    ListaXSDOld.Add(new Base.SchemaXML(0, "http://www.w3.org/2000/09/xmldsig#", "XSD\\Assinatura\\xmldsig-core-schema.xsd", ""));
                    // Saved as eSocialOld.xml, so the two layouts never overwrite each other's
                    // file. The fixed-name rule and the message-then-rethrow behaviour of the
                    // lnTipo 1 branch apply here too.
                    Configuracao.Gravar(false, "eSocialOld.xml", ListaXSDOld);
                }

            }
        }


    }
}
