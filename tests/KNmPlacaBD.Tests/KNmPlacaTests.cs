using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KNmPlacaBD;
using KNmPlacaServidor;
using Xunit;

namespace KNmPlacaBD.Tests
{
    /// <summary>
    /// Each test opens the stand-in server in this process and does what the desktop client does.
    /// One class, so the tests run one at a time on the same port.
    /// </summary>
    public class KNmPlacaTests : IDisposable
    {
        const int Port = 18523;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a new host with the
        /// credentials Ingresar sends.
        /// </summary>
        ServiceHost host = Servidor.Abrir(Port, "ana", "secreta");
        readonly KNmPlaca placa = new KNmPlaca();

        public void Dispose()
        {
            // Abort ends the host at once, even while client sessions are still open.
            host.Abort();
        }

        KNmPlaca Ingresar()
        {
            placa.Set_Appserver("localhost", Port.ToString());
            object salida;
            string error;
            Assert.Equal(0, placa.ProgramLogin(new object[] { "ana", "secreta" }, out salida, out error));
            return placa;
        }

        void Reiniciar()
        {
            // The new host has no sessions, so the server-side login is gone while the static rows
            // remain.
            host.Abort();
            host = Servidor.Abrir(Port, "ana", "secreta");
        }

        void Aplicar(string provider, string delta)
        {
            int errores;
            object owner = null;
            Assert.Equal(DBNull.Value, placa.AS_ApplyUpdates(provider, delta, 0, out errores, ref owner));
            Assert.Equal(0, errores);
        }

        [Fact]
        public void ProgramLogin_AceptaYRechaza()
        {
            Ingresar();
            object salida;
            string error;
            Assert.Equal(1, placa.ProgramLogin(new object[] { "ana", "mala" }, out salida, out error));
            Assert.Equal("Usuario o clave no válidos", error);
        }

        [Fact]
        public void ApplyUpdates_LuegoGetRecords()
        {
            Ingresar();
            Aplicar("clientes", "1;Ana\n2;Luis\n3;Ana María");
            int recs;
            object param = "x", owner = null;
            // Count -1 skips Take, and Contains("Ana") keeps rows 1 and 3 of the three rows split
            // on newlines.
            Assert.Equal("1;Ana\n3;Ana María", placa.AS_GetRecords("clientes", -1, out recs, 0, "Ana", ref param, ref owner));
            Assert.Equal(2, recs);
            Assert.Equal("", param);
            Assert.Equal("1;Ana", placa.AS_GetRecords("clientes", 1, out recs, 0, "Ana", ref param, ref owner));
            Assert.Equal(1, recs);
            param = DBNull.Value;
            Assert.Equal("1;Ana\n2;Luis\n3;Ana María", placa.AS_GetRecords("clientes", -1, out recs, 0, null, ref param, ref owner));
            Assert.Equal(3, recs);
        }

