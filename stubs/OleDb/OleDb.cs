// Stand-in del proveedor OLE DB de Jet (Microsoft.Jet.OLEDB.4.0), que solo existe en Windows:
// solo los miembros que llama CnJet.ConexionDatos, pasando el SQL a SQLite (Microsoft.Data.Sqlite)
// sobre el archivo que nombra el "Data Source" de la cadena de Jet.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal SqliteConnection _conexionSqlite;

        public OleDbConnection(string cadena)
        {
            System.Data.Common.DbConnectionStringBuilder cadenaJET = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = cadena };
            // Only the Data Source value is read in this stub; Provider and every other keyword
            // are ignored, unlike the real OleDbConnection, which loads the named provider.
            _conexionSqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Convert.ToString(cadenaJET["Data Source"]) }.ToString());
        }

        public ConnectionState State
        {
            get { return _conexionSqlite.State; }
        }

        public void Open()
        {
            _conexionSqlite.Open();
        }

        public void Close()
        {
            _conexionSqlite.Close();
        }
    }

    public class OleDbParameterCollection
    {
        internal List<object> _valores = new List<object>();

        // Como en OLE DB el nombre no cuenta: el n-esimo ? del texto toma el n-esimo valor
        public void AddWithValue(string nombre, object valor)
        {
            // Returns nothing in this stub, unlike OleDbParameterCollection.AddWithValue, which
            // returns the added OleDbParameter.
            _valores.Add(valor);
        }
    }

    public class OleDbCommand
    {
        internal OleDbConnection _conexion;
        private string _texto;

        public OleDbCommand(string texto, OleDbConnection conexion)
        {
            _texto = texto;
            _conexion = conexion;
        }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            return ComandoSqlite().ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return ComandoSqlite().ExecuteScalar();
        }

        internal SqliteCommand ComandoSqlite()
        {
            SqliteCommand comando = _conexion._conexionSqlite.CreateCommand();
            comando.CommandText = _texto;
            if (Parameters._valores.Count > 0)
            {
                int n = 0;
                comando.CommandText = Regex.Replace(_texto, @"\?", m => "@p" + n++);
                for (int i = 0; i < Parameters._valores.Count; i++)
                {
                    comando.Parameters.AddWithValue("@p" + i, Parameters._valores[i]);
                }
            }

            return comando;
        }
    }

    public class OleDbDataAdapter
    {
        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(string consulta, OleDbConnection conexion)
        {
            SelectCommand = new OleDbCommand(consulta, conexion);
        }

        public OleDbCommand SelectCommand { get; set; }

        // Como el adaptador real: abre la conexion cerrada y la vuelve a cerrar
        public int Fill(System.Data.DataSet dataSet)
        {
            bool estabaCerrada = SelectCommand._conexion.State != ConnectionState.Open;
            if (estabaCerrada)
            {
                SelectCommand._conexion.Open();
            }

            try
            {
                System.Data.DataTable tabla = new System.Data.DataTable("Table");
                using (SqliteDataReader lector = SelectCommand.ComandoSqlite().ExecuteReader())
                {
                    tabla.Load(lector);
                }

                dataSet.Tables.Add(tabla);
                return tabla.Rows.Count;
            }
            finally
            {
                if (estabaCerrada)
                {
                    SelectCommand._conexion.Close();
                }
            }
        }
    }
}
