/*
 * Logs in once to the application server named on the command line, prints the result code and
 * error text, then prints the server's date only when the code is 0, and disposes the client.
 */
using System;
using KNmPlacaBD;

namespace Cliente
{
    /// <summary>Plays the desktop client's part: Cliente.exe host port user password.</summary>
    static class Program
    {
        static void Main(string[] args)
        {
            var placa = new KNmPlaca();
            placa.Set_Appserver(args[0], args[1]);
            object salida;
            string error;
            int resultado = placa.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
            Console.WriteLine(resultado);
            Console.WriteLine(error);
            if (resultado == 0)
                Console.WriteLine(placa.BuscarFechaServidor());
            placa.Dispose();
        }
    }
}
