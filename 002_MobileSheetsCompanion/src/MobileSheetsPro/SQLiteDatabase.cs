/*
 * Wraps one Microsoft.Data.Sqlite connection behind Android-style helpers: it opens or creates a
 * database file, builds SELECT, INSERT, UPDATE and DELETE text from table names, column lists and
 * raw clause strings, and binds arguments. Positional "?" placeholders are rewritten by FixQuery
 * into named parameters "@c0", "@c1" and so on, in the order they appear. The query and write
 * methods lock on the connection object and report failure with a sentinel (-1, 0 or a Cursor over
 * null) instead of throwing; ExecSQL and ExecuteScalar let errors reach the caller. One
 * transaction at a time is tracked through BeginTransaction, SetTransactionSuccessful and
 * EndTransaction, which commits only when it was marked successful and otherwise rolls back. While
 * CacheCommands is true, Insert, Update and Delete also append a CachedSqlCommand describing each
 * write to CachedCommands.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;

namespace MobileSheetsPro
{
    /// <summary>
    /// Holds at most one open connection per instance; callers open it with OpenOrCreateDatabase
    /// before using the other methods and release it with Close.
    /// </summary>
    public class SQLiteDatabase
    {
        /// <summary>
        /// Null until OpenOrCreateDatabase and again after Close; it is also the lock object that
        /// serialises every statement run through this instance.
        /// </summary>
        protected SqliteConnection _conn = null;

        protected SqliteTransaction _lastTransaction = null;
        /// <summary>
        /// Set by BeginTransaction and disposed and cleared by EndTransaction; it can stay null
        /// while InTransaction is true if starting the transaction threw.
        /// </summary>
        protected SqliteTransaction _transaction;
        /// <summary>
        /// Decides commit versus rollback in EndTransaction; EndTransaction and Close reset it so
        /// each transaction starts unmarked.
        /// </summary>
        protected Boolean _transactionSuccessful = false;

        /// <summary>
        /// When true, Insert, Update and Delete also record what they wrote.
        /// </summary>
        private Boolean _cacheCommands = false;
        public Boolean CacheCommands { get { return _cacheCommands; } set { _cacheCommands = value; } }

        /// <summary>
        /// Locked on its own, separately from the connection, whenever a record is appended. Insert
        /// appends only once the new row id has been read, while Update and Delete append before
        /// running the statement and fill Keys and Values on the same object afterwards.
        /// </summary>
        private List<CachedSqlCommand> _cachedCommands = new List<CachedSqlCommand>();
        public List<CachedSqlCommand> CachedCommands { get { return _cachedCommands; } set { _cachedCommands = value; } } 

        /// <summary>
        /// Runs once before the type is first used and points SQLite's Windows directory settings
        /// at the app folder and at an "sqlite" subfolder. Each step has its own empty catch, so
        /// one failing step does not stop the others and the type initializer never throws. The
        /// folder is created before the second call, so that path exists when it is set.
        /// </summary>
        static SQLiteDatabase()
        {
            try
            {
                SQLitePCL.raw.sqlite3_win32_set_directory(1, StorageConfig.AppDir); /* Temp folder value */
            } catch { }
            try // Create an sqlite folder
            {
                Directory.CreateDirectory(StorageConfig.AppDir + Path.DirectorySeparatorChar + "sqlite");
            } catch { }
            try
            {
                SQLitePCL.raw.sqlite3_win32_set_directory(2, StorageConfig.AppDir + Path.DirectorySeparatorChar + "sqlite"); /* Data file folder value */
            }
            catch { }
        }

        public SQLiteDatabase() { }

        /// <summary>
        /// A failed open can leave _conn assigned but not open, so the connection state is checked
        /// as well as the null test.
        /// </summary>
        public Boolean IsOpen
        {
            get { return (_conn != null && _conn.State == System.Data.ConnectionState.Open); }
        }

        /// <summary>
        /// Inside the lock, any open transaction is ended first, which rolls it back unless it was
        /// marked successful; only then is the connection closed and dropped. EndTransaction takes
        /// the same lock again, and C# locks are re-entrant, so this does not deadlock. With no
        /// connection, only the flags are reset.
        /// </summary>
        public void Close()
        {
            if (_conn == null)
            {
                _InTransaction = false;
                _transactionSuccessful = false;
            }
            else
            {
                lock (_conn)
                {
                    if (InTransaction)
                    {
                        EndTransaction();
                    }
                    _conn?.Close();
                    _conn = null;
                    GC.Collect();
                    _InTransaction = false;
                    _transactionSuccessful = false;
                }
            }
        }

        public Boolean OpenOrCreateDatabase(String path, int version)
        {
            Boolean dbExists = false;
            if (System.IO.File.Exists(path)) // System.IO: File here is the model class
            {
                dbExists = true;
            }

            // When the app folder path contains "MobileSheetsPWA", a first SqliteException gets
            // one more Open attempt if the connection is still not open; a second failure reaches
            // the outer catch and returns false.
            Boolean isPWA = (StorageConfig.AppDir.Contains("MobileSheetsPWA"));

            try
            {
                _conn = new SqliteConnection("DataSource=" + path);
                try
                {
                    _conn.Open();
                }
                catch (SqliteException)
                {
                    if (isPWA)
                    {
                        if (_conn.State != System.Data.ConnectionState.Open)
                        {
                            _conn.Open();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                if (!dbExists)
                {
                    using (SqliteCommand createCommand = _conn.CreateCommand())
                    {
                        createCommand.CommandText = "PRAGMA user_version = " + version;
                        createCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does no null check and takes no lock; every caller has already checked _conn and holds
        /// the lock.
        /// </summary>
        protected SqliteCommand CreateCommand(string text)
        {
            SqliteCommand command = _conn.CreateCommand();
            command.CommandText = text;
            return command;
        }

        public int GetVersion()
        {
            lock (_conn)
            {
                int version = 0;

                try
                {
                    using (SqliteCommand command = CreateCommand("PRAGMA user_version"))
                    {
                        Object result = command.ExecuteScalar();
                        if (result != null)
                        {
                            return (int)(long)result;
                        }
                    }
                }
                catch (Exception)
                {
                }
                return version;
            }
        }

        /// <summary>
        /// Does nothing when no connection exists, but unlike the builder methods it passes
        /// database errors to the caller.
        /// </summary>
        public void ExecSQL(String sql)
        {
            if (_conn == null)
            {
                return;
            }

            lock (_conn)
            {
                try
                {
                    using (SqliteCommand cmd = CreateCommand(sql))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when no connection exists; errors
        /// propagate.
        /// </summary>
        public Object ExecuteScalar(String sql)
        {
            if (_conn == null)
            {
                return null;
            }

            lock (_conn)
            {
                try
                {
                    using (SqliteCommand cmd = CreateCommand(sql))
                    {
                        return cmd.ExecuteScalar();
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Same as the full overload, with no LIMIT clause.
        /// </summary>
        public Cursor Query(String table, String[] columns, String selection,
             Object[] selectionArgs, String groupBy, String having,
             String orderBy)
        {

            return Query(table, columns, selection, selectionArgs, groupBy, having, orderBy, null);
        }

        public Cursor Query(String table, String[] columns, String selection,
             Object[] selectionArgs, String groupBy, String having,
             String orderBy, String limit)
        {
            if (_conn == null)
            {
                return new Cursor(null);
            }

            lock (_conn)
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("SELECT ");
                    if (columns != null && columns.Length > 0)
                    {
                        bool first = true;
                        foreach (String col in columns)
                        {
                            if (!first)
                            {
                                sb.Append(',');
                            }
                            first = false;
                            sb.Append(col);
                        }
                    }
                    else
                    {
                        sb.Append("*");
                    }
                    sb.Append(" FROM ");
                    sb.Append(table);
                    if (selection != null)
                    {
                        sb.Append(" WHERE ");
                        sb.Append(selection);
                    }
                    if (groupBy != null)
                    {
                        sb.Append(" GROUP BY ");
                        sb.Append(groupBy);
                    }
                    if (having != null)
                    {
                        sb.Append(" HAVING ");
                        sb.Append(having);
                    }
                    if (orderBy != null)
                    {
                        sb.Append(" ORDER BY ");
                        sb.Append(orderBy);
                    }
                    if (limit != null)
                    {
                        sb.Append(" LIMIT ");
                        sb.Append(limit);
                    }


                    SqliteCommand command;
                    // Placeholders are rewritten only when arguments exist; without arguments any
                    // "?" is left in the text as it is. Every '?' in the assembled text counts,
                    // including one inside a quoted literal, so the number of placeholders must
                    // match selectionArgs.Length.
                    if (selectionArgs != null && selectionArgs.Length > 0)
                    {
                        String sql2 = FixQuery(sb);
                        command = CreateCommand(sql2);
                        if (selectionArgs != null)
                        {
                            for (int i = 0; i < selectionArgs.Length; i++)
                            {
                                command.Parameters.AddWithValue("@c" + i, selectionArgs[i]);
                            }
                        }
                    }
                    else
                    {
                        command = CreateCommand(sb.ToString());
                    }
                    return new Cursor(command);
                }
                catch (Exception)
                {
                }
                return new Cursor(null);
            }
        }

        protected string FixQuery(StringBuilder sql)
        {
            int curr = 0;
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] == '?')
                {
                    sql.Remove(i, 1);
                    sql.Insert(i, "@c" + curr);
                    curr++;
                }
            }
            return sql.ToString();
        }

        public long Insert(String table, String nullColumnHack, ContentValues values)
        {
            if (_conn == null)
            {
                return -1;
            }

            lock (_conn)
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("INSERT INTO ");
                    sb.Append(table);
                    sb.Append('(');
                    sb.Append(values.RowsToString());
                    sb.Append(')');
                    sb.Append(" VALUES");
                    sb.Append('(');

                    // Two values produce "VALUES(?,?)", which FixQuery turns into
                    // "VALUES(@c0,@c1)".
                    for (int i = 0; i < values.Count; i++)
                    {
                        sb.Append(i > 0 ? ",?" : "?");
                    }
                    sb.Append(')');

                    CachedSqlCommand cmd = null;
                    if (_cacheCommands)
                    {
                        cmd = new CachedSqlCommand(CachedSqlCommand.SqlType.Insert);
                        cmd.Table = table;
                    }
                    

                    if (values.Count > 0)
                    {
                        using (SqliteCommand command = CreateCommand(FixQuery(sb)))
                        {
                            int i = 0;
                            // Copies each column/value pair into the cache record; this loop does
                            // nothing else, and binding happens in the next loop.
                            foreach (KeyValuePair<string, Object> value in values.Table)
                            {
                                if (_cacheCommands)
                                {
                                    cmd.Keys.Add(value.Key);
                                    cmd.Values.Add(value.Value);
                                }
                            }
                            foreach (Object val in values.Values())
                            {
                                command.Parameters.AddWithValue("@c" + i, val);
                                i++;
                            }
                            command.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        using (SqliteCommand command = CreateCommand(sb.ToString()))
                        {
                            command.ExecuteNonQuery();
                        }
                    }

                    // last_insert_rowid is tracked per connection, and the lock is still held, so
                    // it returns the id of the row inserted just above.
                    using (SqliteCommand command = CreateCommand("SELECT last_insert_rowid();"))
                    {
                        Object o = command.ExecuteScalar();
                        if (o != null)
                        {
                            int toReturn = (int)(Int64)o;
                            if (_cacheCommands)
                            {
                                cmd.InsertedId = toReturn;
                                lock (CachedCommands)
                                {
                                    CachedCommands.Add(cmd);
                                }
                                return cmd.InsertedId;
                            }
                            else
                            {
                                return toReturn;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                return -1;
            }
        }

        public int Update(String table, ContentValues values, String whereClause, Object[] whereArgs)
        {
            if (_conn == null)
            {
                return -1;
            }

            lock (_conn)
            {
                try
                {
                    StringBuilder sb = new StringBuilder(120);
                    sb.Append("UPDATE ");
                    sb.Append(table);
                    sb.Append(" SET ");

                    int i = 0;
                    foreach (String colName in values.KeySet())
                    {
                        sb.Append((i > 0) ? "," : "");
                        sb.Append(colName);
                        sb.Append("=?");
                        i++;
                    }
                    if (!String.IsNullOrEmpty(whereClause))
                    {
                        sb.Append(" WHERE ");
                        sb.Append(whereClause);
                    }

                    CachedSqlCommand cmd = null;
                    if (_cacheCommands)
                    {
                        cmd = new CachedSqlCommand(CachedSqlCommand.SqlType.Update);
                        cmd.Table = table;
                        cmd.Where = whereClause;
                        // Where arguments are copied only when a where clause exists, matching the
                        // fact that they are only placeholders inside that clause.
                        if (!String.IsNullOrEmpty(whereClause) && whereArgs != null && whereArgs.Length > 0)
                        {
                            cmd.WhereArgs.AddRange(whereArgs);
                        }
                        lock (CachedCommands)
                        {
                            CachedCommands.Add(cmd);
                        }
                    }

                    if (values.Count > 0 || (whereArgs != null && whereArgs.Length > 0))
                    {
                        using (SqliteCommand command = CreateCommand(FixQuery(sb)))
                        {
                            int j = 0;
                            foreach (var value in values.Table)
                            {
                                if (_cacheCommands)
                                {
                                    cmd.Keys.Add(value.Key);
                                    cmd.Values.Add(value.Value);
                                }
                            }
                            foreach (Object val in values.Values())
                            {
                                command.Parameters.AddWithValue("@c" + j, val);
                                j++;
                            }
                            if (whereArgs != null)
                            {
                                for (int k = 0; k < whereArgs.Length; k++)
                                {
                                    command.Parameters.AddWithValue("@c" + j, whereArgs[k]);
                                    j++;
                                }
                            }
                            return command.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        using (SqliteCommand command = CreateCommand(sb.ToString()))
                        {
                            return command.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception)
                {
                }
                return -1;
            }
        }

        public int Delete(String table, String whereClause, Object[] whereArgs)
        {
            if (_conn == null)
            {
                return -1;
            }

            lock (_conn)
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("DELETE FROM ");
                    sb.Append(table);
                    if (!String.IsNullOrEmpty(whereClause))
                    {
                        sb.Append(" WHERE ");
                        sb.Append(whereClause);
                    }

                    CachedSqlCommand cmd = null;
                    if (_cacheCommands)
                    {
                        cmd = new CachedSqlCommand(CachedSqlCommand.SqlType.Delete);
                        cmd.Table = table;
                        cmd.Where = whereClause;
                        if (!String.IsNullOrEmpty(whereClause) && whereArgs != null && whereArgs.Length > 0)
                        {
                            cmd.WhereArgs.AddRange(whereArgs);
                        }
                        lock (CachedCommands)
                        {
                            CachedCommands.Add(cmd);
                        }
                    }

                    if (whereArgs != null && whereArgs.Length > 0)
                    {
                        using (SqliteCommand command = CreateCommand(FixQuery(sb)))
                        {
                            for (int i = 0; i < whereArgs.Length; i++)
                            {
                                command.Parameters.AddWithValue("@c" + i, whereArgs[i]);
                            }
                            return command.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        using (SqliteCommand command = CreateCommand(sb.ToString()))
                        {
                            return command.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception)
                {
                }
                return 0;
            }
        }

        /// <summary>
        /// Transactions do not nest: a call while one is open is ignored, so the first
        /// EndTransaction from any caller finishes the single transaction. InTransaction becomes
        /// true even if starting the transaction threw; _transaction then stays null and
        /// EndTransaction only resets the flags.
        /// </summary>
        public void BeginTransaction()
        {
            if (_conn == null)
            {
                return;
            }

            lock (_conn)
            {
                if (InTransaction)
                {
                    return;
                }

                try
                {
                    _transaction = _conn.BeginTransaction();
                }
                catch (Exception)
                {
                }
                _InTransaction = true;
            }
        }

        private Boolean _InTransaction = false;
        public Boolean InTransaction { get { return _InTransaction; } private set { _InTransaction = value; } }

        /// <summary>
        /// Only sets a flag and has no effect outside a transaction; the commit itself happens in
        /// EndTransaction.
        /// </summary>
        public void SetTransactionSuccessful()
        {
            if (!InTransaction)
            {
                return;
            }
            _transactionSuccessful = true;
        }

        /// <summary>
        /// Commits when marked successful and rolls back otherwise; errors from either are
        /// swallowed. The flags are reset and the transaction disposed whether or not that
        /// succeeded, so BeginTransaction can start a new one afterwards.
        /// </summary>
        public void EndTransaction()
        {
            if (_conn == null)
            {
                return;
            }

            lock (_conn)
            {
                if (InTransaction)
                {
                    try
                    {
                        if (_transaction != null)
                        {
                            if (_transactionSuccessful)
                            {
                                _transaction.Commit();
                            }
                            else
                            {
                                _transaction.Rollback();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    _InTransaction = false;
                    _transactionSuccessful = false;
                    if (_transaction != null)
                    {
                        _transaction.Dispose();
                        _transaction = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the raw connection, which may be null; work done through it bypasses this class's
        /// lock and transaction tracking.
        /// </summary>
        public SqliteConnection GetConnection() { return _conn; }
    }
}
