/*
 * Checks how Retorno reads the eSocial answers and the totalizer events S5001, S5002 and S5003
 * into its string fields, its lstOcorrencia list and pipe-separated tables. Each test passes a
 * hand-written XML string and compares every field or table, with the expected tables built by
 * Tabela, so line ends follow Environment.NewLine. Readings that fail must show exactly one
 * MessageBox and return false; Mensagem.Fecha closes those boxes from another thread and counts
 * them. Samples with a namespace and samples without one are both read.
 */
using System;
using System.Linq;
using Xunit;

namespace eSocial.Tests
{
    public class RetornoTests
    {
        /// <summary>
        /// Ends every line, the header included, with Environment.NewLine: Tabela("a|b", "1|2|")
        /// gives "a|b" + NewLine + "1|2|" + NewLine. Data rows carry a closing "|" after their last
        /// field and the header does not, which is the layout Retorno writes.
        /// </summary>
        static string Tabela(params string[] lxLinhas) => string.Concat(lxLinhas.Select(lcLinha => lcLinha + Environment.NewLine));

        /// <summary>Each reading shows one MessageBox and returns false.</summary>
        static void ConfereMensagemEFalso(Func<bool>[] lxLeituras)
        {
            foreach (Func<bool> lxLeitura in lxLeituras)
            {
                // llLido starts as true, so the check passes only when the reading ran to its end
                // and returned false.
                bool llLido = true;
                Assert.Equal(1, Mensagem.Fecha(() => llLido = lxLeitura()));
                Assert.False(llLido);
            }
        }

        /// <summary>
        /// One ocorrência is reused by several samples. Codigo 142 must come back as the int 142,
        /// and tipo 1 as the Int16 1.
        /// </summary>
        const string lcOcorrencia = "<ocorrencias><ocorrencia><codigo>142</codigo><descricao>Lote inválido</descricao><tipo>1</tipo><localizacao>/eSocial/envioLoteEventos</localizacao></ocorrencia></ocorrencias>";

        [Fact]
        public void RecepcaoEvento_LoteRecebido_LeStatusEProtocolo()
        {
            var lxRetorno = new Retorno();

            // Spaces around descResposta are trimmed, so " Lote recebido com sucesso. " becomes
            // "Lote recebido com sucesso.". Meanwhile dhRecepcao, the application version and the
            // protocol are kept as text. No ocorrências gives an empty list, not null.
            Assert.True(lxRetorno.RecepcaoEvento("<eSocial xmlns='http://www.esocial.gov.br/schema/lote/eventos/envio/retornoEnvio/v1_1_0'><retornoEnvioLoteEventos>" +
                "<status><cdResposta>201</cdResposta><descResposta> Lote recebido com sucesso. </descResposta></status>" +
                "<dadosRecepcaoLote><dhRecepcao>2026-12-13T10:00:00</dhRecepcao><versaoAplicativoRecepcao>1.5</versaoAplicativoRecepcao><protocoloEnvio>1.2.202612.0000001</protocoloEnvio></dadosRecepcaoLote>" +
                "</retornoEnvioLoteEventos></eSocial>"));

            Assert.Equal("201", lxRetorno.lxRecepcaoCDResposta);
            Assert.Equal("Lote recebido com sucesso.", lxRetorno.lxRecepcaodescResposta);
            Assert.Equal("2026-12-13T10:00:00", lxRetorno.lxRecepcaoDateTime);
            Assert.Equal("1.5", lxRetorno.lxRecepcaoAPP);
            Assert.Equal("1.2.202612.0000001", lxRetorno.lxRecepcaoProtocolo);
            Assert.Empty(lxRetorno.lstOcorrencia);
        }

