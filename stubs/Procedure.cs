// Stand-in for the GeneXus .NET runtime: the base class of a procedure, only the members that
// the procedure calls.
namespace GeneXus.Procedure {
   using System.Globalization;
   using System.Threading;
   using GeneXus.Application;

   public abstract class GXProcedure
   {
      protected IGxContext context ;
      protected bool IsMain ;

      public abstract void initialize( );

      public abstract void cleanup( );

      /// <summary>
      /// The procedure runs inside its caller's process, which goes on after it ends.
      /// </summary>
      protected void exitApplication( )
      {
      }

      /// <summary>
      /// The returned callback runs under the culture of the thread that asked for it.
      /// </summary>
      protected WaitCallback PropagateCulture( WaitCallback callback )
      {
         CultureInfo culture = CultureInfo.CurrentCulture;
         CultureInfo uiCulture = CultureInfo.CurrentUICulture;
         return state => {
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = uiCulture;
            callback(state);
         };
      }
   }
}
