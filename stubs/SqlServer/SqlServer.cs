// Stand-in for System.Data.SqlClient: SQL Server can't be had here, so MariaDB stands in for it.
// Only the members that src/ calls; each stored-procedure call is handed to MariaDB through MySqlConnector.
// Declared in the global namespace, which C# searches before `using System.Data.SqlClient;`.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySqlConnector;

/// <summary>
/// Commands run only through ExecuteReader, which borrows the wrapped MySqlConnection and returns
/// buffered tables for SqlDataReader to walk.
/// </summary>
public class SqlConnection : IDisposable
{
    internal readonly MySqlConnection Connection;
    public SqlConnection(string connectionString) { Connection = new MySqlConnection(connectionString); }
    public void Open() { Connection.Open(); }
    public void Dispose() { Connection.Dispose(); }
}

public class SqlParameter
{
    public string ParameterName;
    public object Value;
    /// <summary>
    /// dbType is ignored here, whereas SqlClient's SqlParameter keeps it as SqlDbType.
    /// </summary>
    public SqlParameter(string parameterName, SqlDbType dbType) { ParameterName = parameterName; }
}

public class SqlParameterCollection
{
    internal readonly List<SqlParameter> Items = new List<SqlParameter>();
    public SqlParameter Add(SqlParameter parameter) { Items.Add(parameter); return parameter; }
    public SqlParameter Add(string parameterName, SqlDbType dbType) { return Add(new SqlParameter(parameterName, dbType)); }
    public SqlParameter AddWithValue(string parameterName, object value) { return Add(new SqlParameter(parameterName, SqlDbType.Variant) { Value = value }); }
}

public class SqlCommand : IDisposable
{
    private readonly string procedure;
    private readonly SqlConnection connection;
    /// <summary>
    /// Stored but never read: the text always runs as a procedure call, whereas SqlClient runs
    /// CommandType.Text as a query.
    /// </summary>
    public CommandType CommandType { get; set; }
    public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();
    public SqlCommand(string procedure, SqlConnection connection) { this.procedure = procedure.Replace("dbo.", ""); this.connection = connection; }

    // "dbo.Name" runs CALL Name(...) with every parameter the procedure declares; those not set go as NULL, as SQL Server's defaults do.
    // All result sets are read before the reader is handed over, so a second command may run while it is open.
    public SqlDataReader ExecuteReader()
    {
        var names = new List<string>();
        using (var lookup = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @name ORDER BY ORDINAL_POSITION", connection.Connection))
        {
            lookup.Parameters.AddWithValue("@name", procedure);
            using (var reader = lookup.ExecuteReader())
                while (reader.Read()) names.Add(reader.GetString(0));
        }
        using (var call = new MySqlCommand("CALL " + procedure + "(" + string.Join(", ", names.Select(n => "@" + n)) + ")", connection.Connection))
        {
            foreach (var name in names)
            {
                var given = Parameters.Items.LastOrDefault(p => p.ParameterName.TrimStart('@').Equals(name, StringComparison.OrdinalIgnoreCase));
                call.Parameters.AddWithValue("@" + name, given?.Value ?? DBNull.Value);
            }
            var tables = new List<DataTable>();
            using (var reader = call.ExecuteReader())
                do
                {
                    var table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                    tables.Add(table);
                } while (reader.NextResult());
            return new SqlDataReader(tables);
        }
    }
    public void Dispose() { }
}

public class SqlDataReader : IDisposable
{
    private readonly List<DataTable> tables;
    private int table, row = -1;
    internal SqlDataReader(List<DataTable> tables) { this.tables = tables; }
    private DataTable Current { get { return table < tables.Count ? tables[table] : new DataTable(); } }
    public bool HasRows { get { return Current.Rows.Count > 0; } }
    public bool Read() { return ++row < Current.Rows.Count; }
    public bool NextResult() { row = -1; return ++table < tables.Count; }
    public object this[int ordinal] { get { return Current.Rows[row][ordinal]; } }
    public object this[string name] { get { return Current.Rows[row][name]; } }
    /// <summary>
    /// An unknown name gives -1 here, whereas SqlClient's GetOrdinal throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int GetOrdinal(string name) { return Current.Columns.IndexOf(name); }
    public bool IsDBNull(int ordinal) { return this[ordinal] is DBNull; }
    public void Close() { }
    public void Dispose() { }
}