        [Fact]
        public void RecepcaoEvento_LoteRecusado_LeAsOcorrencias()
        {
            var lxRetorno = new Retorno();

            // A refused lote has a status and ocorrências but no dadosRecepcaoLote. The protocol
            // therefore stays "", and the single ocorrência is read from inside status.
            Assert.True(lxRetorno.RecepcaoEvento("<eSocial><retornoEnvioLoteEventos><status><cdResposta>401</cdResposta><descResposta>Lote incorreto</descResposta>" +
                lcOcorrencia + "</status></retornoEnvioLoteEventos></eSocial>"));

            Assert.Equal("401", lxRetorno.lxRecepcaoCDResposta);
            Assert.Equal("", lxRetorno.lxRecepcaoProtocolo);
            var lxOcorrencia = lxRetorno.lstOcorrencia.Single();
            Assert.Equal(142, lxOcorrencia.Codigo);
            Assert.Equal("Lote inválido", lxOcorrencia.Descricao);
            Assert.Equal((short)1, lxOcorrencia.Tipo);
            Assert.Equal("/eSocial/envioLoteEventos", lxOcorrencia.Localizacao);
        }

        [Fact]
        public void ProcessamentoLote_ComProcessamento_LeProcessamentoOcorrenciasERecibo()
        {
            var lxRetorno = new Retorno();

            // The lote's status says 201 but the expected cdResposta is 202. The lxProcessamento
            // fields take the values of the event's processamento, not of the lote's status, and
            // its ocorrência, recibo and hash are read too.
            Assert.True(lxRetorno.ProcessamentoLote("<eSocial><retornoProcessamentoLoteEventos><status><cdResposta>201</cdResposta><descResposta>Lote processado</descResposta></status>" +
                "<retornoEventos><evento Id='ID1'><retornoEvento><eSocial><retornoEvento Id='ID1'><processamento><cdResposta>202</cdResposta><descResposta>Com advertência</descResposta>" +
                "<versaoAppProcessamento>2.0</versaoAppProcessamento><dhProcessamento>2026-12-13T10:05:00</dhProcessamento>" + lcOcorrencia + "</processamento>" +
                "<recibo><nrRecibo>1.1.0000000000000000001</nrRecibo><hash>q83vEjRWeJA=</hash></recibo></retornoEvento></eSocial></retornoEvento></evento></retornoEventos>" +
                "</retornoProcessamentoLoteEventos></eSocial>"));

            Assert.Equal("202", lxRetorno.lxProcessamentoCDResposta);
            Assert.Equal("Com advertência", lxRetorno.lxProcessamentodescResposta);
            Assert.Equal("2.0", lxRetorno.lxProcessamentoAPP);
            Assert.Equal("2026-12-13T10:05:00", lxRetorno.lxProcessamentoDateTime);
            Assert.Equal("1.1.0000000000000000001", lxRetorno.lxProcessamentoRecibo);
            Assert.Equal("q83vEjRWeJA=", lxRetorno.lxProcessamentoHASH);
            Assert.Equal(142, lxRetorno.lstOcorrencia.Single().Codigo);
        }

        [Fact]
        public void ProcessamentoLote_SoStatus_LeSoOUltimoStatus()
        {
            var lxRetorno = new Retorno();

            // With two status elements and no events, the expected values are those of the last
            // status (101, not 301). Its ocorrência is not expected in lstOcorrencia, and with no
            // recibo element the recibo is an empty string.
            Assert.True(lxRetorno.ProcessamentoLote("<eSocial><retornoProcessamentoLoteEventos><status><cdResposta>301</cdResposta><descResposta>Erro</descResposta></status>" +
                "<status><cdResposta>101</cdResposta><descResposta>Lote aguardando processamento</descResposta>" + lcOcorrencia + "</status></retornoProcessamentoLoteEventos></eSocial>"));

            Assert.Equal("101", lxRetorno.lxProcessamentoCDResposta);
            Assert.Equal("Lote aguardando processamento", lxRetorno.lxProcessamentodescResposta);
            Assert.Equal("", lxRetorno.lxProcessamentoRecibo);
            Assert.Empty(lxRetorno.lstOcorrencia);
        }