        [Fact]
        public void ApplyUpdates_TiempoAgotado_NoReenviaElDelta()
        {
            Ingresar();
            // Reaches the private channel field com to cut the call timeout to 300 ms.
            var canal = (IContextChannel)typeof(KNmPlaca).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(placa);
            canal.OperationTimeout = TimeSpan.FromMilliseconds(300);
            // The server holds its rows for a second, so it applies the delta after the client gave up.
            var filas = typeof(Servidor).GetField("Providers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var tomado = new ManualResetEventSlim();
            var ocupado = new Thread(() => { lock (filas) { tomado.Set(); Thread.Sleep(1000); } });
            ocupado.Start();
            tomado.Wait();
            Assert.Throws<COMException>(() => Aplicar("pagos", "P1;100"));
            ocupado.Join();
            Thread.Sleep(500);
            int recs;
            object param = "", owner = null;
            // Exactly one row means the delta arrived once, because a resend would give
            // "P1;100\nP1;100".
            Assert.Equal("P1;100", placa.AS_GetRecords("pagos", -1, out recs, 0, "", ref param, ref owner));
        }

        [Fact]
        public void Proveedores_Params_Filas_Datos_Execute()
        {
            Ingresar();
            Aplicar("ciudades", "BOG;Bogotá\nMED;Medellín\nCAL;Cali");
            object owner = null, param = null;
            // Contains is used because providers from earlier tests stay in the static dictionary.
            Assert.Contains("ciudades", ((string)placa.AS_GetProviderNames()).Split(','));
            Assert.Equal(3, placa.AS_GetParams("ciudades", ref owner));
            Assert.Equal("MED;Medellín", placa.AS_RowRequest("ciudades", "MED", 0, ref owner));
            Assert.Equal(1, placa.AS_DataRequest("ciudades", new object[] { "Cali" }));
            // All three rows count, so DBNull.Value must arrive as data whose first element every
            // row contains.
            Assert.Equal(3, placa.AS_DataRequest("ciudades", DBNull.Value));
            // Case-sensitive Contains("l") matches "Medellín" and "Cali" but not "Bogotá", so two
            // rows go, OwnerData becomes 2 and one row remains.
            placa.AS_Execute("ciudades", "l", ref param, ref owner);
            Assert.Equal(2, owner);
            Assert.Equal(1, placa.AS_GetParams("ciudades", ref owner));
        }

        [Fact]
        public void Generic_Fecha_Salidas_Paths_RMT()
        {
            Ingresar();
            object salida;
            Assert.Equal(3, placa.Generic(new object[] { "a", 2, "c" }, out salida));
            Assert.Equal(new object[] { "c", 2, "a" }, (object[])salida);
            Assert.InRange(placa.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            placa.ActualizarSalidas("NOM01");
            placa.BuscarPathProgramaArreglo(new object[] { "nomina", "personal" }, "/e", "A", "ana", out salida);
            Assert.Equal(new object[] { "nomina.exe /e", "personal.exe /e" }, (object[])salida);
            Assert.Equal(2, placa.GenerarRMT(new object[] { "r1", "r2" }));
        }

        [Fact]
        public void EjecutarSQL_AntesYDespuesDeAsignaEmpresa()
        {
            Ingresar();
            object salida;
            string error;
            Assert.Equal(1, placa.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal("Empresa no asignada", error);
            placa.AsignaEmpresa(new object[] { "E01" });
            Assert.Equal(0, placa.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal(new object[] { "E01", "select 1" }, (object[])salida);
        }

        [Fact]
        public void FalloDelServidor_LlegaComoCOMException()
        {
            placa.Set_Appserver("localhost", Port.ToString());
            object salida;
            var e = Assert.Throws<COMException>(() => placa.Generic(new object[] { "a" }, out salida));
            Assert.Equal("Sesión sin ingreso", e.Message);
        }

        [Fact]
        public void Reconexion_RepiteElIngreso_YGenericAvisaInactividad()
        {
            Ingresar();
            Aplicar("bancos", "001;Central");
            Reiniciar();
            int recs;
            object param = "", owner = null;
            // Only ProgramLogin sets the session user, so this read working on the new session
            // shows the client logged in again by itself. The row survives because Providers is
            // static.
            Assert.Equal("001;Central", placa.AS_GetRecords("bancos", -1, out recs, 0, "", ref param, ref owner));
            Reiniciar();
            object salida;
            // Unlike that read, Generic is expected to fail after a restart, with its message
            // ending in the inactivity text.
            var e = Assert.Throws<COMException>(() => placa.Generic(new object[] { "a" }, out salida));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            // Ingresar returns the field placa itself, so this disposes the client used below.
            Ingresar().Dispose();
            object salida;
            var e = Assert.Throws<COMException>(() => placa.Generic(new object[] { "a" }, out salida));
            Assert.StartsWith(typeof(ObjectDisposedException).FullName, e.Message);
        }
    }
}
