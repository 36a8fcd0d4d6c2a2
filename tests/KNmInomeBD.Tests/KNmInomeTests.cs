/*
 * Checks what KNmInome passes on from a KNmInomeServer WCF host: returned values, server faults
 * and idle sessions, with faults expected to surface as COMException. xUnit builds a new instance
 * of this class per test, so g_server and g_host belong to one test and Dispose ends both. Conecta
 * has to run before any other call: it opens the host for user admin, password clave and the given
 * idle seconds and, unless told not to, logs in.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KNmInomeBD;
using Xunit;

namespace KNmInomeBD.Tests
{
    // Cada prueba levanta el servidor sustituto en un puerto libre y usa KNmInome como el cliente Delphi.
    public class KNmInomeTests : IDisposable
    {
        private ServiceHost g_host;
        private KNmInome g_server = new KNmInome();

        /// <summary>
        /// Returns -1 without logging in when pInicia is false, otherwise the ProgramLogin result,
        /// 0 on success; pInactividad becomes the host's idle limit in seconds.
        /// </summary>
        private int Conecta(bool pInicia = true, int pInactividad = 600)
        {
            // Port 0 makes the OS assign a free loopback port; the listener is stopped at once so
            // the host can bind that same port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            string puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            g_host = KNmInomeServer.KNmInomeServer.Inicia(puerto, "admin", "clave", pInactividad);
            g_server.Set_Appserver("localhost", puerto);
            if (!pInicia)
            {
                return -1;
            }
            object dataOut;
            string txtError;
            return g_server.ProgramLogin(new object[] { "admin", "clave" }, out dataOut, out txtError);
        }

        public void Dispose()
        {
            g_server.Dispose();
            g_host.Abort();
        }

        [Fact]
        public void ProgramLogin_DevuelveCeroYDatosConClaveBuena_YErrorConMala()
        {
            Conecta();
            object dataOut;
            string txtError;
            // Logging in again on an open session succeeds and leaves just the user name in
            // dataOut; a wrong password then gives 1 with error text.
            Assert.Equal(0, g_server.ProgramLogin(new object[] { "admin", "clave" }, out dataOut, out txtError));
            Assert.Equal(new object[] { "admin" }, (object[])dataOut);
            Assert.Equal(1, g_server.ProgramLogin(new object[] { "admin", "mala" }, out dataOut, out txtError));
            Assert.NotEmpty(txtError);
        }

        [Fact]
        public void AppServer_GuardaLeeYListaProveedor()
        {
            Conecta();
            int errorCount, recsOut;
            object ownerData = "", parametros = DBNull.Value;
            // A null return from the server is expected to reach the caller as DBNull.Value.
            Assert.Equal(DBNull.Value, g_server.AS_ApplyUpdates("dspA", new byte[] { 1, 2 }, 0, out errorCount, ref ownerData));
            Assert.Equal(new byte[] { 1, 2 }, g_server.AS_GetRecords("dspA", -1, out recsOut, 0, null, ref parametros, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parametros);
            Assert.Contains("dspA", ((string)g_server.AS_GetProviderNames()).Split(','));
            // DBNull.Value sent as data comes back as "", the first element of what the server
            // received.
            Assert.Equal("", g_server.AS_DataRequest("dspA", DBNull.Value));
            Assert.Equal("fila", g_server.AS_RowRequest("dspA", "fila", 0, ref ownerData));
        }

        [Fact]
        public void Utilidades_DevuelvenLoDelServidor()
        {
            Conecta();
            object dataOut;
            string error;
            Assert.True((DateTime.Now - g_server.BuscarFechaServidor()).Duration().TotalMinutes < 1);
            Assert.Equal(0, g_server.Generic(DBNull.Value, out dataOut));
            // A DBNull.Value input is expected to travel as a one-element array holding "", which
            // the server echoes.
            Assert.Equal(new object[] { "" }, (object[])dataOut);
            Assert.Equal(0, g_server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
            g_server.BuscarPathProgramaArreglo(new object[] { "NM001" }, "", "A", "admin", out dataOut);
            Assert.Equal(new object[] { "NM001" }, (object[])dataOut);
            Assert.Equal(2, g_server.GenerarRMT(new object[] { "a", "b" }));
        }

        [Fact]
        public void Proceso_ProcesarProgresoYConsultaEstado()
        {
            Conecta();
            object dataOut;
            string error;
            Assert.Equal(0, g_server.procesar(new object[] { "NM001", 7 }, out dataOut, out error));
            Assert.Equal(new object[] { "NM001", 7 }, (object[])dataOut);
            Assert.Equal(0, g_server.progreso(new object[] { 7 }, out dataOut, out error));
            Assert.Equal(0, g_server.ConsultaEstado(new object[] { 7 }, out dataOut, out error));
            Assert.Equal(new object[] { 7 }, (object[])dataOut);
        }

        [Fact]
        public void InfoGeneral_GuardaYLee()
        {
            Conecta();
            object dataOut;
            string error;
            Assert.Equal(0, g_server.GuardaInfoGeneral(new object[] { "empresa", "01" }, out dataOut, out error));
            Assert.Equal(0, g_server.LeerInfoGeneral(new object[] { "empresa" }, out dataOut, out error));
            // The read echoes its own request, so dataOut is { "empresa" }, and error must be
            // empty rather than null.
            Assert.Equal(new object[] { "empresa" }, (object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void SesionInactiva_SeReconectaEnDatos_YOtrasInformanInactividad()
        {
            Assert.Equal(0, Conecta(true, 1));
            int errorCount, recsOut;
            object ownerData = "", parametros = "";
            g_server.AS_ApplyUpdates("dspB", "datos", 0, out errorCount, ref ownerData);
            // Two seconds idle exceed the 1-second limit, since the server drops a session once
            // the elapsed seconds are above the limit.
            Thread.Sleep(2000);
            // Still expected to return "datos": KNmInome must reconnect for data calls, and the
            // data outlives the session because the server keeps it in a static dictionary.
            Assert.Equal("datos", g_server.AS_GetRecords("dspB", -1, out recsOut, 0, "", ref parametros, ref ownerData));
            Thread.Sleep(2000);
            // After a second idle spell a non-data call is expected to fail with a COMException
            // whose message mentions inactividad.
            COMException e = Assert.Throws<COMException>(() => g_server.AS_GetProviderNames());
            Assert.Contains("inactividad", e.Message);
        }

        [Fact]
        public void LlamadaSinSesion_LlegaComoCOMException()
        {
            Conecta(false);
            COMException e = Assert.Throws<COMException>(() => g_server.BuscarFechaServidor());
            Assert.Equal("Sesion no iniciada", e.Message);
        }

        [Fact]
        public void LlamadaTrasDispose_Falla()
        {
            Conecta();
            // The class's own Dispose disposes g_server again after this test, and that second
            // call must not throw for the test to pass.
            g_server.Dispose();
            Assert.Throws<COMException>(() => g_server.BuscarFechaServidor());
        }
    }
}
