/*
 * Command-line demo that takes a database path and a log description, creates the Log table from
 * Datos/Log.sql when the file does not exist yet, then runs each CnJet.ConexionDatos call in turn
 * and prints its outcome before listing every Log row. Each call returns an Exception that is null
 * on success; on failure the text shown is read from _respuestaTexto, so it must be read right
 * after the failing call.
 */
using System;
using System.Data;
using System.IO;

namespace Ejemplo
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Both arguments are required: args[0] is the database file and args[1] the
            // description passed to InsertarLog.
            string JET = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + args[0];

            // Base nueva: crear la tabla Log con su esquema
            if (!File.Exists(args[0]))
            {
                System.Data.OleDb.OleDbConnection conexion = new System.Data.OleDb.OleDbConnection(JET);
                conexion.Open();
                try
                {
                    // The schema script is read from the Datos folder beside the executable, not
                    // from the working directory.
                    new System.Data.OleDb.OleDbCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Datos", "Log.sql")), conexion).ExecuteNonQuery();
                }
                finally
                {
                    conexion.Close();
                }
            }

            CnJet.ConexionDatos datos = new CnJet.ConexionDatos(JET);
            Mostrar(datos, "InsertarLog", datos.InsertarLog(args[1]));

            long id = 0;
            Mostrar(datos, "MaximoJET", datos.MaximoJET("SELECT MAX(Id) FROM Log", ref id));
            DateTime fecha = DateTime.MinValue;
            Mostrar(datos, "MaximoFechaJET", datos.MaximoFechaJET("SELECT MAX(Fecha) FROM Log", ref fecha));
            Console.WriteLine("Maximo Id: " + id + ", ultima fecha: " + fecha);
            // The id comes from the MAX(Id) read just above, so the update targets the latest row;
            // an id of 2 gives "... WHERE Id = 2".
            Mostrar(datos, "ActualizarJET", datos.ActualizarJET("UPDATE Log SET Descripcion = Descripcion || ' (revisado)' WHERE Id = " + id));

            System.Data.DataSet dataSet = datos.ObtenerFuenteDeDatos("SELECT Id, Descripcion, Fecha FROM Log");
            // A null DataSet is how ObtenerFuenteDeDatos reports a failed query; the reason is
            // left in _respuestaTexto.
            if (dataSet == null)
            {
                Console.WriteLine("ObtenerFuenteDeDatos: " + datos._respuestaTexto);
                return;
            }

            foreach (DataRow fila in dataSet.Tables[0].Rows)
            {
                Console.WriteLine(fila["Id"] + " | " + fila["Descripcion"] + " | " + fila["Fecha"]);
            }
        }

        private static void Mostrar(CnJet.ConexionDatos datos, string llamada, Exception error)
        {
            Console.WriteLine(llamada + ": " + (error == null ? "correcto" : datos._respuestaTexto));
        }
    }
}
