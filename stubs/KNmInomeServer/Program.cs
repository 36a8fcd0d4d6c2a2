// Stand-in for the Kactus application server, which can't be had here: it hosts IKNmInomeWCF
// on net.tcp, checks the login against its command line, keeps each provider's data in memory,
// echoes the other calls and drops a session that sat idle longer than its idle seconds.
// Uso: KNmInomeServer <port> <user> <password> [<idle seconds>, default 600]
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmInomeBD.ServiceReference;

namespace KNmInomeServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmInomeServer : IKNmInomeWCF
    {
        private static string g_usuario;
        private static string g_clave;
        private static int g_inactividad;
        private static Dictionary<string, object> g_datos = new Dictionary<string, object>();
        private bool g_sesion;
        private DateTime g_ultimo = DateTime.Now;

        public static ServiceHost Inicia(string pPuerto, string pUsuario, string pClave, int pInactividad)
        {
            g_usuario = pUsuario;
            g_clave = pClave;
            g_inactividad = pInactividad;
            ServiceHost host = new ServiceHost(typeof(KNmInomeServer));
            host.AddServiceEndpoint(typeof(IKNmInomeWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + pPuerto + "/IKNmInomeWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Inicia(args[0], args[1], args[2], args.Length > 3 ? int.Parse(args[3]) : 600);
            Console.WriteLine("KNmInomeServer escuchando en el puerto " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        private static string Texto(object pValor)
        {
            if (pValor is IEnumerable && !(pValor is string))
            {
                return "{" + string.Join(", ", ((IEnumerable)pValor).Cast<object>()) + "}";
            }
            return Convert.ToString(pValor);
        }

        // Registra la llamada; corta la sesion inactiva y rechaza la que no ha iniciado.
        private void Registra(string pOperacion, object pValor)
        {
            Console.WriteLine(pOperacion + " " + Texto(pValor));
            if ((DateTime.Now - g_ultimo).TotalSeconds > g_inactividad)
            {
                OperationContext.Current.Channel.Abort();
                throw new CommunicationObjectAbortedException(pOperacion);
            }
            g_ultimo = DateTime.Now;
            if (!g_sesion)
            {
                throw new FaultException("Sesion no iniciada");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + pDataIN[0]);
            g_ultimo = DateTime.Now;
            g_sesion = pDataIN.Length == 2 && g_usuario.Equals(pDataIN[0]) && g_clave.Equals(pDataIN[1]);
            pDataOUT = g_sesion ? new object[] { pDataIN[0] } : new object[0];
            pStError = g_sesion ? "" : "Usuario o clave incorrectos";
            return g_sesion ? 0 : 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registra("AS_ApplyUpdates", ProviderName);
            lock (g_datos)
            {
                g_datos[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registra("AS_GetRecords", ProviderName);
            object ret;
            lock (g_datos)
            {
                g_datos.TryGetValue(ProviderName, out ret);
            }
            RecsOut = ret == null ? 0 : 1;
            return ret;
        }

        public object AS_GetProviderNames()
        {
            Registra("AS_GetProviderNames", "");
            lock (g_datos)
            {
                return string.Join(",", g_datos.Keys);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registra("AS_DataRequest", ProviderName);
            return Data[0];
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registra("AS_GetParams", ProviderName);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registra("AS_RowRequest", ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registra("AS_Execute", ProviderName);
        }

        private int Eco(string pOperacion, object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registra(pOperacion, pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            string error;
            return Eco("Generic", pDataIN, out pDataOUT, out error);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Eco("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Eco("procesar", pDataIn, out pDataOut, out pStError);
        }

        public int progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Eco("progreso", pDataIn, out pDataOut, out pStError);
        }

        public int ConsultaEstado(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Eco("ConsultaEstado", pDataIn, out pDataOut, out pStError);
        }

        public int LeerInfoGeneral(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Eco("LeerInfoGeneral", pDataIn, out pDataOut, out pStError);
        }

        public int GuardaInfoGeneral(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Eco("GuardaInfoGeneral", pDataIn, out pDataOut, out pStError);
        }

        public DateTime BuscarFechaServidor()
        {
            Registra("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registra("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registra("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registra("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registra("AsignaEmpresa", pDataIN);
        }
    }
}
