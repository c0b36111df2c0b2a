/*
 * Parses the XML replies passed in from the eSocial web service calls and the S-5001, S-5002 and
 * S-5003 event XML into plain strings. RecepcaoEvento and ProcessamentoLote store their results in
 * the lxRecepcao* and lxProcessamento* properties, and both append to the same lstOcorrencia list.
 * Nothing here clears that list, so reusing one instance accumulates occurrences across calls. The
 * Processamento5001/5002/5003 methods first compare the first tot element's first attribute with
 * the expected event name. They then flatten nested elements into pipe-separated tables whose
 * first row is a fixed header, marking each line end with {0} until a final string.Format turns
 * every marker into Environment.NewLine. Each method returns false on empty input, and the event
 * parsers also return false on a tot mismatch; malformed XML surfaces as an exception from
 * LoadXml.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using Base;

namespace eSocial
{
  /// <summary>
  /// Only RecepcaoEvento and ProcessamentoLote use instance state. The event parsers work on locals
  /// alone and hand every result back through out parameters, so they can be called on any instance
  /// without disturbing the reply properties.
  /// </summary>
  public class Retorno
  {
    #region "Properties"

    /// <summary>
    /// Filled by both RecepcaoEvento and ProcessamentoLote with one Ocorrencia per ocorrencia
    /// element found. It is only ever appended to, so after several calls it holds the occurrences
    /// of every reply parsed on this instance, in call order.
    /// </summary>
    public List<Ocorrencia> lstOcorrencia;

    /// <summary>
    /// Every reply property holds the trimmed InnerText copied as-is, with no conversion, so codes
    /// and timestamps stay strings. A value the reply does not contain keeps whatever it held
    /// before, which is the empty string set in the constructor.
    /// </summary>
    public string lxRecepcaoCDResposta { get; set; }              // Código da resposta do lote enviado.
    public string lxRecepcaodescResposta { get; set; }            // Descrição da resposta do lote enviado.
    public string lxRecepcaoAPP { get; set; }                     // Versão do aplicativo de recepção.
    public string lxRecepcaoDateTime { get; set; }                // Horário (DateTime) de recepção do lote
    public string lxRecepcaoProtocolo { get; set; }               // Número de protocolo do lote retornado no caso de sucesso no envio para a receita.

    // Dados de consulta do lote.
    public string lxProcessamentoCDResposta { get; set; }         // Código da respota do lote consultado.
    public string lxProcessamentodescResposta { get; set; }       // Descrição da resposta do lote consultado.
    public string lxProcessamentoAPP { get; set; }                // Versão do aplicativo de processamento
    public string lxProcessamentoDateTime { get; set; }           // Horário (DateTime) de produção do lote consultado.
    public string lxProcessamentoRecibo { get; set; }             // Número do recibo do evento processado a ser utilizado futuramente para servir de referência.
    public string lxProcessamentoHASH { get; set; }               // "Impressão digital" do arquivo.

    #endregion

    /// <summary>
    /// Starts every property at the empty string rather than null, so callers can compare or
    /// display them before any reply is parsed. Also creates the list that both reply parsers
    /// append to.
    /// </summary>
    public Retorno()
    {
      lxRecepcaodescResposta = "";
      lxRecepcaoProtocolo = "";
      lxRecepcaoAPP = "";
      lxRecepcaoDateTime = "";
      lxRecepcaoCDResposta = "";

      lxProcessamentodescResposta = "";
      lxProcessamentoDateTime = "";
      lxProcessamentoCDResposta = "";
      lxProcessamentoAPP = "";
      lxProcessamentoRecibo = "";
      lxProcessamentoHASH = "";

      lstOcorrencia = new List<Ocorrencia>();
    }

    /// <summary> Processamento do pacote de recepção do ponto de contato do governo </summary>
    public Boolean RecepcaoEvento(string lxXMLRetornoWS)
    {
      // Recupera o retorno do webserver.
      if (string.IsNullOrEmpty(lxXMLRetornoWS))
      {
        // An empty or null reply shows a modal box and returns false before anything is parsed, so
        // every property and the list keep their previous contents.
        MessageBox.Show("Atenção, parâmetro em branco.");
        return false;
      }

      XmlDocument lxXmlRetorno = new XmlDocument();

      // LoadXml raises XmlException on malformed text. It is not caught here, and since no
      // property has been touched yet, a failed load leaves the object unchanged.
      lxXmlRetorno.LoadXml(lxXMLRetornoWS);

      // Código de resposta do lote.
      foreach (XmlNode lxstatus in lxXmlRetorno.GetElementsByTagName("status"))
      {
        // GetElementsByTagName matches status elements at any depth, in document order. Only the
        // first one is read because the loop ends with break, and a child missing from it leaves
        // the matching property at its old value.
        XmlElement lxstatus2 = (XmlElement)lxstatus;

        // Código da resposta do lote enviado.
        if (lxstatus2.GetElementsByTagName("cdResposta").Count > 0)
        { lxRecepcaoCDResposta = lxstatus2["cdResposta"].InnerText.Trim(); }

        // Descrição da resposta do lote enviado.
        if (lxstatus2.GetElementsByTagName("descResposta").Count > 0)
        { lxRecepcaodescResposta = lxstatus2["descResposta"].InnerText.Trim(); }

        break;
      }

      // Ocorrencia são algum erro ou aviso identificados na validação do lote.
      foreach (XmlNode lOcorrencia in lxXmlRetorno.GetElementsByTagName("ocorrencia"))
      {
        // Defaults used when a child element is missing are 0 for codigo and tipo and empty text
        // for descricao and localizacao. An ocorrencia with no children therefore still yields an
        // entry (0, "", 0, "").
        int lxCodigo = 0; String lxDescricao = ""; Int16 lxTipo = 0; string lxLocalizacao = "";
        XmlElement locorrencia = (XmlElement)lOcorrencia;

        // Convert.ToInt32 throws FormatException for non-numeric text and OverflowException beyond
        // the Int32 range. Nothing here catches either, and occurrences added before the failing
        // one stay in the list.
        if (locorrencia.GetElementsByTagName("codigo").Count > 0)
          lxCodigo = Convert.ToInt32(locorrencia["codigo"].InnerText.Trim());

        if (locorrencia.GetElementsByTagName("descricao").Count > 0)
          lxDescricao = locorrencia["descricao"].InnerText.Trim();

        // tipo is narrowed to Int16, so a value outside -32768..32767 raises OverflowException.
        if (locorrencia.GetElementsByTagName("tipo").Count > 0)
          lxTipo = Convert.ToInt16(locorrencia["tipo"].InnerText.Trim());

        if (locorrencia.GetElementsByTagName("localizacao").Count > 0)
          lxLocalizacao = locorrencia["localizacao"].InnerText.Trim();

        // Every ocorrencia element in the whole document is taken, in document order, with no
        // check for duplicates against entries already in the list.
        lstOcorrencia.Add(new Ocorrencia(lxCodigo, lxDescricao, lxTipo, lxLocalizacao));
      }

      //  Dados da recepção
      foreach (XmlNode lxdadosRecepcaoLote in lxXmlRetorno.GetElementsByTagName("dadosRecepcaoLote"))
      {
        // As with status, only the first dadosRecepcaoLote is read. dhRecepcao is kept as raw
        // text, not converted to a DateTime.
        XmlElement lxdadosRecepcaoLote2 = (XmlElement)lxdadosRecepcaoLote;

        // DateTime de recepção do lote.
        if (lxdadosRecepcaoLote2.GetElementsByTagName("dhRecepcao").Count > 0)
        { lxRecepcaoDateTime = lxdadosRecepcaoLote2["dhRecepcao"].InnerText.Trim(); }

        // Versão do aplicativo de recepção.
        if (lxdadosRecepcaoLote2.GetElementsByTagName("versaoAplicativoRecepcao").Count > 0)
        { lxRecepcaoAPP = lxdadosRecepcaoLote2["versaoAplicativoRecepcao"].InnerText.Trim(); }

        // Número de protocolo do lote retornado no caso de sucesso no envio para a receita.
        if (lxdadosRecepcaoLote2.GetElementsByTagName("protocoloEnvio").Count > 0)
        { lxRecepcaoProtocolo = lxdadosRecepcaoLote2["protocoloEnvio"].InnerText.Trim(); }

        break;
      }

      // True is returned whatever cdResposta holds, so the outcome of the batch has to be judged
      // from the properties and lstOcorrencia, not from this value.
      return true;
    }

    /// <summary> Processamento do pacote de consulta </summary>
    public Boolean ProcessamentoLote(string lxXMLRetornoWS)
    {
      if (string.IsNullOrEmpty(lxXMLRetornoWS))
      {
        // Same empty-input rule as RecepcaoEvento: a modal message, false, and no state changed.
        MessageBox.Show("Atenção, parâmetro em branco.");
        return false;
      }

      XmlDocument lxXmlRetorno = new XmlDocument();

      // A malformed reply throws XmlException from LoadXml before any property is written.
      lxXmlRetorno.LoadXml(lxXMLRetornoWS);

      // Whether any processamento element exists decides between the full query-reply branch and
      // the status-only branch below.
      XmlNodeList lxProcessamento = lxXmlRetorno.GetElementsByTagName("processamento");

      if (lxProcessamento.Count > 0)
      {

        // Resposta quanto ao processamento do lote.
        foreach (XmlNode lxretornoEventos in lxProcessamento)
        {
          // Only the first processamento element is read (the loop ends with break). Each child
          // present overwrites its property, and an absent child leaves the old value in place.
          XmlElement lxretornoEventos2 = (XmlElement)lxretornoEventos;

          // Código de resposta do processamento do lote
          if (lxretornoEventos2.GetElementsByTagName("cdResposta").Count > 0)
          { lxProcessamentoCDResposta = lxretornoEventos2["cdResposta"].InnerText.Trim(); }

          // Descrição da resposta do processamento do lote
          if (lxretornoEventos2.GetElementsByTagName("descResposta").Count > 0)
          { lxProcessamentodescResposta = lxretornoEventos2["descResposta"].InnerText.Trim(); }

          // Versão do aplicativo de processamento
          if (lxretornoEventos2.GetElementsByTagName("versaoAppProcessamento").Count > 0)
          { lxProcessamentoAPP = lxretornoEventos2["versaoAppProcessamento"].InnerText.Trim(); }

          // DateTime de processamento do lote
          if (lxretornoEventos2.GetElementsByTagName("dhProcessamento").Count > 0)
          { lxProcessamentoDateTime = lxretornoEventos2["dhProcessamento"].InnerText.Trim(); }

          // DateTime de processamento do lote
          if (lxretornoEventos2.GetElementsByTagName("dhProcessamento").Count > 0)
          { lxProcessamentoDateTime = lxretornoEventos2["dhProcessamento"].InnerText.Trim(); }

          break;
        }

        // Ocorrencia são algum erro ou aviso identificados na validação do lote.
        XmlNodeList lxXmlocorrenciaList = lxXmlRetorno.GetElementsByTagName("ocorrencia");
        // Occurrences are searched over the whole document, not only inside processamento. They
        // are appended after any left in lstOcorrencia by earlier calls on this instance.
        foreach (XmlNode lxocorrenciaNode in lxXmlocorrenciaList)
        {
          // Same defaults and the same Convert exceptions as in RecepcaoEvento: 0 or empty for
          // missing children, and FormatException or OverflowException for bad numbers.
          int lxCodigo = 0; String lxDescricao = ""; Int16 lxTipo = 0; string lxLocalizacao = "";
          XmlElement lxocorrenciaNode2 = (XmlElement)lxocorrenciaNode;

          if (lxocorrenciaNode2.GetElementsByTagName("codigo").Count > 0)
            lxCodigo = Convert.ToInt32(lxocorrenciaNode2["codigo"].InnerText.Trim());

          if (lxocorrenciaNode2.GetElementsByTagName("descricao").Count > 0)
            lxDescricao = lxocorrenciaNode2["descricao"].InnerText.Trim();

          if (lxocorrenciaNode2.GetElementsByTagName("tipo").Count > 0)
            lxTipo = Convert.ToInt16(lxocorrenciaNode2["tipo"].InnerText.Trim());

          if (lxocorrenciaNode2.GetElementsByTagName("localizacao").Count > 0)
            lxLocalizacao = lxocorrenciaNode2["localizacao"].InnerText.Trim();

          lstOcorrencia.Add(new Ocorrencia(lxCodigo, lxDescricao, lxTipo, lxLocalizacao));
        }

        // Geração do Recibo
        XmlNodeList lxrecibo = lxXmlRetorno.GetElementsByTagName("recibo");
        // Only the first recibo element is read. nrRecibo and hash stay empty when the reply has
        // no recibo.
        foreach (XmlNode lxreciboNode in lxrecibo)
        {

          XmlElement lxreciboNode2 = (XmlElement)lxreciboNode;

          if (lxreciboNode2.GetElementsByTagName("nrRecibo").Count > 0)
          { lxProcessamentoRecibo = lxreciboNode2["nrRecibo"].InnerText.Trim(); }

          if (lxreciboNode2.GetElementsByTagName("hash").Count > 0)
          { lxProcessamentoHASH = lxreciboNode2["hash"].InnerText.Trim(); }

          break;
        }
      }
      else
      {   // somente o status com o motivo da requisição estar errada
        // Without processamento, the status element carries the answer. This loop has no break, so
        // when there are several status elements, each one that has cdResposta overwrites the
        // previous value. With status A then status B, B's values are the ones kept.
        lxProcessamento = lxXmlRetorno.GetElementsByTagName("status");
        foreach (XmlNode lxstatus in lxProcessamento)
        {
          XmlElement lxstatus2 = (XmlElement)lxstatus;
          // Código da respota do lote consultado.
          if (lxstatus2.GetElementsByTagName("cdResposta").Count > 0)
          { lxProcessamentoCDResposta = lxstatus2["cdResposta"].InnerText.Trim(); }

          // Descrição da resposta do lote consultado.
          if (lxstatus2.GetElementsByTagName("descResposta").Count > 0)
          { lxProcessamentodescResposta = lxstatus2["descResposta"].InnerText.Trim(); }
        }
      }
      // Both branches return true once the XML has loaded. The caller reads
      // lxProcessamentoCDResposta to tell which kind of answer arrived.
      return true;
    }

    /// <summary>
    /// Flattens an S-5001 XML into the worker's cpfTrab and three pipe-separated tables. They hold
    /// one row per infoCpCalc, one row per infoBaseCS found under ideEstabLot/infoCategIncid, and
    /// one row per calcTerc. Each table starts with a header row naming its columns.
    /// </summary>
    public Boolean Processamento5001(string lxXMLRetornoWS, out string lxcpfTrab, out string lxInfoCpCalc, out string lxideEstabLot, out string lxInfoCpCalcTerc)
    {
      // C# requires out parameters to be assigned before any return. These empty values are what
      // callers receive when the method returns false.
      lxcpfTrab = "";
      lxInfoCpCalc = "";
      lxideEstabLot = "";
      lxInfoCpCalcTerc = "";

      if (string.IsNullOrEmpty(lxXMLRetornoWS))
      {
        MessageBox.Show("Atenção, parâmetro em branco.");
        return false;
      }

      XmlDocument lxXmlRetorno = new XmlDocument();

      // Scratch documents reused for every ideEstabLot and infoCategIncid. Each LoadXml replaces
      // the previous content, so searches never see an earlier node's children.
      XmlDocument lxinfoCategIncid = new XmlDocument();
      XmlDocument lxinfoBaseCS = new XmlDocument();
      lxXmlRetorno.LoadXml(lxXMLRetornoWS);

      //Verifica se o XML é S-5001
      XmlNodeList lxtot = lxXmlRetorno.GetElementsByTagName("tot");
      // Only the first tot element is checked, through its first attribute. A document with no tot
      // element skips the check entirely and is parsed anyway.
      if (lxtot.Count > 0)
      {
        foreach (XmlNode lxNode in lxtot)
        {
          if (lxNode.Attributes[0].Value != "S5001")
          {
            MessageBox.Show("O XML esta em desconformidade com o padrão do S-5001");
            return false;
          }

          break;
        }
      }

      // cpfTrab comes from the first ideTrabalhador that has one. It is then repeated as the first
      // column of every row in all three tables, and stays empty if none is found.
      lxtot = lxXmlRetorno.GetElementsByTagName("ideTrabalhador");
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("cpfTrab").Count > 0)
          {
            lxcpfTrab = lxNode["cpfTrab"].InnerText.Trim();
            break;
          }
        }
      }

      lxtot = lxXmlRetorno.GetElementsByTagName("infoCpCalc");
      // The accumulated text uses {0} as the line-break marker. The string.Format after the loop
      // turns each marker into Environment.NewLine in one pass.
      lxInfoCpCalc = "cpfTrab|tpCR|vrCpSeg|vrDescSeg{0}";
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          // Each infoCpCalc adds one row of four fields, each followed by a pipe. With cpfTrab
          // 111, tpCR A, vrCpSeg 10.00 and no vrDescSeg, the row is 111|A|10.00||. A missing field
          // leaves an empty slot, which keeps the columns aligned with the header.
          lxInfoCpCalc += lxcpfTrab + "|";
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("tpCR").Count > 0)
          {
            lxInfoCpCalc += lxNode["tpCR"].InnerText.Trim() + "|";
          }
          else
          {
            lxInfoCpCalc += "|";
          }

          if (lxNode.GetElementsByTagName("vrCpSeg").Count > 0)
          {
            lxInfoCpCalc += lxNode["vrCpSeg"].InnerText.Trim() + "|";
          }
          else
          {
            lxInfoCpCalc += "|";
          }

          if (lxNode.GetElementsByTagName("vrDescSeg").Count > 0)
          {
            lxInfoCpCalc += lxNode["vrDescSeg"].InnerText.Trim() + "|{0}";
          }
          else
          {
            lxInfoCpCalc += "|{0}";
          }
        }
      }
      // With no infoCpCalc elements, the result is just the header followed by a line break.
      lxInfoCpCalc = string.Format(lxInfoCpCalc, Environment.NewLine);

      lxtot = lxXmlRetorno.GetElementsByTagName("ideEstabLot");


      // lxidEstabLot holds the prefix for the current ideEstabLot and lxidEstabLot2 the prefix for
      // the current infoCategIncid. Both differ by one letter from the out parameter
      // lxideEstabLot, which accumulates the finished rows.
      string lxidEstabLot = "", lxidEstabLot2 = "";
      lxideEstabLot = "cpfTrab|tpInsc|nrInsc|codLotacao|matricula|codCateg|ind13|tpValor|valor{0}";
      if (lxtot.Count > 0)
      {
        foreach (XmlNode Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("tpInsc").Count > 0)
          {
            // The prefix is reassigned, not appended, for each ideEstabLot, so a row never carries
            // tpInsc, nrInsc or codLotacao from a previous establishment.
            lxidEstabLot = lxcpfTrab + "|" + lxNode["tpInsc"].InnerText.Trim() + "|";
          }
          else
          {
            lxidEstabLot = lxcpfTrab + "||";
          }

          if (lxNode.GetElementsByTagName("nrInsc").Count > 0)
          {
            lxidEstabLot += lxNode["nrInsc"].InnerText.Trim() + "|";
          }
          else
          {
            lxidEstabLot += "|";
          }

          if (lxNode.GetElementsByTagName("codLotacao").Count > 0)
          {
            lxidEstabLot += lxNode["codLotacao"].InnerText.Trim() + "|";
          }
          else
          {
            lxidEstabLot += "|";
          }

          // Wrapping the node's inner XML in a fresh root inside a separate document limits the
          // following infoCategIncid search to this ideEstabLot's own descendants.
          lxinfoCategIncid.LoadXml("<ideEstabLot>" + Node.InnerXml + "</ideEstabLot>");
          XmlNodeList lxinfoCategIncidNodeList = lxinfoCategIncid.GetElementsByTagName("infoCategIncid");

          if (lxinfoCategIncidNodeList.Count > 0)
          {
            foreach (XmlNode Node2 in lxinfoCategIncidNodeList)
            {
              XmlElement lxNode2 = (XmlElement)Node2;
              // lxidEstabLot2 restarts from the establishment prefix for each infoCategIncid, so
              // the matricula and codCateg of one category never leak into the next.
              lxidEstabLot2 = lxidEstabLot;

              if (lxNode2.GetElementsByTagName("matricula").Count > 0)
              {
                lxidEstabLot2 += lxNode2["matricula"].InnerText.Trim() + "|";
              }
              else
              {
                lxidEstabLot2 +="|";
              }

              if (lxNode2.GetElementsByTagName("codCateg").Count > 0)
              {
                lxidEstabLot2 += lxNode2["codCateg"].InnerText.Trim() + "|";
              }
              else
              {
                lxidEstabLot2 += "|";
              }

              // The same wrapping trick scopes the infoBaseCS search to the current
              // infoCategIncid.
              lxinfoBaseCS.LoadXml("<infoCategIncid>" + Node2.InnerXml + "</infoCategIncid>");
              XmlNodeList lxinfoBaseCSNodeList = lxinfoBaseCS.GetElementsByTagName("infoBaseCS");
              if (lxinfoBaseCSNodeList.Count > 0)
              {
                foreach (XmlNode Node3 in lxinfoBaseCSNodeList)
                {
                  XmlElement lxNode3 = (XmlElement)Node3;

                  // A row is emitted only here, once per infoBaseCS, so an ideEstabLot or
                  // infoCategIncid without infoBaseCS contributes nothing. For example, the prefix
                  // 111|1|222|L1| plus matricula M and codCateg 101 gives 111|1|222|L1|M|101|. An
                  // infoBaseCS with ind13 0, tpValor 11 and valor 50.00 then completes the row as
                  // 111|1|222|L1|M|101|0|11|50.00|.
                  lxideEstabLot += lxidEstabLot2;

                  if (lxNode3.GetElementsByTagName("ind13").Count > 0)
                  {
                    lxideEstabLot += lxNode3["ind13"].InnerText.Trim() + "|";
                  }
                  else
                  {
                    lxideEstabLot += "|";
                  }
                  if (lxNode3.GetElementsByTagName("tpValor").Count > 0)
                  {
                    lxideEstabLot += lxNode3["tpValor"].InnerText.Trim() + "|";
                  }
                  else
                  {
                    lxideEstabLot += "|";
                  }
                  if (lxNode3.GetElementsByTagName("valor").Count > 0)
                  {
                    lxideEstabLot += lxNode3["valor"].InnerText.Trim() + "|{0}";
                  }
                  else
                  {
                    lxideEstabLot += "|{0}";
                  }
                }
              }
            }
          }
        }
      }
      // Converts every {0} marker in the accumulated rows into a line break.
      lxideEstabLot = string.Format(lxideEstabLot, Environment.NewLine);

      lxtot = lxXmlRetorno.GetElementsByTagName("calcTerc");
      // Built the same way as infoCpCalc: one row per calcTerc, with cpfTrab first and an empty
      // slot for each missing child.
      lxInfoCpCalcTerc = "cpfTrab|tpCR|vrCsSegTerc|vrDescTerc{0}";
      if (lxtot.Count > 0)
      {
        foreach (XmlNode Node in lxtot)
        {
          lxInfoCpCalcTerc += lxcpfTrab + "|";
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("tpCR").Count > 0)
          {
            lxInfoCpCalcTerc += lxNode["tpCR"].InnerText.Trim() + "|";
          }
          else
          {
            lxInfoCpCalcTerc += "|";
          }

          if (lxNode.GetElementsByTagName("vrCsSegTerc").Count > 0)
          {
            lxInfoCpCalcTerc += lxNode["vrCsSegTerc"].InnerText.Trim() + "|";
          }
          else
          {
            lxInfoCpCalcTerc += "|";
          }

          if (lxNode.GetElementsByTagName("vrDescTerc").Count > 0)
          {
            lxInfoCpCalcTerc += lxNode["vrDescTerc"].InnerText.Trim() + "|{0}";
          }
          else
          {
            lxInfoCpCalcTerc += "|{0}";
          }
        }
      }
      lxInfoCpCalcTerc = string.Format(lxInfoCpCalcTerc, Environment.NewLine);
      return true;
    }

    /// <summary>
    /// Flattens an S-5002 XML in which infoIrrf elements contain basesIrrf and irrf children. It
    /// returns cpfTrab, the first vrDedDep found under infoDep in lxDepend, and two tables whose
    /// rows begin with cpfTrab and codCateg.
    /// </summary>
    public Boolean Processamento5002_2_5(string lxXMLRetornoWS, out string lxcpfTrab, out string lxinfoIrrf, out string lxirrf, out string lxDepend)
    {
      lxcpfTrab = "";
      lxDepend = "";
      lxinfoIrrf = "cpfTrab|codCateg|tpValor|valor{0}";
      lxirrf = "cpfTrab|codCateg|tpCR|vrIrrfDesc{0}";
      // Holds cpfTrab|codCateg| for the infoIrrf being read. It is rebuilt at the start of each
      // infoIrrf and shared by that element's basesIrrf and irrf rows.
      string lxcpfTrabCodCateg = "";

      if (string.IsNullOrEmpty(lxXMLRetornoWS))
      {
        MessageBox.Show("Atenção, parâmetro em branco.");
        return false;
      }

      XmlDocument lxXmlRetorno = new XmlDocument();
      lxXmlRetorno.LoadXml(lxXMLRetornoWS);

      XmlDocument lxinfoIR = new XmlDocument();
      XmlDocument lxbasesIrrf = new XmlDocument();

      //Verifica se o XML é S-5002
      XmlNodeList lxtot = lxXmlRetorno.GetElementsByTagName("tot");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode lxNode in lxtot)
        {
          // The same first-tot, first-attribute check as in Processamento5001, here against S5002.
          if (lxNode.Attributes[0].Value != "S5002")
          {
            MessageBox.Show("O XML esta em desconformidade com o padrão do S-5002");
            return false;
          }

          break;
        }
      }

      // Busca o valor do CPF do trabalhador
      lxtot = lxXmlRetorno.GetElementsByTagName("ideTrabalhador");
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("cpfTrab").Count > 0)
          {
            lxcpfTrab = lxNode["cpfTrab"].InnerText.Trim();
            break;
          }
        }
      }

      // Busca o valor da dedução por dependentes
      lxtot = lxXmlRetorno.GetElementsByTagName("infoDep");
      // lxDepend is a single value, not a table. The first infoDep that has vrDedDep supplies it,
      // and it stays empty when none does.
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("vrDedDep").Count > 0)
          {
            lxDepend = lxNode["vrDedDep"].InnerText.Trim();
            break;
          }
        }
      }

      // Busca o valor de InfoIrrf
      lxtot = lxXmlRetorno.GetElementsByTagName("infoIrrf");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode Node in lxtot)
        {
          lxcpfTrabCodCateg = lxcpfTrab + "|";
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("codCateg").Count > 0)
          {
            // codCateg is read with InnerXml, so any markup or character escapes inside it are
            // copied as written rather than decoded.
            lxcpfTrabCodCateg += lxNode["codCateg"].InnerXml.Trim() + "|";
          }
          else
          {
            lxcpfTrabCodCateg +="|";
          }

          // Loading the inner XML into the scratch document scopes both the basesIrrf and irrf
          // searches to this infoIrrf.
          lxinfoIR.LoadXml("<infoIrrf>" + Node.InnerXml + "</infoIrrf>");
          XmlNodeList lxbasesIrrfNodeList = lxinfoIR.GetElementsByTagName("basesIrrf");

          if (lxbasesIrrfNodeList.Count > 0)
          {
            foreach (object Node2 in lxbasesIrrfNodeList)
            {
              XmlElement lxNode2 = (XmlElement)Node2;
              // Each basesIrrf yields cpfTrab|codCateg|tpValor|valor|. The loop stops at the first
              // basesIrrf lacking tpValor or valor, and later ones in the same infoIrrf are not
              // read.
              lxinfoIrrf += lxcpfTrabCodCateg;

              if (lxNode2.GetElementsByTagName("tpValor").Count <= 0)
                break;
              lxinfoIrrf += lxNode2["tpValor"].InnerText.Trim() + "|";
              if (lxNode2.GetElementsByTagName("valor").Count <= 0)
                break;
              lxinfoIrrf += lxNode2["valor"].InnerText.Trim() + "|{0}";
            }
          }

          // The list variable is reused to hold the irrf elements of the same scratch document, so
          // these rows come from the same infoIrrf as the basesIrrf rows above.
          lxbasesIrrfNodeList = lxinfoIR.GetElementsByTagName("irrf");
          if (lxbasesIrrfNodeList.Count > 0)
          {
            foreach (object Node2 in lxbasesIrrfNodeList)
            {
              XmlElement lxNode2 = (XmlElement)Node2;
              lxirrf += lxcpfTrabCodCateg;

              if (lxNode2.GetElementsByTagName("tpCR").Count <= 0)
                break;
              lxirrf += lxNode2["tpCR"].InnerText.Trim() + "|";
              if (lxNode2.GetElementsByTagName("vrIrrfDesc").Count <= 0)
                break;
              lxirrf += lxNode2["vrIrrfDesc"].InnerText.Trim() + "|{0}";
            }
          }
        }
      }

      // Both tables get their line breaks here. A table with no rows is just its header line.
      lxinfoIrrf =  string.Format(lxinfoIrrf, Environment.NewLine);
      lxirrf = string.Format(lxirrf, Environment.NewLine);
      return true;
    }

    /// <summary>
    /// Flattens an S-5002 XML of the dmDev/infoIR layout into cpfTrab and one table with a row per
    /// infoIR element, each prefixed by the fields of its enclosing dmDev.
    /// </summary>
    public Boolean Processamento5002_VS1_0(string lxXMLRetornoWS, out string lxcpfTrab, out string lxinfoIrrf)
    {
      lxcpfTrab = "";
      lxinfoIrrf = "cpfTrab|perRef|ideDmDev|tpPgto|dtPgto|codCateg|tpInfoIR|valor{0}";
      // These context fields are copied into every infoIR row and are not reset between dmDev
      // elements. A dmDev that lacks, say, perRef reuses the perRef of the previous dmDev.
      string lxideDmDev = "",
             lxperRef = "",
             lxtpPgto = "",
             lxcodCateg = "",
             lxdtPgto = "";

      if (string.IsNullOrEmpty(lxXMLRetornoWS))
      {
        MessageBox.Show("Atenção, parâmetro em branco.");
        return false;
      }

      XmlDocument lxXmlRetorno = new XmlDocument();
      lxXmlRetorno.LoadXml(lxXMLRetornoWS);

      XmlDocument lxdmDev = new XmlDocument();
      XmlDocument lxinfoIR = new XmlDocument();

      //Verifica se o XML é S-5002
      XmlNodeList lxtot = lxXmlRetorno.GetElementsByTagName("tot");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode lxNode in lxtot)
        {
          if (lxNode.Attributes[0].Value != "S5002")
          {
            MessageBox.Show("O XML esta em desconformidade com o padrão do S-5002");
            return false;
          }

          break;
        }
      }

      // Busca o valor do CPF do trabalhador
      lxtot = lxXmlRetorno.GetElementsByTagName("ideTrabalhador");
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          // The value returned through lxcpfTrab is read from cpfBenef in this layout, not from
          // cpfTrab.
          if (lxNode.GetElementsByTagName("cpfBenef").Count > 0)
          {
            lxcpfTrab = lxNode["cpfBenef"].InnerText.Trim();
            break;
          }
        }
      }

      lxtot = lxXmlRetorno.GetElementsByTagName("dmDev");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("perRef").Count > 0)
          {
            // The dmDev fields are read with InnerXml, so character escapes inside them are kept
            // as written.
            lxperRef = lxNode["perRef"].InnerXml.Trim();
          }
          if (lxNode.GetElementsByTagName("ideDmDev").Count > 0)
          {
            lxideDmDev = lxNode["ideDmDev"].InnerXml.Trim();
          }
          if (lxNode.GetElementsByTagName("tpPgto").Count > 0)
          {
            lxtpPgto = lxNode["tpPgto"].InnerXml.Trim();
          }
          if (lxNode.GetElementsByTagName("dtPgto").Count > 0)
          {
            lxdtPgto = lxNode["dtPgto"].InnerXml.Trim();
          }
          if (lxNode.GetElementsByTagName("codCateg").Count > 0)
          {
            lxcodCateg = lxNode["codCateg"].InnerXml.Trim();
          }
          // Wrapping the dmDev content in its own document restricts the infoIR search to this
          // dmDev.
          lxdmDev.LoadXml("<dmDev>" + Node.InnerXml + "</dmDev>");
          XmlNodeList lxinfoIRNodeList = lxdmDev.GetElementsByTagName("infoIR");

          if (lxinfoIRNodeList.Count > 0)
          {
            foreach (object Node2 in lxinfoIRNodeList)
            {
              XmlElement lxNode2 = (XmlElement)Node2;
              // With cpf 111, perRef P, ideDmDev D1, tpPgto 1, dtPgto T and codCateg 101, the
              // prefix is 111|P|D1|1|T|101|. An infoIR with tpInfoIR 11 and valor 9.99 completes
              // it as 111|P|D1|1|T|101|11|9.99|.
              lxinfoIrrf += lxcpfTrab + "|" +
                            lxperRef + "|" +
                            lxideDmDev + "|" +
                            lxtpPgto + "|" +
                            lxdtPgto + "|" +
                            lxcodCateg + "|";
              // The first infoIR lacking tpInfoIR or valor ends the scan of this dmDev; the outer
              // loop then moves on to the next dmDev.
              if (lxNode2.GetElementsByTagName("tpInfoIR").Count <= 0)
                break;
              lxinfoIrrf += lxNode2["tpInfoIR"].InnerText.Trim() + "|";
              if (lxNode2.GetElementsByTagName("valor").Count <= 0)
                break;
              lxinfoIrrf += lxNode2["valor"].InnerText.Trim() + "|{0}";
            }
          }
        }
      }

      // Turns the {0} markers into line breaks.
      lxinfoIrrf = string.Format(lxinfoIrrf, Environment.NewLine);
      return true;
    }

    /// <summary>
    /// Flattens an S-5003 XML into cpfTrab and four tables built from the basePerApur, basePerAntE,
    /// dpsPerApur and dpsPerAntE elements found anywhere in the document.
    /// </summary>
    public Boolean Processamento5003_2_5(string lxXMLRetornoWS, out string lxcpfTrab, out string lxBase, out string lxBaseAnt, out string lxDesconto, out string lxDescontoAnt)
    {
      
      lxcpfTrab = "";
      // The two lxDesconto tables carry no cpf or codLotacao columns, and their rows below match
      // these shorter headers.
      lxBase = "cpf|codLotacao|matricula|codCateg|tpValor|remFGTS{0}";
      lxBaseAnt = "cpf|codLotacao|matricula|codCateg|perRef|tpValorE|remFGTSE{0}";
      lxDesconto = "matricula|codCateg|tpDps|dpsFGTS{0}";
      lxDescontoAnt = "matricula|codCateg|perRef|tpDpsE|dpsFGTSE{0}";
      // Context values shared by all the blocks below. Each block reads them as last set, so the
      // order of the blocks determines which values land in which table.
      string lxmatricula = "",
             lxcodCateg = "",
             lxcodLotacao = "",
             lxperRef = "";

      if (string.IsNullOrEmpty(lxXMLRetornoWS))
      {
        MessageBox.Show("Atenção, parâmetro em branco.");
        return false;
      }

      XmlDocument lxXmlRetorno = new XmlDocument();
      lxXmlRetorno.LoadXml(lxXMLRetornoWS);

      //Verifica se o XML é S-5003
      XmlNodeList lxtot = lxXmlRetorno.GetElementsByTagName("tot");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode lxNode in lxtot)
        {
          if (lxNode.Attributes[0].Value != "S5003")
          {
            MessageBox.Show("O XML esta em desconformidade com o padrão do S-5003");
            return false;
          }

          break;
        }
      }

      // Busca o valor do CPF do trabalhador
      lxtot = lxXmlRetorno.GetElementsByTagName("ideTrabalhador");
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("cpfTrab").Count > 0)
          {
            lxcpfTrab = lxNode["cpfTrab"].InnerText.Trim();
            break;
          }
        }
      }

      // Busca Campo CodLotacao
      lxtot = lxXmlRetorno.GetElementsByTagName("ideEstabLot");
      // codLotacao comes from the first ideEstabLot that has one and is used in every base row.
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("codLotacao").Count > 0)
          {
            lxcodLotacao = lxNode["codLotacao"].InnerText.Trim();
            break;
          }
        }
      }

      // Busca informações do trabalhador FGTS
      lxtot = lxXmlRetorno.GetElementsByTagName("infoTrabFGTS");
      // There is no break on success, so each infoTrabFGTS overwrites matricula and codCateg and
      // the last one in the document supplies them to every basePerApur and basePerAntE row. An
      // infoTrabFGTS without matricula stops the scan.
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("matricula").Count <= 0)
            break;
          lxmatricula = lxNode["matricula"].InnerText.Trim();
          if (lxNode.GetElementsByTagName("codCateg").Count <= 0)
            break;
          lxcodCateg = lxNode["codCateg"].InnerText.Trim();
        }
      }

      lxtot = lxXmlRetorno.GetElementsByTagName("basePerApur");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode Node in lxtot)
        {
          // With cpf 111, codLotacao L1, matricula M and codCateg 101, a basePerApur holding
          // tpValor 11 and remFGTS 80.00 becomes 111|L1|M|101|11|80.00|.
          lxBase += lxcpfTrab + "|" +
                    lxcodLotacao + "|" +
                    lxmatricula + "|" +
                    lxcodCateg + "|";

          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("tpValor").Count <= 0)
            break;
          lxBase += lxNode["tpValor"].InnerText.Trim() + "|";
          if (lxNode.GetElementsByTagName("remFGTS").Count <= 0)
            break;
          lxBase += lxNode["remFGTS"].InnerText.Trim() + "|{0}";
        }
      }

      // Busca informações do trabalhador basePerAntE
      lxtot = lxXmlRetorno.GetElementsByTagName("infoBasePerAntE");
      // perRef comes from the last infoBasePerAntE that has one and is applied to every
      // basePerAntE row, whichever infoBasePerAntE actually contains it.
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("perRef").Count <= 0)
            break;
          lxperRef = lxNode["perRef"].InnerText.Trim();
        }
      }

      lxtot = lxXmlRetorno.GetElementsByTagName("basePerAntE");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode Node in lxtot)
        {
          lxBaseAnt += lxcpfTrab + "|" +
                       lxcodLotacao + "|" +
                       lxmatricula + "|" +
                       lxcodCateg + "|" +
                       lxperRef + "|";
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("tpValorE").Count <= 0)
            break;
          lxBaseAnt += lxNode["tpValorE"].InnerText.Trim() + "|";
          if (lxNode.GetElementsByTagName("remFGTSE").Count <= 0)
            break;
          lxBaseAnt += lxNode["remFGTSE"].InnerText.Trim() + "|{0}";
        }
      }

      //Busca informações do trabalhador FGTS  - infoTrabDps
      lxtot = lxXmlRetorno.GetElementsByTagName("infoTrabDps");
      // These assignments overwrite the matricula and codCateg used by the base tables. Moving
      // this block above the basePerApur or basePerAntE loops would change those rows.
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("matricula").Count <= 0)
            break;
          lxmatricula = lxNode["matricula"].InnerText.Trim();
          if (lxNode.GetElementsByTagName("codCateg").Count <= 0)
            break;
          lxcodCateg = lxNode["codCateg"].InnerText.Trim();
        }
      }

      lxtot = lxXmlRetorno.GetElementsByTagName("dpsPerApur");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode Node in lxtot)
        {
          // Deposit rows start with matricula and codCateg only, matching the lxDesconto header.
          lxDesconto += lxmatricula + "|" +
                        lxcodCateg + "|";

          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("tpDps").Count <= 0)
            break;
          lxDesconto += lxNode["tpDps"].InnerText.Trim() + "|";
          if (lxNode.GetElementsByTagName("dpsFGTS").Count <= 0)
            break;
          lxDesconto += lxNode["dpsFGTS"].InnerText.Trim() + "|{0}";
        }
      }

      // Busca informações do trabalhador DpsPerAntE
      lxtot = lxXmlRetorno.GetElementsByTagName("infoDpsPerAntE");
      // perRef is overwritten again here. From this point it reflects infoDpsPerAntE, which only
      // the dpsPerAntE rows below use.
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("perRef").Count <= 0)
            break;
          lxperRef = lxNode["perRef"].InnerText.Trim();
        }
      }

      lxtot = lxXmlRetorno.GetElementsByTagName("dpsPerAntE");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode Node in lxtot)
        {
          lxDescontoAnt += lxmatricula + "|" +
                           lxcodCateg + "|" +
                           lxperRef + "|";

          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("tpDpsE").Count <= 0)
            break;
          lxDescontoAnt += lxNode["tpDpsE"].InnerText.Trim() + "|";
          if (lxNode.GetElementsByTagName("dpsFGTSE").Count <= 0)
            break;
          lxDescontoAnt += lxNode["dpsFGTSE"].InnerText.Trim() + "|{0}";
        }
      }

      // Each of the four tables gets its line breaks. An empty one is just its header line.
      lxBase = string.Format(lxBase, Environment.NewLine);
      lxBaseAnt = string.Format(lxBaseAnt, Environment.NewLine);
      lxDesconto = string.Format(lxDesconto, Environment.NewLine);
      lxDescontoAnt = string.Format(lxDescontoAnt, Environment.NewLine);
      
      return true;
    }

    /// <summary>
    /// Flattens an S-5003 XML of the nested ideEstab, ideLotacao, infoTrabFGTS layout into cpfTrab
    /// and two tables. There is one row per basePerApur and one per basePerAntE, each prefixed by
    /// dtVenc and the nrInsc, codLotacao, matricula and codCateg of its enclosing elements.
    /// </summary>
    public Boolean Processamento5003_VS1_0(string lxXMLRetornoWS, out string lxcpfTrab, out string lxBase, out string lxBaseAnt)
    {
      lxcpfTrab = "";
      lxBase = "cpf|dtVenc|ideEstab|codLotacao|matricula|codCateg|tpValor|remFGTS|dpsFGTS{0}";
      lxBaseAnt = "cpf|dtVenc|ideEstab|codLotacao|matricula|codCateg|perRef|tpValorE|remFGTSE|dpsFGTS{0}";
      // Context values carried down the nesting. They are not reset between iterations, so a child
      // missing, for example, codLotacao keeps the value from the previous ideLotacao.
      string lxmatricula = "",
             lxcodCateg = "",
             lxcodLotacao = "",
             lxperRef = "",
             lxideEstab = "",
             lxdtVenc = "";

      if (string.IsNullOrEmpty(lxXMLRetornoWS))
      {
        MessageBox.Show("Atenção, parâmetro em branco.");
        return false;
      }

      XmlDocument lxXmlRetorno = new XmlDocument();
      lxXmlRetorno.LoadXml(lxXMLRetornoWS);

      XmlDocument lxXmlideEstab = new XmlDocument();
      XmlDocument lxXmlideLotacao = new XmlDocument();

      //Verifica se o XML é S-5003
      XmlNodeList lxtot = lxXmlRetorno.GetElementsByTagName("tot");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode lxNode in lxtot)
        {
          if (lxNode.Attributes[0].Value != "S5003")
          {
            MessageBox.Show("O XML esta em desconformidade com o padrão do S-5003");
            return false;
          }

          break;
        }
      }

      // Busca o valor do CPF do trabalhador
      lxtot = lxXmlRetorno.GetElementsByTagName("ideTrabalhador");
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if (lxNode.GetElementsByTagName("cpfTrab").Count > 0)
          {
            lxcpfTrab = lxNode["cpfTrab"].InnerText.Trim();
            break;
          }
        }
      }

      // dtVenc comes from the first infoFGTS that has one and is repeated in every row of both
      // tables.
      lxtot = lxXmlRetorno.GetElementsByTagName("infoFGTS");
      if (lxtot.Count > 0)
      {
        foreach (object Node in lxtot)
        {
          XmlElement lxNode = (XmlElement)Node;
          if(lxNode.GetElementsByTagName("dtVenc").Count > 0)
          {
            lxdtVenc = lxNode["dtVenc"].InnerText.Trim();
            break;
          }
        }
      }

      //Busca Campo ideEstab
      lxtot = lxXmlRetorno.GetElementsByTagName("ideEstab");
      if (lxtot.Count > 0)
      {
        foreach (XmlNode Node in lxtot)
        {
          // A new scratch document per ideEstab. XmlDocument.GetElementsByTagName includes the
          // document element, so the search below also matches the wrapper root itself, and nrInsc
          // is taken from the first matching element that has one, starting with this ideEstab.
          lxXmlideEstab = new XmlDocument();
          lxXmlideEstab.LoadXml("<ideEstab>" + Node.InnerXml + "</ideEstab>");
          XmlNodeList lxideEstabList = lxXmlideEstab.GetElementsByTagName("ideEstab");

          if (lxideEstabList.Count > 0)
          {
            foreach (XmlNode Node2 in lxideEstabList)
            {
              XmlElement lxNode2 = (XmlElement)Node2;
              if (lxNode2.GetElementsByTagName("nrInsc").Count > 0)
              {
                lxideEstab = lxNode2["nrInsc"].InnerText.Trim();
                break;
              }
            }
          }

          //Busca Campo ideLotacao
          XmlNodeList lxideLotacaoList = lxXmlideEstab.GetElementsByTagName("ideLotacao");
          // ideLotacao elements are searched only inside the current ideEstab's scratch document,
          // so each lotação's rows carry that establishment's nrInsc.
          if (lxideLotacaoList.Count > 0)
          {
            foreach (XmlNode Node3 in lxideLotacaoList)
            {
              XmlElement lxNode3 = (XmlElement)Node3;
              if (lxNode3.GetElementsByTagName("codLotacao").Count > 0)
              {
                lxcodLotacao = lxNode3["codLotacao"].InnerText.Trim();
              }
              // Each ideLotacao gets its own document so that the infoTrabFGTS search sees only
              // its children.
              lxXmlideLotacao = new XmlDocument();
              lxXmlideLotacao.LoadXml("<ideLotacao>" + Node3.InnerXml + "</ideLotacao>");
              XmlNodeList lxinfoTrabFGTSList = lxXmlideLotacao.GetElementsByTagName("infoTrabFGTS");

              if (lxinfoTrabFGTSList.Count > 0)
              {
                foreach (XmlNode Node4 in lxinfoTrabFGTSList)
                {
                  XmlElement lxNode4 = (XmlElement)Node4;
                  // matricula and codCateg are overwritten only when present, so an infoTrabFGTS
                  // lacking one inherits it from the previous infoTrabFGTS.
                  if (lxNode4.GetElementsByTagName("matricula").Count > 0)
                  {
                    lxmatricula = lxNode4["matricula"].InnerText.Trim();
                  }
                  if (lxNode4.GetElementsByTagName("codCateg").Count > 0)
                  {
                    lxcodCateg = lxNode4["codCateg"].InnerText.Trim();
                  }

                  // Scopes both the basePerApur and the infoBasePerAntE searches to this
                  // infoTrabFGTS.
                  XmlDocument lxXmlinfoTrabFGTS = new XmlDocument();
                  lxXmlinfoTrabFGTS.LoadXml("<infoTrabFGTS>" + Node4.InnerXml + "</infoTrabFGTS>");

                  XmlNodeList lxbasePerApurList = lxXmlinfoTrabFGTS.GetElementsByTagName("basePerApur");
                  if (lxbasePerApurList.Count > 0)
                  {
                    foreach (XmlNode Node2 in lxbasePerApurList)
                    {
                      // With cpf 111, dtVenc V, nrInsc E1, codLotacao L1, matricula M and codCateg
                      // 101, a basePerApur with tpValor 11, remFGTS 80.00 and dpsFGTS 5.00 becomes
                      // 111|V|E1|L1|M|101|11|80.00|5.00|.
                      lxBase += lxcpfTrab + "|" +
                                lxdtVenc + "|" +
                                lxideEstab + "|" +
                                lxcodLotacao + "|" +
                                lxmatricula + "|" +
                                lxcodCateg + "|";

                      XmlElement lxNode2 = (XmlElement)Node2;
                      // The first basePerApur missing tpValor, remFGTS or dpsFGTS ends the scan of
                      // this infoTrabFGTS's bases.
                      if (lxNode2.GetElementsByTagName("tpValor").Count <= 0)
                        break;
                      lxBase += lxNode2["tpValor"].InnerText.Trim() + "|";
                      if (lxNode2.GetElementsByTagName("remFGTS").Count <= 0)
                        break;
                      lxBase += lxNode2["remFGTS"].InnerText.Trim() + "|";
                      if (lxNode2.GetElementsByTagName("dpsFGTS").Count <= 0)
                        break;
                      lxBase += lxNode2["dpsFGTS"].InnerText.Trim() + "|{0}";
                    }
                  }
                  XmlNodeList lxinfoBasePerAntEList = lxXmlinfoTrabFGTS.GetElementsByTagName("infoBasePerAntE");
                  if (lxinfoBasePerAntEList.Count > 0)
                  {
                    foreach (XmlNode Node2 in lxinfoBasePerAntEList)
                    {
                      XmlElement lxNode2 = (XmlElement)Node2;
                      if (lxNode2.GetElementsByTagName("perRef").Count > 0)
                      {
                        // perRef is replaced only when this infoBasePerAntE has one. Otherwise the
                        // value from an earlier infoBasePerAntE, possibly under another worker
                        // entry, is reused.
                        lxperRef = lxNode2["perRef"].InnerText.Trim();
                      }

                      XmlDocument lxXmlinfoBasePerAntE = new XmlDocument();
                      lxXmlinfoBasePerAntE.LoadXml("<infoBasePerAntE>" + Node2.InnerXml + "</infoBasePerAntE>");
                      XmlNodeList lxbasePerAntEList = lxXmlinfoBasePerAntE.GetElementsByTagName("basePerAntE");


                      if (lxbasePerAntEList.Count > 0)
                      {
                        foreach (XmlNode Node5 in lxbasePerAntEList)
                        {
                          // Rows add perRef after codCateg. The third value, dpsFGTSE, fills the
                          // column the header labels dpsFGTS.
                          lxBaseAnt += lxcpfTrab + "|" +
                                       lxdtVenc + "|" +
                                       lxideEstab + "|" +
                                       lxcodLotacao + "|" +
                                       lxmatricula + "|" +
                                       lxcodCateg + "|" +
                                       lxperRef + "|";

                          XmlElement lxNode5 = (XmlElement)Node5;
                          if (lxNode5.GetElementsByTagName("tpValorE").Count <= 0)
                            break;
                          lxBaseAnt += lxNode5["tpValorE"].InnerText.Trim() + "|";
                          if (lxNode5.GetElementsByTagName("remFGTSE").Count <= 0)
                            break;
                          lxBaseAnt += lxNode5["remFGTSE"].InnerText.Trim() + "|";
                          if (lxNode5.GetElementsByTagName("dpsFGTSE").Count <= 0)
                            break;
                          lxBaseAnt += lxNode5["dpsFGTSE"].InnerText.Trim() + "|{0}";
                        }
                      }
                    }
                  }
                }
              }
            } // Fim do foreach do ideLotacao
          } // fim do if do ideLotacao
        } // Fim da leitura do ideEstab
      } // Fim do IF da leitura do ideEstab
      // Converts the {0} markers in both tables to line breaks. A table with no rows is just its
      // header.
      lxBase = string.Format(lxBase, Environment.NewLine);
      lxBaseAnt = string.Format(lxBaseAnt, Environment.NewLine);

      return true;
    }
  }
}