        [Fact]
        public void Processamento5001_MontaAsTresTabelas()
        {
            // The second infoCategIncid lacks matricula and ind13, so its row keeps those columns
            // empty: "11111111111|1|12345678000190|L1||701||12|50.00|". Each row repeats cpfTrab
            // and the tpInsc, nrInsc and codLotacao of its ideEstabLot. The calcTerc values go to
            // the fourth table, not the first.
            Assert.True(new Retorno().Processamento5001("<tot tipo='S5001'><evtBasesTrab><ideTrabalhador><cpfTrab>11111111111</cpfTrab></ideTrabalhador>" +
                "<infoCpCalc><tpCR>108201</tpCR><vrCpSeg>100.00</vrCpSeg><vrDescSeg>90.00</vrDescSeg></infoCpCalc>" +
                "<infoCp><ideEstabLot><tpInsc>1</tpInsc><nrInsc>12345678000190</nrInsc><codLotacao>L1</codLotacao>" +
                "<infoCategIncid><matricula>M1</matricula><codCateg>101</codCateg><infoBaseCS><ind13>0</ind13><tpValor>11</tpValor><valor>1000.00</valor></infoBaseCS>" +
                "<calcTerc><tpCR>121802</tpCR><vrCsSegTerc>58.00</vrCsSegTerc><vrDescTerc>57.00</vrDescTerc></calcTerc></infoCategIncid>" +
                "<infoCategIncid><codCateg>701</codCateg><infoBaseCS><tpValor>12</tpValor><valor>50.00</valor></infoBaseCS></infoCategIncid></ideEstabLot></infoCp></evtBasesTrab></tot>",
                out string lxcpfTrab, out string lxInfoCpCalc, out string lxideEstabLot, out string lxInfoCpCalcTerc));

            Assert.Equal("11111111111", lxcpfTrab);
            // The infoCpCalc table has one row per infoCpCalc, prefixed by cpfTrab, under a header
            // naming every column.
            Assert.Equal(Tabela("cpfTrab|tpCR|vrCpSeg|vrDescSeg", "11111111111|108201|100.00|90.00|"), lxInfoCpCalc);
            Assert.Equal(Tabela("cpfTrab|tpInsc|nrInsc|codLotacao|matricula|codCateg|ind13|tpValor|valor",
                                "11111111111|1|12345678000190|L1|M1|101|0|11|1000.00|",
                                "11111111111|1|12345678000190|L1||701||12|50.00|"), lxideEstabLot);
            Assert.Equal(Tabela("cpfTrab|tpCR|vrCsSegTerc|vrDescTerc", "11111111111|121802|58.00|57.00|"), lxInfoCpCalcTerc);
        }

        [Fact]
        public void Processamento5002_2_5_MontaBasesEIrrf()
        {
            // vrDedDep comes back alone in lxDepend. The basesIrrf and irrf rows each start with
            // cpfTrab and the codCateg of the infoIrrf around them.
            Assert.True(new Retorno().Processamento5002_2_5("<tot tipo='S5002'><evtIrrfBenef><ideTrabalhador><cpfTrab>111</cpfTrab></ideTrabalhador><infoDep><vrDedDep>189.59</vrDedDep></infoDep>" +
                "<infoIrrf><codCateg>101</codCateg><basesIrrf><tpValor>11</tpValor><valor>3000.00</valor></basesIrrf><irrf><tpCR>056107</tpCR><vrIrrfDesc>150.00</vrIrrfDesc></irrf></infoIrrf></evtIrrfBenef></tot>",
                out string lxcpfTrab, out string lxinfoIrrf, out string lxirrf, out string lxDepend));

            Assert.Equal("111", lxcpfTrab);
            Assert.Equal("189.59", lxDepend);
            Assert.Equal(Tabela("cpfTrab|codCateg|tpValor|valor", "111|101|11|3000.00|"), lxinfoIrrf);
            Assert.Equal(Tabela("cpfTrab|codCateg|tpCR|vrIrrfDesc", "111|101|056107|150.00|"), lxirrf);
        }

