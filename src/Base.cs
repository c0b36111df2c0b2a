using System;

namespace Base
{
    /// <summary>
    /// One entry of the schema list: the event number, the namespace of its schema, the schema
    /// file and the tag that carries the signature Id.
    /// </summary>
    public class SchemaXML
    {
        public int Evento { get; set; }
        public string URI { get; set; }
        public string File { get; set; }
        public string TagIDAssinatura { get; set; }

        public SchemaXML(int evento, string uri, string file, string tagIDAssinatura)
        {
            Evento = evento;
            URI = uri;
            File = file;
            TagIDAssinatura = tagIDAssinatura;
        }
    }

    /// <summary>
    /// An error or warning that the web service reports for a lote or an event.
    /// </summary>
    public class Ocorrencia
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public Int16 Tipo { get; set; }
        public string Localizacao { get; set; }

        public Ocorrencia(int codigo, string descricao, Int16 tipo, string localizacao)
        {
            Codigo = codigo;
            Descricao = descricao;
            Tipo = tipo;
            Localizacao = localizacao;
        }
    }
}
