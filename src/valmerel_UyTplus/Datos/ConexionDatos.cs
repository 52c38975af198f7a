/*
 * Runs SQL text against a database reached through one OLE DB connection built from the string
 * given to the constructor. Every public method opens that connection when needed, runs one
 * command or fill, and closes it again in a finally block, so the object holds no open connection
 * between calls. Failures are never thrown to the caller: the write and scalar methods return the
 * caught exception, or null on success, and the fill methods return a data set or null. Each
 * failure also stores its message in a shared text field.
 */
using System;
using System.Data;

namespace CnJet
{
   
    public class ConexionDatos
    {
        // Definicion de variables 
        private Exception _excepcion;
        private string _mensaje;
        private string _consulta;
        private System.Data.DataSet _dataSet;

        // Conexion a DB
        private System.Data.OleDb.OleDbConnection _conexionJET;
        private System.Data.OleDb.OleDbDataAdapter _dataAdapterJET;
        private System.Data.OleDb.OleDbCommand _comandoJET;
        public System.Data.DataTable tabla = null;
        /// <summary>
        /// Holds the message of the most recent failure from any method; a later success doesn't
        /// clear it, so it only means something right after a call that failed.
        /// </summary>
        public string _respuestaTexto;


        public ConexionDatos(string JET)
        {
            _excepcion = null;
            _mensaje = string.Empty;
            _consulta = string.Empty;
            _dataSet = new System.Data.DataSet();
            _respuestaTexto = "";

            // Only builds the connection object; nothing here opens it, so a bad connection string
            // surfaces on the first method call as a returned exception.
            _conexionJET = new System.Data.OleDb.OleDbConnection(JET);
        }
      
        // Guardar los Eventos en el Log

        public Exception InsertarLog(string consulta)
        {
            try
            {
                if (_conexionJET.State != ConnectionState.Open)
                {
                    _conexionJET.Open();
                }

                int numeroFilasAfectadas = 0;
                // OLE DB binds the question-mark placeholders by position, not by name, so the two
                // parameters below must be added in column order: Descripcion first, then Fecha.
                _consulta = "Insert Into Log (" + 
                    "Descripcion," +
                    "Fecha) Values (?, ?)";               
                _comandoJET = new System.Data.OleDb.OleDbCommand(_consulta, _conexionJET);
                // A null description is stored as an empty string rather than as a database null.
                _comandoJET.Parameters.AddWithValue("@Descripcion", consulta ?? string.Empty);
                // The timestamp is sent as text in year-month-day order with a 24-hour clock, for
                // example 2024-03-05 14:07:09, and the database converts it into the Fecha column.
                _comandoJET.Parameters.AddWithValue("@Fecha", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                numeroFilasAfectadas = _comandoJET.ExecuteNonQuery();

                // A statement that affects no rows is treated as a failure: the exception thrown
                // here is caught below and returned with the SQL text appended.
                if (numeroFilasAfectadas <= 0)
                {
                    throw new System.Exception("Fila no insertada" + consulta);
                }

                return null;
            }
            catch (System.Exception ex)
            {
                _respuestaTexto = ex.Message;
                return ex;
            }
            finally
            {
                if (_conexionJET.State == ConnectionState.Open)
                {
                    _conexionJET.Close();
                }
            }
        }

        // Actualizar la base de datos
        public Exception ActualizarJET(string consulta)
        {
            try
            {
                int numeroFilasAfectadas = 0;
                if (_conexionJET.State != ConnectionState.Open)
                {
                    _conexionJET.Open();
                }

                _comandoJET = new System.Data.OleDb.OleDbCommand(consulta, _conexionJET);
                numeroFilasAfectadas = _comandoJET.ExecuteNonQuery();

                // Zero affected rows counts as an error here too, so an UPDATE or DELETE whose
                // WHERE clause matches nothing returns an exception instead of null.
                if (numeroFilasAfectadas <= 0)
                {
                    throw new System.Exception("Fila no insertada" + consulta);
                }

                return null;
            }
            catch (System.Exception ex)
            {
                _respuestaTexto = ex.Message;
                return ex;
            }
            finally
            {
                if (_conexionJET.State == ConnectionState.Open)
                {
                    _conexionJET.Close();
                }
            }
        }

        // Obtener el maximo JET
        public Exception MaximoJET(string consulta, ref long ID)
        {
            try
            {
                _conexionJET.Open();
                _comandoJET = new System.Data.OleDb.OleDbCommand(consulta, _conexionJET);
                // The ID is assigned only if the conversion succeeds; when ExecuteScalar's result
                // can't be converted, the caller's ID keeps its previous value and the exception
                // is returned.
                ID = Convert.ToInt64(_comandoJET.ExecuteScalar());
            
                return null;
            }
            catch (System.Exception ex)
            {               
                _respuestaTexto = ex.Message;
                return ex;
            }
            finally
            {
                if (_conexionJET.State == ConnectionState.Open)
                {
                    _conexionJET.Close();
                }
            }
        }

        public Exception MaximoFechaJET(string consulta, ref System.DateTime fecha)
        {
            try
            {
                _conexionJET.Open();
                _comandoJET = new System.Data.OleDb.OleDbCommand(consulta, _conexionJET);
                // As with the ID, fecha changes only when the scalar converts to a DateTime;
                // otherwise the caller's value is left as it was.
                fecha = Convert.ToDateTime(_comandoJET.ExecuteScalar());

                return null;
            }
            catch (System.Exception ex)
            {
                _respuestaTexto = ex.Message;
                return ex;
            }
            finally
            {
                if (_conexionJET.State == ConnectionState.Open)
                {
                    _conexionJET.Close();
                }
            }
        }

        public System.Data.DataSet ObtenerFuenteDeDatosJET(Object consulta)
        {
            System.Data.DataSet fuenteDeDatos = new System.Data.DataSet();

            try
            {
                _dataAdapterJET = null;
                _dataAdapterJET = new System.Data.OleDb.OleDbDataAdapter();

                _comandoJET = null;
                _comandoJET = new System.Data.OleDb.OleDbCommand(Convert.ToString(consulta), _conexionJET);
                _dataAdapterJET.SelectCommand = _comandoJET;
                
                // Fill opens the closed connection itself and closes it again when it finishes.
                _dataAdapterJET.Fill(fuenteDeDatos);

                return fuenteDeDatos;
            }
            catch (System.Exception ex)
            {               
                _respuestaTexto = ex.Message;
                // On failure the caller still gets a non-null data set, possibly empty, so the
                // only sign of the error is the stored message.
                return fuenteDeDatos;
            }
            finally
            {
                if (_conexionJET.State == ConnectionState.Open)
                {
                    _conexionJET.Close();
                }
            }
        }

        public System.Data.DataSet ObtenerFuenteDeDatos(Object consulta)
        { 
            try
            {
                _dataAdapterJET = new System.Data.OleDb.OleDbDataAdapter(Convert.ToString(consulta), _conexionJET);
                // A new instance replaces the shared data set on each call, so data sets returned
                // by earlier calls aren't emptied by this fill.
                _dataSet = new System.Data.DataSet();
                _dataSet.Clear();                
                _dataAdapterJET.Fill(_dataSet);
                
                return _dataSet;
            }
            catch (System.Exception ex)
            {                
                _respuestaTexto = ex.Message;
                // Unlike ObtenerFuenteDeDatosJET, this method returns null on failure, so callers
                // must check the result before they read its tables.
                return null;
            }
            finally
            {
                if (_conexionJET.State == ConnectionState.Open)
                {
                    _conexionJET.Close();
                }
            }
        }
    }
}
