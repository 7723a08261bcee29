/*
 * Builds a text listing, for each OrgCaraUsr record linked to the session user, the days of the
 * current five-day span that no ActCal row covers. Cursor P002H2 yields the linked active records.
 * For each one, executePrivate walks the days of the span and calls S111, which runs cursor P002H3
 * to test whether any ActCal row for that user covers the day. Uncovered days are joined into a
 * list for that record and appended to AV17HTML. The text is reset to empty when no record has a
 * gap. initialize must run before executePrivate, because it sets today's date and builds the
 * provider and buffers that getResults fills.
 */
namespace GeneXus.Programs {
   using System;
   using System.Threading;
   using GeneXus.Application;
   using GeneXus.Data;
   using GeneXus.Data.NTier;
   using GeneXus.Http;
   using GeneXus.Procedure;
   using GeneXus.Utils;
   /// <summary>
   /// Procedure with a single output string; the cursors fill one-element arrays, and
   /// executePrivate and S111 copy them into the A-prefixed fields one row at a time.
   /// </summary>
   public class pract_resp_faltantes_asignar : GXProcedure
   {
      /// <summary>
      /// Standalone entry point: creates its own context and sets IsMain, so cleanup also closes
      /// the database connections.
      /// </summary>
      public pract_resp_faltantes_asignar( )
      {
         context = new GxContext(  );
         DataStoreUtil.LoadDataStores( context);
         dsAFPrivado = context.GetDataStore("AFPrivado");
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("TemaAdminLTE");
      }

      /// <summary>
      /// Used when called from another program: shares that caller's context and leaves IsMain
      /// false, so the connections stay open for the caller.
      /// </summary>
      public pract_resp_faltantes_asignar( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsAFPrivado = context.GetDataStore("AFPrivado");
         dsDefault = context.GetDataStore("Default");
      }

      public void release( )
      {
      }

      /// <summary>
      /// Synchronous call; initialize has to precede executePrivate because it sets Gx_date and
      /// builds pr_default.
      /// </summary>
      public void execute( out string aP0_HTML )
      {
         this.AV17HTML = "" ;
         initialize();
         executePrivate();
         aP0_HTML=this.AV17HTML;
      }

      public string executeUdp( )
      {
         // Passes the aP0_HTML field as the out target, then returns AV17HTML, which holds the
         // same text.
         this.execute(out aP0_HTML);
         return AV17HTML ;
      }

      /// <summary>
      /// Runs the work on a fresh instance in the thread pool. The out value is read from this
      /// instance, whose AV17HTML was just set to an empty string, so the caller receives "" rather
      /// than the list built by the queued work.
      /// </summary>
      public void executeSubmit( out string aP0_HTML )
      {
         this.AV17HTML = "" ;
         pract_resp_faltantes_asignar objpract_resp_faltantes_asignar;
         objpract_resp_faltantes_asignar = new pract_resp_faltantes_asignar();
         objpract_resp_faltantes_asignar.AV17HTML = "" ;
         objpract_resp_faltantes_asignar.context.SetSubmitInitialConfig(context);
         objpract_resp_faltantes_asignar.initialize();
         // PropagateCulture wraps the callback so that the worker thread runs with this thread's
         // culture.
         ThreadPool.QueueUserWorkItem( PropagateCulture(new WaitCallback( executePrivateCatch )),objpract_resp_faltantes_asignar);
         aP0_HTML=this.AV17HTML;
      }

      /// <summary>
      /// Logs any exception from the background run to the event log under "Design", then rethrows
      /// it.
      /// </summary>
      void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((pract_resp_faltantes_asignar)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Design", e);
            throw;
         }
      }

