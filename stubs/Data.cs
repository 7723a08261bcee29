// Stand-in for the GeneXus .NET runtime: data stores and cursors, only the members that the
// procedure and its example call. The database work is done by Npgsql.
namespace GeneXus.Data {
   using Npgsql;

   /// <summary>
   /// One named data store of a context, with its database connection, opened on first use.
   /// </summary>
   public interface IGxDataStore
   {
      NpgsqlConnection Connection { get; }
      void Close( );
   }

   public class GxDataStore : IGxDataStore
   {
      private readonly string connectionString ;
      private NpgsqlConnection connection ;

      public GxDataStore( string connectionString )
      {
         this.connectionString = connectionString;
      }

      public NpgsqlConnection Connection
      {
         get {
            if ( connection == null )
            {
               connection = new NpgsqlConnection(connectionString);
               connection.Open();
            }
            return connection;
         }
      }

      public void Close( )
      {
         connection?.Dispose();
         connection = null;
      }
   }
}

namespace GeneXus.Data.NTier {
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Text.RegularExpressions;
   using GeneXus.Application;
   using Npgsql;

   public static class DataStoreUtil
   {
      /// <summary>
      /// Gives the context a data store for each GX_CONNECTION_&lt;NAME&gt; setting.
      /// </summary>
      public static void LoadDataStores( IGxContext context )
      {
         foreach ( DictionaryEntry setting in Environment.GetEnvironmentVariables() )
         {
            string key = (string)setting.Key;
            if ( key.StartsWith("GX_CONNECTION_") )
            {
               ((GxContext)context).DataStores[key.Substring(14)] = new GxDataStore((string)setting.Value);
            }
         }
      }
   }

   [Flags]
   public enum GxErrorMask
   {
      GX_NOMASK = 0,
      GX_MASKLOOPLOCK = 1
   }

   public interface IFieldGetter
   {
      string getString( int col, int len );
      DateTime getGXDate( int col );
      bool wasNull( int col );
   }

   public interface IDataStoreHelper
   {
      ICursor[] getCursors( );
      void getResults( int cursor, IFieldGetter rslt, Object[] buf );
   }

   public class DataStoreHelperBase
   {
   }

   public class CursorDef
   {
      internal readonly string sql ;

      // Only the statement is used here; the other settings are taken as the procedure gives them.
      public CursorDef( string name, string sql, bool prepared, GxErrorMask errorMask, bool forUpdate, IDataStoreHelper helper, int blockSize, bool cached, bool hasBlobs )
      {
         this.sql = sql;
      }
   }

   public interface ICursor
   {
   }

   /// <summary>
   /// The rows of one execution are read in full when it runs, so that another cursor can run
   /// on the same connection while this one is still being read. Columns count from 1.
   /// </summary>
   public class Cursor : ICursor, IFieldGetter
   {
      internal readonly CursorDef def ;
      internal readonly List<Object[]> rows = new List<Object[]>();
      internal int pos ;

      public Cursor( CursorDef def )
      {
         this.def = def;
      }

      public string getString( int col, int len )
      {
         return wasNull(col) ? "" : (string)rows[pos][col - 1];
      }

      public DateTime getGXDate( int col )
      {
         return wasNull(col) ? DateTime.MinValue : ((DateOnly)rows[pos][col - 1]).ToDateTime(TimeOnly.MinValue);
      }

      public bool wasNull( int col )
      {
         return rows[pos][col - 1] is DBNull;
      }
   }

   public class ForEachCursor : Cursor
   {
      public ForEachCursor( CursorDef def ) : base(def)
      {
      }
   }

   public interface IDataStoreProvider
   {
      void execute( int cursor, Object[] parms );
      int getStatus( int cursor );
      void readNext( int cursor );
      void close( int cursor );
   }

   /// <summary>
   /// Runs the helper's cursors on the context's Default data store and copies each current row
   /// into that cursor's buffers.
   /// </summary>
   public class DataStoreProvider : IDataStoreProvider
   {
      private readonly IGxContext context ;
      private readonly IDataStoreHelper helper ;
      private readonly Object[][] buffers ;
      private readonly Cursor[] cursors ;

      public DataStoreProvider( IGxContext context, IDataStoreHelper helper, Object[][] buffers )
      {
         this.context = context;
         this.helper = helper;
         this.buffers = buffers;
         cursors = Array.ConvertAll(helper.getCursors(), c => (Cursor)c);
      }

      /// <summary>
      /// The statement names its parameters :Name; the distinct names, in order of first
      /// appearance, take the items of parms.
      /// </summary>
      public void execute( int cursor, Object[] parms )
      {
         Cursor c = cursors[cursor];
         using NpgsqlCommand cmd = new NpgsqlCommand(c.def.sql, context.GetDataStore("Default").Connection);
         foreach ( Match m in Regex.Matches(c.def.sql, @":(\w+)") )
         {
            if ( ! cmd.Parameters.Contains(m.Groups[1].Value) )
            {
               cmd.Parameters.AddWithValue(m.Groups[1].Value, parms[cmd.Parameters.Count]);
            }
         }
         c.rows.Clear();
         c.pos = 0;
         using ( NpgsqlDataReader reader = cmd.ExecuteReader() )
         {
            while ( reader.Read() )
            {
               Object[] row = new Object[reader.FieldCount];
               reader.GetValues(row);
               c.rows.Add(row);
            }
         }
         fetch(cursor);
      }

      public int getStatus( int cursor )
      {
         Cursor c = cursors[cursor];
         return c.pos < c.rows.Count ? 0 : 101;
      }

      public void readNext( int cursor )
      {
         cursors[cursor].pos++;
         fetch(cursor);
      }

      public void close( int cursor )
      {
         cursors[cursor].rows.Clear();
      }

      private void fetch( int cursor )
      {
         if ( getStatus(cursor) == 0 )
         {
            helper.getResults(cursor, cursors[cursor], buffers[cursor]);
         }
      }
   }
}