        [Fact]
        public void Processamento5002_2_5_CadaInfoIrrfLeSoOsSeusIrrf()
        {
            // There are two infoIrrf, each with one irrf. The code 056107 must pair with category
            // 101 and 058806 with 701, so no row takes the codCateg of another infoIrrf or repeats
            // an irrf.
            Assert.True(new Retorno().Processamento5002_2_5("<tot tipo='S5002'><evtIrrfBenef><ideTrabalhador><cpfTrab>111</cpfTrab></ideTrabalhador>" +
                "<infoIrrf><codCateg>101</codCateg><irrf><tpCR>056107</tpCR><vrIrrfDesc>150.00</vrIrrfDesc></irrf></infoIrrf>" +
                "<infoIrrf><codCateg>701</codCateg><irrf><tpCR>058806</tpCR><vrIrrfDesc>20.00</vrIrrfDesc></irrf></infoIrrf></evtIrrfBenef></tot>",
                out string lxcpfTrab, out string lxinfoIrrf, out string lxirrf, out string lxDepend));

            Assert.Equal(Tabela("cpfTrab|codCateg|tpCR|vrIrrfDesc", "111|101|056107|150.00|", "111|701|058806|20.00|"), lxirrf);
        }

        [Fact]
        public void Processamento5002_VS1_0_MontaUmaLinhaPorInfoIR()
        {
            // cpfBenef fills lxcpfTrab, and each infoIR gives one row, so D1 gives two rows. The
            // second dmDev has only ideDmDev, yet its expected row repeats perRef 2026-11, tpPgto
            // 1, dtPgto 2026-12-05 and codCateg 101 from the dmDev before it.
            Assert.True(new Retorno().Processamento5002_VS1_0("<tot tipo='S5002'><evtIrrfBenef><ideTrabalhador><cpfBenef>111</cpfBenef>" +
                "<dmDev><perRef>2026-11</perRef><ideDmDev>D1</ideDmDev><tpPgto>1</tpPgto><dtPgto>2026-12-05</dtPgto><codCateg>101</codCateg>" +
                "<infoIR><tpInfoIR>11</tpInfoIR><valor>3000.00</valor></infoIR><infoIR><tpInfoIR>31</tpInfoIR><valor>150.00</valor></infoIR></dmDev>" +
                "<dmDev><ideDmDev>D2</ideDmDev><infoIR><tpInfoIR>11</tpInfoIR><valor>10.00</valor></infoIR></dmDev></ideTrabalhador></evtIrrfBenef></tot>",
                out string lxcpfTrab, out string lxinfoIrrf));

            Assert.Equal("111", lxcpfTrab);
            Assert.Equal(Tabela("cpfTrab|perRef|ideDmDev|tpPgto|dtPgto|codCateg|tpInfoIR|valor",
                                "111|2026-11|D1|1|2026-12-05|101|11|3000.00|",
                                "111|2026-11|D1|1|2026-12-05|101|31|150.00|",
                                "111|2026-11|D2|1|2026-12-05|101|11|10.00|"), lxinfoIrrf);
        }

