// Stand-in for the GeneXus .NET runtime: the context and its session, only the members that
// the procedure and its example call.
namespace GeneXus.Application {
   using System;
   using System.Collections.Generic;
   using GeneXus.Data;
   using GeneXus.Http;
   using GeneXus.Utils;

   public interface IGxContext
   {
      LocalUtil localUtil { get; }
      short Gx_err { get; set; }
      IGxDataStore GetDataStore( string name );
      void SetDefaultTheme( string name );
      void SetSubmitInitialConfig( IGxContext context );
      IGxSession GetSession( );
      void CloseConnections( );
   }

   public class GxContext : IGxContext
   {
      internal Dictionary<string, IGxDataStore> DataStores = new Dictionary<string, IGxDataStore>(StringComparer.OrdinalIgnoreCase);
      private GxSession session = new GxSession();

      public LocalUtil localUtil { get; } = new LocalUtil();
      public short Gx_err { get; set; }

      public IGxDataStore GetDataStore( string name )
      {
         return DataStores.GetValueOrDefault(name);
      }

      /// <summary>
      /// Nothing is rendered here, so the theme has no effect.
      /// </summary>
      public void SetDefaultTheme( string name )
      {
      }

      /// <summary>
      /// A context made for a background run starts with the session values of the context
      /// that submits it.
      /// </summary>
      public void SetSubmitInitialConfig( IGxContext context )
      {
         session = new GxSession(((GxSession)context.GetSession()).values);
      }

      public IGxSession GetSession( )
      {
         return session;
      }

      public void CloseConnections( )
      {
         foreach ( IGxDataStore ds in DataStores.Values )
         {
            ds.Close();
         }
      }
   }
}

namespace GeneXus.Http {
   using System.Collections.Generic;

   public interface IGxSession
   {
      string Get( string key );
      void Set( string key, string value );
   }

   public class GxSession : IGxSession
   {
      internal readonly Dictionary<string, string> values ;

      public GxSession( ) : this(new Dictionary<string, string>())
      {
      }

      internal GxSession( Dictionary<string, string> values )
      {
         this.values = new Dictionary<string, string>(values);
      }

      public string Get( string key )
      {
         return values.GetValueOrDefault(key, "");
      }

      public void Set( string key, string value )
      {
         values[key] = value;
      }
   }
}
