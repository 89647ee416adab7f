/*
 * Runs parameterized queries against the PostgreSQL connection string named tsbReports. It also
 * builds optional SQL filter fragments whose parameters go into the same dictionary later passed
 * to GetDataTable, and turns object lists into DataTables.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using Npgsql;

namespace ShareFunc
{
    public static class DBFunc
    {
        /// <summary>
        /// 執行查詢，參數以 @名稱 傳入
        /// </summary>
        public static DataTable GetDataTable(string sql, Dictionary<string, object> parameters = null)
        {
            // Each call creates its own connection from configuration. Fill opens and closes it,
            // and the using blocks dispose it.
            string connectionString = ConfigurationManager.ConnectionStrings["tsbReports"].ConnectionString;
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                if (parameters != null)
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        // Null values are sent to the database as NULL.
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                    }
                }
                DataTable table = new DataTable();
                using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                {
                    adapter.Fill(table);
                }
                return table;
            }
        }

        /// <summary>
        /// 搜尋條件有值時，回傳 " and 欄位 op @key" 的條件並加入參數；op 為 like 時比對部分字串，prefix 時比對開頭
        /// </summary>
        public static string Filter(Dictionary<string, string> searchValue, Dictionary<string, object> parameters, string key, string column, string op = "=")
        {
            string value;
            // Missing or empty search values add nothing. Callers can append every filter, and
            // only the filled fields narrow the query.
            if (!searchValue.TryGetValue(key, out value) || string.IsNullOrEmpty(value)) return "";
            parameters["@" + key] = value;
            // For key Name on column n.name, like gives " and n.name like '%' || @Name || '%'",
            // and prefix gives " and n.name like @Name || '%'". Any other op is placed as given
            // between the column and the parameter.
            if (op == "like") return " and " + column + " like '%' || @" + key + " || '%'";
            if (op == "prefix") return " and " + column + " like @" + key + " || '%'";
            return " and " + column + " " + op + " @" + key;
        }

        /// <summary>
        /// 物件清單轉成 DataTable，欄位為公開屬性
        /// </summary>
        public static DataTable ModelToDT<T>(IEnumerable<T> models)
        {
            DataTable table = new DataTable();
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                // A Nullable property becomes a column of its underlying type, because DataTable
                // columns cannot hold Nullable types. Null property values are stored as DBNull.
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }
            foreach (T model in models)
            {
                DataRow row = table.NewRow();
                foreach (PropertyInfo property in properties)
                {
                    row[property.Name] = property.GetValue(model) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