        [Fact]
        public void Processamento5003_2_5_MontaAsQuatroTabelas()
        {
            // Four tables come from one infoFGTS. basePerApur rows carry the codLotacao, matricula
            // and codCateg of their ideEstabLot and infoTrabFGTS, and basePerAntE rows add the
            // perRef of their infoBasePerAntE. The two deposit tables come from infoDpsFGTS and
            // have neither a cpf nor a codLotacao column.
            Assert.True(new Retorno().Processamento5003_2_5("<tot tipo='S5003'><evtBasesFGTS><ideTrabalhador><cpfTrab>111</cpfTrab></ideTrabalhador><infoFGTS>" +
                "<ideEstabLot><codLotacao>L1</codLotacao><infoTrabFGTS><matricula>M1</matricula><codCateg>101</codCateg><infoBaseFGTS>" +
                "<basePerApur><tpValor>11</tpValor><remFGTS>3000.00</remFGTS></basePerApur>" +
                "<infoBasePerAntE><perRef>2026-10</perRef><basePerAntE><tpValorE>91</tpValorE><remFGTSE>100.00</remFGTSE></basePerAntE></infoBasePerAntE></infoBaseFGTS></infoTrabFGTS></ideEstabLot>" +
                "<infoDpsFGTS><infoTrabDps><matricula>M2</matricula><codCateg>102</codCateg><dpsPerApur><tpDps>51</tpDps><dpsFGTS>240.00</dpsFGTS></dpsPerApur>" +
                "<infoDpsPerAntE><perRef>2026-09</perRef><dpsPerAntE><tpDpsE>52</tpDpsE><dpsFGTSE>8.00</dpsFGTSE></dpsPerAntE></infoDpsPerAntE></infoTrabDps></infoDpsFGTS></infoFGTS></evtBasesFGTS></tot>",
                out string lxcpfTrab, out string lxBase, out string lxBaseAnt, out string lxDesconto, out string lxDescontoAnt));

            Assert.Equal("111", lxcpfTrab);
            // The first column is headed cpf here, not cpfTrab as in the S5001 and S5002 tables.
            Assert.Equal(Tabela("cpf|codLotacao|matricula|codCateg|tpValor|remFGTS", "111|L1|M1|101|11|3000.00|"), lxBase);
            Assert.Equal(Tabela("cpf|codLotacao|matricula|codCateg|perRef|tpValorE|remFGTSE", "111|L1|M1|101|2026-10|91|100.00|"), lxBaseAnt);
            Assert.Equal(Tabela("matricula|codCateg|tpDps|dpsFGTS", "M2|102|51|240.00|"), lxDesconto);
            Assert.Equal(Tabela("matricula|codCateg|perRef|tpDpsE|dpsFGTSE", "M2|102|2026-09|52|8.00|"), lxDescontoAnt);
        }

        [Fact]
        public void Processamento5003_VS1_0_MontaBasesDoPeriodoEAnteriores()
        {
            // The dtVenc of infoFGTS repeats in every row, and the ideEstab column holds nrInsc
            // (123, 456) and not tpInsc. The second ideEstab's infoTrabFGTS has no codCateg, yet
            // its row expects 101 from the one before. In lxBaseAnt the last column is headed
            // dpsFGTS but holds dpsFGTSE, 8.00.
            Assert.True(new Retorno().Processamento5003_VS1_0("<tot tipo='S5003'><evtBasesFGTS><ideTrabalhador><cpfTrab>111</cpfTrab></ideTrabalhador><infoFGTS><dtVenc>2026-12-07</dtVenc>" +
                "<ideEstab><tpInsc>1</tpInsc><nrInsc>123</nrInsc><ideLotacao><codLotacao>L1</codLotacao><infoTrabFGTS><matricula>M1</matricula><codCateg>101</codCateg><infoBaseFGTS>" +
                "<basePerApur><tpValor>11</tpValor><remFGTS>3000.00</remFGTS><dpsFGTS>240.00</dpsFGTS></basePerApur>" +
                "<infoBasePerAntE><perRef>2026-10</perRef><basePerAntE><tpValorE>91</tpValorE><remFGTSE>100.00</remFGTSE><dpsFGTSE>8.00</dpsFGTSE></basePerAntE></infoBasePerAntE>" +
                "</infoBaseFGTS></infoTrabFGTS></ideLotacao></ideEstab>" +
                "<ideEstab><nrInsc>456</nrInsc><ideLotacao><codLotacao>L2</codLotacao><infoTrabFGTS><matricula>M2</matricula><infoBaseFGTS>" +
                "<basePerApur><tpValor>12</tpValor><remFGTS>50.00</remFGTS><dpsFGTS>4.00</dpsFGTS></basePerApur></infoBaseFGTS></infoTrabFGTS></ideLotacao></ideEstab></infoFGTS></evtBasesFGTS></tot>",
                out string lxcpfTrab, out string lxBase, out string lxBaseAnt));

            Assert.Equal("111", lxcpfTrab);
            Assert.Equal(Tabela("cpf|dtVenc|ideEstab|codLotacao|matricula|codCateg|tpValor|remFGTS|dpsFGTS",
                                "111|2026-12-07|123|L1|M1|101|11|3000.00|240.00|",
                                "111|2026-12-07|456|L2|M2|101|12|50.00|4.00|"), lxBase);
            Assert.Equal(Tabela("cpf|dtVenc|ideEstab|codLotacao|matricula|codCateg|perRef|tpValorE|remFGTSE|dpsFGTS", "111|2026-12-07|123|L1|M1|101|2026-10|91|100.00|8.00|"), lxBaseAnt);
        }

