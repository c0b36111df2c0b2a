using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Configuracao's state and the current directory are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace eSocial.Tests
{
    /// <summary>
    /// Under Mono a MessageBox is a Form in Application.OpenForms. Fecha runs a call while a
    /// background thread closes each box that it shows, and returns how many were closed.
    /// </summary>
    static class Mensagem
    {
        public static int Fecha(Action lxChamada)
        {
            int lnFechadas = 0;
            bool llTerminou = false;
            var lxFechador = new Thread(() =>
            {
                while (!Volatile.Read(ref llTerminou))
                {
                    try
                    {
                        Form lxCaixa = Application.OpenForms[0];
                        lxCaixa.Invoke(new Action(lxCaixa.Close));
                        lnFechadas++;
                    }
                    catch (Exception) { }
                    Thread.Sleep(20);
                }
            });
            lxFechador.IsBackground = true;
            lxFechador.Start();
            try
            {
                lxChamada();
            }
            finally
            {
                Volatile.Write(ref llTerminou, true);
                lxFechador.Join();
            }
            return lnFechadas;
        }
    }
}
