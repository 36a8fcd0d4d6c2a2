// El papel del cliente Delphi: crea KNmInome, inicia sesion y usa un proveedor.
// Uso: KNmInomeCliente <host> <port> <user> <password>
using System;
using System.Text;
using KNmInomeBD;

namespace KNmInomeCliente
{
    public class Program
    {
        public static void Main(string[] args)
        {
            KNmInome server = new KNmInome();
            // Host and port come from args[0] and args[1], user and password from args[2] and
            // args[3]; fewer than four arguments throw IndexOutOfRangeException.
            server.Set_Appserver(args[0], args[1]);
            object dataOut;
            string txtError;
            int result = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError);
            Console.WriteLine("ProgramLogin: " + result + " " + txtError);
            // Only a login result of 0 leads on to the provider calls.
            if (result == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
                int errorCount;
                int recsOut;
                object ownerData = "";
                object parametros = DBNull.Value;
                // Sends the UTF-8 bytes of "Ana;Luis" as the dspEmpleados delta ahead of the read,
                // whose result is cast to byte[], so a result of any other type throws
                // InvalidCastException.
                server.AS_ApplyUpdates("dspEmpleados", Encoding.UTF8.GetBytes("Ana;Luis"), 0, out errorCount, ref ownerData);
                object datos = server.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, null, ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + recsOut + " " + Encoding.UTF8.GetString((byte[])datos));
                Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());
            }
            server.Dispose();
        }
    }
}