        [Fact]
        public void Processamento5003_VS1_0_CadaInfoTrabFGTSLeSoOsSeusPeriodosAnteriores()
        {
            // M2 has no infoBasePerAntE, so lxBaseAnt keeps only M1's row. Without dtVenc, the
            // second column is empty: "111||123|L1|M1|101|2026-10|91|100.00|8.00|".
            Assert.True(new Retorno().Processamento5003_VS1_0("<tot tipo='S5003'><evtBasesFGTS><ideTrabalhador><cpfTrab>111</cpfTrab></ideTrabalhador><infoFGTS>" +
                "<ideEstab><nrInsc>123</nrInsc><ideLotacao><codLotacao>L1</codLotacao>" +
                "<infoTrabFGTS><matricula>M1</matricula><codCateg>101</codCateg><infoBaseFGTS><infoBasePerAntE><perRef>2026-10</perRef>" +
                "<basePerAntE><tpValorE>91</tpValorE><remFGTSE>100.00</remFGTSE><dpsFGTSE>8.00</dpsFGTSE></basePerAntE></infoBasePerAntE></infoBaseFGTS></infoTrabFGTS>" +
                "<infoTrabFGTS><matricula>M2</matricula><codCateg>101</codCateg></infoTrabFGTS></ideLotacao></ideEstab></infoFGTS></evtBasesFGTS></tot>",
                out string lxcpfTrab, out string lxBase, out string lxBaseAnt));

            Assert.Equal(Tabela("cpf|dtVenc|ideEstab|codLotacao|matricula|codCateg|perRef|tpValorE|remFGTSE|dpsFGTS", "111||123|L1|M1|101|2026-10|91|100.00|8.00|"), lxBaseAnt);
        }

        [Fact]
        public void EntradaVazia_MostraMensagemERetornaFalso()
        {
            var lxRetorno = new Retorno();
            string lx;
            // An empty string, or null for ProcessamentoLote, must give one MessageBox and false
            // for each reader, not an exception.
            Func<bool>[] lxLeituras =
            {
                () => lxRetorno.RecepcaoEvento(""),
                () => lxRetorno.ProcessamentoLote(null),
                () => lxRetorno.Processamento5001("", out lx, out lx, out lx, out lx),
                () => lxRetorno.Processamento5002_2_5("", out lx, out lx, out lx, out lx),
                () => lxRetorno.Processamento5002_VS1_0("", out lx, out lx),
                () => lxRetorno.Processamento5003_2_5("", out lx, out lx, out lx, out lx, out lx),
                () => lxRetorno.Processamento5003_VS1_0("", out lx, out lx, out lx),
            };
            ConfereMensagemEFalso(lxLeituras);
        }

        [Fact]
        public void TotDeOutroEvento_MostraMensagemERetornaFalso()
        {
            var lxRetorno = new Retorno();
            string lx;
            // A well-formed S5011 tot: every reader must refuse a totalizer of another event with
            // one MessageBox and false.
            const string lcOutro = "<tot tipo='S5011'><evtCS><ideTrabalhador><cpfTrab>111</cpfTrab></ideTrabalhador></evtCS></tot>";
            Func<bool>[] lxLeituras =
            {
                () => lxRetorno.Processamento5001(lcOutro, out lx, out lx, out lx, out lx),
                () => lxRetorno.Processamento5002_2_5(lcOutro, out lx, out lx, out lx, out lx),
                () => lxRetorno.Processamento5002_VS1_0(lcOutro, out lx, out lx),
                () => lxRetorno.Processamento5003_2_5(lcOutro, out lx, out lx, out lx, out lx, out lx),
                () => lxRetorno.Processamento5003_VS1_0(lcOutro, out lx, out lx, out lx),
            };
            ConfereMensagemEFalso(lxLeituras);
        }
    }
}
