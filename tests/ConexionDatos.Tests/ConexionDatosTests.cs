using System;
using System.IO;
using Xunit;

namespace ConexionDatos.Tests
{
    public class ConexionDatosTests
    {
        // Una base SQLite nueva detras del stand-in, con la tabla Log de Datos/Log.sql si se pide
        private static CnJet.ConexionDatos NuevaBase(bool conLog = true)
        {
            // A new GUID file name in the temp folder gives each test its own empty database, so
            // no rows are shared and the Id assertions can expect numbering from 1.
            string JET = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            System.Data.OleDb.OleDbConnection conexion = new System.Data.OleDb.OleDbConnection(JET);
            conexion.Open();
            // Passing false leaves the database with no Log table, which the failure cases rely
            // on.
            if (conLog)
            {
                new System.Data.OleDb.OleDbCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Datos", "Log.sql")), conexion).ExecuteNonQuery();
            }

            conexion.Close();
            return new CnJet.ConexionDatos(JET);
        }

        [Fact]
        public void InsertarLog()
        {
            CnJet.ConexionDatos datos = NuevaBase();
            Assert.Null(datos.InsertarLog("Alta de cliente"));
            System.Data.DataRow fila = datos.ObtenerFuenteDeDatosJET("SELECT Descripcion, Fecha FROM Log").Tables[0].Rows[0];
            Assert.Equal("Alta de cliente", fila["Descripcion"]);
            // Only the date is compared, since InsertarLog is expected to stamp the current time.
            Assert.Equal(DateTime.Today, Convert.ToDateTime(fila["Fecha"]).Date);

            CnJet.ConexionDatos sinLog = NuevaBase(false);
            Assert.Equal(sinLog.InsertarLog("Alta de cliente").Message, sinLog._respuestaTexto);
        }

        [Fact]
        public void ActualizarJET()
        {
            CnJet.ConexionDatos datos = NuevaBase();
            Assert.Null(datos.ActualizarJET("INSERT INTO Log (Descripcion, Fecha) VALUES ('Alta', '2020-05-01 08:30:00')"));
            Assert.Null(datos.ActualizarJET("UPDATE Log SET Descripcion = 'Baja' WHERE Id = 1"));
            Assert.Equal("Baja", datos.ObtenerFuenteDeDatos("SELECT Descripcion FROM Log").Tables[0].Rows[0][0]);

            // A statement that touches no rows counts as a failure: deleting the nonexistent Id 99
            // must return an exception whose message starts with "Fila no insertada".
            Assert.StartsWith("Fila no insertada", datos.ActualizarJET("DELETE FROM Log WHERE Id = 99").Message);
            Assert.Equal(datos.ActualizarJET("UPDATE Nada SET x = 1").Message, datos._respuestaTexto);
        }

        [Fact]
        public void MaximoJETyMaximoFechaJET()
        {
            CnJet.ConexionDatos datos = NuevaBase();
            datos.ActualizarJET("INSERT INTO Log (Descripcion, Fecha) VALUES ('Antes', '2020-05-01 08:30:00')");
            datos.InsertarLog("Despues");
            DateTime fecha = DateTime.MinValue;
            long id = 0;

            Assert.Null(datos.MaximoFechaJET("SELECT MAX(Fecha) FROM Log", ref fecha));
            // 'Antes' gets Id 1 with a 2020 date and 'Despues' gets Id 2 with today, so MAX(Fecha)
            // is today and MAX(Id) is 2.
            Assert.Equal(DateTime.Today, fecha.Date);
            Assert.Null(datos.MaximoJET("SELECT MAX(Id) FROM Log", ref id));
            Assert.Equal(2, id);

            Assert.Equal(datos.MaximoJET("SELECT MAX(Id) FROM Nada", ref id).Message, datos._respuestaTexto);
            // 'x' is not a date, so MaximoFechaJET is expected to fail.
            Assert.Equal(datos.MaximoFechaJET("SELECT 'x'", ref fecha).Message, datos._respuestaTexto);
        }

        [Fact]
        public void ObtenerFuenteDeDatos()
        {
            CnJet.ConexionDatos datos = NuevaBase();
            datos.InsertarLog("Uno");
            datos.InsertarLog("Dos");
            Assert.Equal(2, datos.ObtenerFuenteDeDatosJET("SELECT * FROM Log").Tables[0].Rows.Count);
            Assert.Equal(2, datos.ObtenerFuenteDeDatos("SELECT * FROM Log").Tables[0].Rows.Count);

            // The two readers fail differently: the JET variant returns a DataSet with no tables,
            // while ObtenerFuenteDeDatos returns null and leaves an error naming the table.
            Assert.Empty(datos.ObtenerFuenteDeDatosJET("SELECT * FROM Nada").Tables);
            Assert.Null(datos.ObtenerFuenteDeDatos("SELECT * FROM Nada"));
            Assert.Contains("Nada", datos._respuestaTexto);
        }
    }
}
