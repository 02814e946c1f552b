// Stand-in for the phone's LINQ to SQL (System.Data.Linq) over a SQL CE file in isolated storage:
// the same calls, handed to SQLite through Microsoft.Data.Sqlite. isostore:/X is file X in the
// phone's isolated store folder.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Data.Linq.Mapping;
using System.Windows;
using Microsoft.Data.Sqlite;

namespace System.Data.Linq.Mapping
{
    /// <summary>
    /// Has no Name here, so each table is named after its class, and the attribute is never
    /// checked: every public Table&lt;T&gt; field gets a table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        /// <summary>
        /// Read nowhere here: CreateDatabase makes int columns INTEGER and all others TEXT, while
        /// LINQ to SQL builds columns from DbType.
        /// </summary>
        public string DbType { get; set; }
    }
}

namespace System.Data.Linq
{
    public class DataContext : IDisposable
    {
        private readonly string path;
        internal readonly List<ITable> Tables = new List<ITable>();

        /// <summary>Fills the subclass's Table&lt;T&gt; fields.</summary>
        public DataContext(string connection)
        {
            path = Path.Combine(PhoneHost.IsolatedStore, connection.Substring("isostore:/".Length));
            foreach (FieldInfo field in GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Table<>)))
            {
                ITable table = (ITable)Activator.CreateInstance(field.FieldType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this }, null);
                field.SetValue(this, table);
                Tables.Add(table);
            }
        }

        internal SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            connection.Open();
            return connection;
        }

        public bool DatabaseExists() { return File.Exists(path); }

        /// <summary>A table per [Table] class, its columns from [Column].</summary>
        public void CreateDatabase()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (SqliteConnection connection = Open())
                foreach (ITable table in Tables)
                {
                    SqliteCommand command = connection.CreateCommand();
                    command.CommandText = "CREATE TABLE " + table.Name + " (" + string.Join(", ", table.Columns.Select(Definition)) + ")";
                    command.ExecuteNonQuery();
                }
        }

        private static string Definition(PropertyInfo column)
        {
            ColumnAttribute mapping = column.GetCustomAttribute<ColumnAttribute>();
            string type = column.PropertyType == typeof(int) ? "INTEGER" : "TEXT";
            return column.Name + " " + type + (mapping.IsPrimaryKey ? " PRIMARY KEY" : "") + (mapping.IsDbGenerated ? " AUTOINCREMENT" : "");
        }

        /// <summary>Writes every queued insert in one transaction; a failure writes none.</summary>
        public void SubmitChanges()
        {
            // Only entities given to InsertOnSubmit are written here; changes made to entities
            // read back are not saved, unlike LINQ to SQL, which tracks and saves them.
            using (SqliteConnection connection = Open())
            using (SqliteTransaction transaction = connection.BeginTransaction())
            {
                foreach (ITable table in Tables) table.Submit(connection, transaction);
                transaction.Commit();
                foreach (ITable table in Tables) table.Clear();
            }
        }

        public void Dispose() { }
    }

    internal interface ITable
    {
        string Name { get; }
        PropertyInfo[] Columns { get; }
        void Submit(SqliteConnection connection, SqliteTransaction transaction);
        void Clear();
    }

    /// <summary>
    /// Only IEnumerable here, not IQueryable as in LINQ to SQL: each enumeration reads every row
    /// into new objects and any Where runs in memory.
    /// </summary>
    public sealed class Table<TEntity> : IEnumerable<TEntity>, ITable where TEntity : class, new()
    {
        private readonly DataContext context;
        private readonly List<TEntity> inserts = new List<TEntity>();

        internal Table(DataContext context) { this.context = context; }

        public string Name { get { return typeof(TEntity).Name; } }

        public PropertyInfo[] Columns
        {
            get { return typeof(TEntity).GetProperties().Where(p => p.GetCustomAttribute<ColumnAttribute>() != null).ToArray(); }
        }

        public void InsertOnSubmit(TEntity entity) { inserts.Add(entity); }

        void ITable.Clear() { inserts.Clear(); }

        /// <summary>Parameterised INSERTs; generated keys are read back into the entities.</summary>
        void ITable.Submit(SqliteConnection connection, SqliteTransaction transaction)
        {
            PropertyInfo[] written = Columns.Where(c => !c.GetCustomAttribute<ColumnAttribute>().IsDbGenerated).ToArray();
            PropertyInfo generated = Columns.FirstOrDefault(c => c.GetCustomAttribute<ColumnAttribute>().IsDbGenerated);
            foreach (TEntity entity in inserts)
            {
                SqliteCommand command = connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText = "INSERT INTO " + Name + " (" + string.Join(", ", written.Select(c => c.Name)) + ") VALUES ("
                    + string.Join(", ", written.Select(c => "@" + c.Name)) + "); SELECT last_insert_rowid()";
                foreach (PropertyInfo column in written) command.Parameters.AddWithValue("@" + column.Name, column.GetValue(entity) ?? DBNull.Value);
                long key = (long)command.ExecuteScalar();
                if (generated != null) generated.SetValue(entity, (int)key);
            }
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            List<TEntity> rows = new List<TEntity>();
            PropertyInfo[] columns = Columns;
            using (SqliteConnection connection = context.Open())
            {
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "SELECT " + string.Join(", ", columns.Select(c => c.Name)) + " FROM " + Name;
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        TEntity row = new TEntity();
                        for (int i = 0; i < columns.Length; i++)
                            if (!reader.IsDBNull(i)) columns[i].SetValue(row, Convert.ChangeType(reader.GetValue(i), columns[i].PropertyType));
                        rows.Add(row);
                    }
            }
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