      void executePrivate( )
      {
         AV8ActSupUseCod = AV28WEBSESSION.Get("SES_CODIGO_USUARIO");
         // Offset back to the day whose Dow value is 2. With a Dow of 5 today, AV14DIA is 3: the
         // start is three days back and the end is four days after that, giving a five-day span. A
         // Dow of 1 gives -1, so the start falls on the following day.
         AV14DIA = (short)(DateTimeUtil.Dow( Gx_date)-2);
         AV10CActFchIni = DateTimeUtil.DAdd(Gx_date,-AV14DIA);
         AV9CActFchFin = DateTimeUtil.DAdd(AV10CActFchIni,4);
         // Header naming the span; both dates are formatted by DToC in mode 2 with a "/" separator
         // and then trimmed.
         AV17HTML = "Colaboradores faltantes de asignar esta semana del " + StringUtil.Trim( context.localUtil.DToC( AV10CActFchIni, 2, "/")) + " hasta " + StringUtil.Trim( context.localUtil.DToC( AV9CActFchFin, 2, "/")) + ":  " ;
         // AV16FALTA becomes 1 once any record has an uncovered day; at the end it decides whether
         // the text is kept.
         AV16FALTA = 0;
         /* Using cursor P002H2 */
         pr_default.execute(0, new Object[] {AV8ActSupUseCod});
         // Status 101 marks the end of the result set. Each pass handles one record, in
         // OrgCUseApePat then OrgCUseNom order.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A44OrgJUseCod = P002H2_A44OrgJUseCod[0];
            n44OrgJUseCod = P002H2_n44OrgJUseCod[0];
            A391OrgFchIniReg = P002H2_A391OrgFchIniReg[0];
            n391OrgFchIniReg = P002H2_n391OrgFchIniReg[0];
            A43OrgCUseCod = P002H2_A43OrgCUseCod[0];
            A385OrgCUseApePat = P002H2_A385OrgCUseApePat[0];
            n385OrgCUseApePat = P002H2_n385OrgCUseApePat[0];
            A388OrgCUseNom = P002H2_A388OrgCUseNom[0];
            n388OrgCUseNom = P002H2_n388OrgCUseNom[0];
            A385OrgCUseApePat = P002H2_A385OrgCUseApePat[0];
            n385OrgCUseApePat = P002H2_n385OrgCUseApePat[0];
            A388OrgCUseNom = P002H2_A388OrgCUseNom[0];
            n388OrgCUseNom = P002H2_n388OrgCUseNom[0];
            AV25VAR_OrgFchIniReg = A391OrgFchIniReg;
            AV24VAR_OrgCUseCod = A43OrgCUseCod;
            // Day checking starts at the span start, or at OrgFchIniReg when that is later, so
            // days before it are never reported. Example: for a span of days 10 to 14 with
            // OrgFchIniReg on day 12, only days 12, 13 and 14 are checked.
            AV23VAR_FCH_INI = AV10CActFchIni;
            AV11CAD = "";
            if ( ( AV25VAR_OrgFchIniReg > AV23VAR_FCH_INI ) )
            {
               AV23VAR_FCH_INI = AV25VAR_OrgFchIniReg;
            }
            // Inclusive loop over each day up to the span end; S111 sets AV15Enc to 1 when an
            // ActCal row covers AV23VAR_FCH_INI.
            while ( ( AV23VAR_FCH_INI <= AV9CActFchFin ) )
            {
               S111 ();
               if ( returnInSub )
               {
                  pr_default.close(0);
                  cleanup();
                  return;
               }
               // Uncovered day: it is added to AV11CAD as a comma-separated list, with no
               // separator before the first entry.
               if ( AV15Enc == 0 )
               {
                  AV16FALTA = 1;
                  if ( StringUtil.StrCmp(AV11CAD, "") == 0 )
                  {
                     AV11CAD = StringUtil.Trim( context.localUtil.DToC( AV23VAR_FCH_INI, 2, "/")) ;
                  }
                  else
                  {
                     AV11CAD = AV11CAD + ", " + StringUtil.Trim( context.localUtil.DToC( AV23VAR_FCH_INI, 2, "/")) ;
                  }
               }
               AV23VAR_FCH_INI = DateTimeUtil.DAdd(AV23VAR_FCH_INI,1);
            }
            // An entry is added only for records with at least one uncovered day: the trimmed
            // OrgCUseNom, the first character of OrgCUseApePat with a period, and the day list in
            // parentheses.
            if ( StringUtil.StrCmp(AV11CAD, "") != 0 )
            {
               AV17HTML = AV17HTML + "  *" + StringUtil.Trim( A388OrgCUseNom) + " " + StringUtil.Substring( A385OrgCUseApePat, 1, 1) + ". (" + AV11CAD + ") /   " ;
            }
            // S111 opens and closes cursor 1 for each day while cursor 0 stays open on the current
            // record.
            pr_default.readNext(0);
         }
         pr_default.close(0);
         // When no record had a gap, the whole text, header included, becomes an empty string, so
         // callers can treat "" as nothing pending.
         if ( AV16FALTA == 0 )
         {
            AV17HTML = "";
         }
         cleanup();
      }

      /// <summary>
      /// Existence test: resets AV15Enc to 0, queries ActCal for AV24VAR_OrgCUseCod and
      /// AV23VAR_FCH_INI, and sets AV15Enc to 1 on the first row. The break means any further rows
      /// are never read, and executePrivate uses none of the copied columns.
      /// </summary>
      protected void S111( )
      {
         AV15Enc = 0;
         /* Using cursor P002H3 */
         pr_default.execute(1, new Object[] {AV24VAR_OrgCUseCod, AV23VAR_FCH_INI});
         while ( (pr_default.getStatus(1) != 101) )
         {
            A1CActCod = P002H3_A1CActCod[0];
            A228CActResEstado = P002H3_A228CActResEstado[0];
            n228CActResEstado = P002H3_n228CActResEstado[0];
            A7ResUseCod = P002H3_A7ResUseCod[0];
            A223CActFchLim = P002H3_A223CActFchLim[0];
            A221CActFchIni = P002H3_A221CActFchIni[0];
            n221CActFchIni = P002H3_n221CActFchIni[0];
            A219CActFchFin = P002H3_A219CActFchFin[0];
            n219CActFchFin = P002H3_n219CActFchFin[0];
            A224CActFchRepr = P002H3_A224CActFchRepr[0];
            n224CActFchRepr = P002H3_n224CActFchRepr[0];
            A223CActFchLim = P002H3_A223CActFchLim[0];
            A221CActFchIni = P002H3_A221CActFchIni[0];
            n221CActFchIni = P002H3_n221CActFchIni[0];
            A219CActFchFin = P002H3_A219CActFchFin[0];
            n219CActFchFin = P002H3_n219CActFchFin[0];
            A224CActFchRepr = P002H3_A224CActFchRepr[0];
            n224CActFchRepr = P002H3_n224CActFchRepr[0];
            AV15Enc = 1;
            break;
         }
         // Closing here lets the call for the next day execute cursor 1 again.
         pr_default.close(1);
      }

      /// <summary>
      /// Called at the end of executePrivate; only an instance that created its own context closes
      /// the connections.
      /// </summary>
      public override void cleanup( )
      {
         CloseOpenCursors();
         if ( IsMain )
         {
            context.CloseConnections();
         }
         exitApplication();
      }

      protected void CloseOpenCursors( )
      {
      }

      /// <summary>
      /// Creates empty buffers and the provider. The arrays in each inner Object[] must follow the
      /// same order as the buf indices that getResults writes for that cursor.
      /// </summary>
      public override void initialize( )
      {
         AV8ActSupUseCod = "";
         AV28WEBSESSION = context.GetSession();
         Gx_date = DateTime.MinValue;
         AV10CActFchIni = DateTime.MinValue;
         AV9CActFchFin = DateTime.MinValue;
         scmdbuf = "";
         P002H2_A44OrgJUseCod = new string[] {""} ;
         P002H2_n44OrgJUseCod = new bool[] {false} ;
         P002H2_A391OrgFchIniReg = new DateTime[] {DateTime.MinValue} ;
         P002H2_n391OrgFchIniReg = new bool[] {false} ;
         P002H2_A43OrgCUseCod = new string[] {""} ;
         P002H2_A385OrgCUseApePat = new string[] {""} ;
         P002H2_n385OrgCUseApePat = new bool[] {false} ;
         P002H2_A388OrgCUseNom = new string[] {""} ;
         P002H2_n388OrgCUseNom = new bool[] {false} ;
         A44OrgJUseCod = "";
         A391OrgFchIniReg = DateTime.MinValue;
         A43OrgCUseCod = "";
         A385OrgCUseApePat = "";
         A388OrgCUseNom = "";
         AV25VAR_OrgFchIniReg = DateTime.MinValue;
         AV24VAR_OrgCUseCod = "";
         AV23VAR_FCH_INI = DateTime.MinValue;
         AV11CAD = "";
         P002H3_A1CActCod = new string[] {""} ;
         P002H3_A228CActResEstado = new string[] {""} ;
         P002H3_n228CActResEstado = new bool[] {false} ;
         P002H3_A7ResUseCod = new string[] {""} ;
         P002H3_A223CActFchLim = new DateTime[] {DateTime.MinValue} ;
         P002H3_A221CActFchIni = new DateTime[] {DateTime.MinValue} ;
         P002H3_n221CActFchIni = new bool[] {false} ;
         P002H3_A219CActFchFin = new DateTime[] {DateTime.MinValue} ;
         P002H3_n219CActFchFin = new bool[] {false} ;
         P002H3_A224CActFchRepr = new DateTime[] {DateTime.MinValue} ;
         P002H3_n224CActFchRepr = new bool[] {false} ;
         A1CActCod = "";
         A228CActResEstado = "";
         A7ResUseCod = "";
         A223CActFchLim = DateTime.MinValue;
         A221CActFchIni = DateTime.MinValue;
         A219CActFchFin = DateTime.MinValue;
         A224CActFchRepr = DateTime.MinValue;
         // Cursor 0 is P002H2 and cursor 1 is P002H3, matching the order of def in the helper.
         pr_default = new DataStoreProvider(context, new pract_resp_faltantes_asignar__default(),
            new Object[][] {
                new Object[] {
               P002H2_A44OrgJUseCod, P002H2_n44OrgJUseCod, P002H2_A391OrgFchIniReg, P002H2_n391OrgFchIniReg, P002H2_A43OrgCUseCod, P002H2_A385OrgCUseApePat, P002H2_n385OrgCUseApePat, P002H2_A388OrgCUseNom, P002H2_n388OrgCUseNom
               }
               , new Object[] {
               P002H3_A1CActCod, P002H3_A228CActResEstado, P002H3_n228CActResEstado, P002H3_A7ResUseCod, P002H3_A223CActFchLim, P002H3_A221CActFchIni, P002H3_n221CActFchIni, P002H3_A219CActFchFin, P002H3_n219CActFchFin, P002H3_A224CActFchRepr,
               P002H3_n224CActFchRepr
               }
            }
         );
         // Today's date from the context, which is the reference for the span computed in
         // executePrivate.
         Gx_date = DateTimeUtil.Today( context);
         Gx_date = DateTimeUtil.Today( context);
         context.Gx_err = 0;
      }

      private short AV14DIA ;
      private short AV16FALTA ;
      private short AV15Enc ;
      private string scmdbuf ;
      private string A385OrgCUseApePat ;
      private string A388OrgCUseNom ;
      private string A1CActCod ;
      private DateTime Gx_date ;
      private DateTime AV10CActFchIni ;
      private DateTime AV9CActFchFin ;
      private DateTime A391OrgFchIniReg ;
      private DateTime AV25VAR_OrgFchIniReg ;
      private DateTime AV23VAR_FCH_INI ;
      private DateTime A223CActFchLim ;
      private DateTime A221CActFchIni ;
      private DateTime A219CActFchFin ;
      private DateTime A224CActFchRepr ;
      private bool n44OrgJUseCod ;
      private bool n391OrgFchIniReg ;
      private bool n385OrgCUseApePat ;
      private bool n388OrgCUseNom ;
      private bool returnInSub ;
      private bool n228CActResEstado ;
      private bool n221CActFchIni ;
      private bool n219CActFchFin ;
      private bool n224CActFchRepr ;
      private string AV17HTML ;
      private string AV8ActSupUseCod ;
      private string A44OrgJUseCod ;
      private string A43OrgCUseCod ;
      private string AV24VAR_OrgCUseCod ;
      private string AV11CAD ;
      private string A228CActResEstado ;
      private string A7ResUseCod ;
      private IGxSession AV28WEBSESSION ;
      private IGxDataStore dsAFPrivado ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private string[] P002H2_A44OrgJUseCod ;
      private bool[] P002H2_n44OrgJUseCod ;
      private DateTime[] P002H2_A391OrgFchIniReg ;
      private bool[] P002H2_n391OrgFchIniReg ;
      private string[] P002H2_A43OrgCUseCod ;
      private string[] P002H2_A385OrgCUseApePat ;
      private bool[] P002H2_n385OrgCUseApePat ;
      private string[] P002H2_A388OrgCUseNom ;
      private bool[] P002H2_n388OrgCUseNom ;
      private string[] P002H3_A1CActCod ;
      private string[] P002H3_A228CActResEstado ;
      private bool[] P002H3_n228CActResEstado ;
      private string[] P002H3_A7ResUseCod ;
      private DateTime[] P002H3_A223CActFchLim ;
      private DateTime[] P002H3_A221CActFchIni ;
      private bool[] P002H3_n221CActFchIni ;
      private DateTime[] P002H3_A219CActFchFin ;
      private bool[] P002H3_n219CActFchFin ;
      private DateTime[] P002H3_A224CActFchRepr ;
      private bool[] P002H3_n224CActFchRepr ;
      private string aP0_HTML ;
   }

   /// <summary>
   /// Holds the SQL for both cursors and copies each fetched row into the buffers registered in
   /// initialize.
   /// </summary>
   public class pract_resp_faltantes_asignar__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         ,new ForEachCursor(def[1])
       };
   }

   /// <summary>
   /// Static, so it is shared by all instances; cursorDefinitions builds it on the first call.
   /// </summary>
   private static CursorDef[] def;
   private void cursorDefinitions( )
   {
         if ( def == null )
         {
          // P002H2 lists active OrgCaraUsr records whose OrgUsr link has OrgJUseCod equal to the
          // session user and OrgFchFinReg equal to the '01/01/0001' literal. P002H3 lists one
          // user's ActCal rows that cover a given day, newest CActFchIni first.
          def = new CursorDef[] {
          new CursorDef("P002H2", "SELECT T1.OrgJUseCod, T1.OrgFchIniReg, T2.OrgCUseCod, T2.OrgCUseApePat, T2.OrgCUseNom FROM (OrgUsr T1 INNER JOIN OrgCaraUsr T2 ON T2.OrgCUseCod = T1.OrgCUseCod) WHERE (T1.OrgJUseCod = ( :ActSupUseCod)) AND (T1.OrgFchFinReg = ( '01/01/0001')) AND (T2.OrgCUseActivo = 'S') ORDER BY T2.OrgCUseApePat, T2.OrgCUseNom ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,0,true,false )
             ,new CursorDef("P002H3", "SELECT ActCod, CActResEstado, ResUseCod, CActFchLim, CActFchIni, CActFchFin, CActFchRepr FROM ActCal WHERE ResUseCod = ( :AV24VAR_OrgCUseCod) AND ( :AV23VAR_FCH_INI between CActFchIni and CActFchFin or :AV23VAR_FCH_INI between  CActFchRepr and CActFchFin) ORDER BY CActFchIni DESC ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,0,true,false )
          };
       }
    }

    public void getResults( int cursor ,
                            IFieldGetter rslt ,
                            Object[] buf )
    {
       switch ( cursor )
       {
             // Each column fills a value slot, followed by its wasNull flag when the column has
             // one; OrgCUseCod has no flag, so nine slots are used. The lengths 18, 15 and 40 are
             // the string widths read.
             case 0 :
                ((string[]) buf[0])[0] = rslt.getString(1, 18);
                ((bool[]) buf[1])[0] = rslt.wasNull(1);
                ((DateTime[]) buf[2])[0] = rslt.getGXDate(2);
                ((bool[]) buf[3])[0] = rslt.wasNull(2);
                ((string[]) buf[4])[0] = rslt.getString(3, 18);
                ((string[]) buf[5])[0] = rslt.getString(4, 15);
                ((bool[]) buf[6])[0] = rslt.wasNull(4);
                ((string[]) buf[7])[0] = rslt.getString(5, 40);
                ((bool[]) buf[8])[0] = rslt.wasNull(5);
                return;
             // Same pattern for P002H3: ActCod, ResUseCod and CActFchLim have no null flags, which
             // leaves eleven slots.
             case 1 :
                ((string[]) buf[0])[0] = rslt.getString(1, 20);
                ((string[]) buf[1])[0] = rslt.getString(2, 1);
                ((bool[]) buf[2])[0] = rslt.wasNull(2);
                ((string[]) buf[3])[0] = rslt.getString(3, 15);
                ((DateTime[]) buf[4])[0] = rslt.getGXDate(4);
                ((DateTime[]) buf[5])[0] = rslt.getGXDate(5);
                ((bool[]) buf[6])[0] = rslt.wasNull(5);
                ((DateTime[]) buf[7])[0] = rslt.getGXDate(6);
                ((bool[]) buf[8])[0] = rslt.wasNull(6);
                ((DateTime[]) buf[9])[0] = rslt.getGXDate(7);
                ((bool[]) buf[10])[0] = rslt.wasNull(7);
                return;
       }
    }

 }

}
