// Runs the procedure as its callers do, against the PostgreSQL server that db.sh starts. Each test
// puts in rows under user codes of its own and removes them when it ends.
using System;
using System.Globalization;
using System.Linq;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Programs;
using Npgsql;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so each test gets its own User code, and Dispose
/// removes that test's rows when it ends.
/// </summary>
public class pract_resp_faltantes_asignar_tests : IDisposable
{
   // The week that the procedure checks: this week's Monday, or the next one on a Sunday.
   static readonly DateTime Monday = DateTime.Today.AddDays(1 - (int)DateTime.Today.DayOfWeek);
   // This test's supervisor code; every code that the test puts in starts with it.
   readonly string User = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);

   /// <summary>
   /// Day counts from Monday, so 0 to 4 are Monday to Friday.
   /// </summary>
   static string Date( int day ) => Monday.AddDays(day).ToString("dd/MM/yy", CultureInfo.InvariantCulture);

   static string Header => "Colaboradores faltantes de asignar esta semana del " + Date(0) + " hasta " + Date(4) + ":  ";

   /// <summary>
   /// Expected text for one collaborator. The name appears without the trailing blanks that Member
   /// stores, and the surname appears as its first letter and a period.
   /// </summary>
   static string Entry( string name, params int[] days ) => "  *" + name + " P. (" + string.Join(", ", days.Select(Date)) + ") /   ";

   static void Sql( string sql, params object[] values )
   {
      using NpgsqlConnection connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("GX_CONNECTION_DEFAULT"));
      connection.Open();
      using NpgsqlCommand command = new NpgsqlCommand(sql, connection);
      for ( int i = 0; i < values.Length; i++ )
      {
         command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
      }
      command.ExecuteNonQuery();
   }

   // Places the collaborator code, named name Perez, under the supervisor boss.
   static void Member( string boss, string code, DateTime start, string end = "0001-01-01", string active = "S", string name = "Ana  " )
   {
      // The end date is passed as text, so it is cast to date. The second statement takes the name
      // from p5 before the active flag in p4.
      Sql("INSERT INTO OrgUsr VALUES (@p0, @p1, @p2, @p3::date); INSERT INTO OrgCaraUsr VALUES (@p1, 'Perez', @p5, @p4)", boss, code, start, end, active, name);
   }

   static void Activity( string code, DateTime? start, DateTime end, DateTime? reprogrammed = null )
   {
      Sql("INSERT INTO ActCal (ActCod, ResUseCod, CActFchIni, CActFchFin, CActFchRepr) VALUES ('A1', @p0, @p1, @p2, @p3)", code, start, end, reprogrammed);
   }

   /// <summary>
   /// Prepares the context the same way the example program does.
   /// </summary>
   static IGxContext Context( string code )
   {
      GxContext context = new GxContext();
      DataStoreUtil.LoadDataStores(context);
      context.GetSession().Set("SES_CODIGO_USUARIO", code);
      return context;
   }

   static string Run( string code ) => new pract_resp_faltantes_asignar(Context(code)).executeUdp();

   public void Dispose( )
   {
      // LIKE with User and % also removes the codes built from User, such as User + "b" and User +
      // "c".
      Sql("DELETE FROM OrgUsr WHERE OrgJUseCod LIKE @p0; DELETE FROM OrgCaraUsr WHERE OrgCUseCod LIKE @p0; DELETE FROM ActCal WHERE ResUseCod LIKE @p0", User + "%");
   }

   [Fact]
   public void Summary_names_each_collaborator_of_the_user_with_the_uncovered_days( )
   {
      Sql("INSERT INTO OrgCaraUsr VALUES (@p0, 'Perez', 'Jefe', 'S')", User);
      Member(User, User + "1", Monday.AddDays(-30));
      Member(User, User + "2", Monday.AddDays(-30), name: "Bea");
      // Ana is covered on Monday and Tuesday, so days 2 to 4 are missing. Bea has no activity, so
      // all five days are missing. The supervisor's own activity covers no collaborator.
      Activity(User + "1", Monday, Monday.AddDays(1));
      Activity(User, Monday, Monday.AddDays(4));
      pract_resp_faltantes_asignar procedure = new pract_resp_faltantes_asignar(Context(User));
      procedure.execute(out string html);
      Assert.Equal(Header + Entry("Ana", 2, 3, 4) + Entry("Bea", 0, 1, 2, 3, 4), html);
      Assert.Equal(html, procedure.executeUdp());
   }

   [Fact]
   public void Background_run_returns_the_empty_text_at_once( )
   {
      Member(User, User + "1", Monday.AddDays(-30));
      new pract_resp_faltantes_asignar(Context(User)).executeSubmit(out string html);
      Assert.Equal("", html);
   }

   [Fact]
   public void Nothing_missing_gives_the_empty_text( )
   {
      Member(User, User + "1", Monday.AddDays(-30));
      Activity(User + "1", Monday, Monday.AddDays(4));
      Assert.Equal("", Run(User));
   }

   [Fact]
   public void Registration_is_checked_from_its_start_only( )
   {
      // The first start, Wednesday, leaves days 2 to 4 to check. The second start, Saturday, falls
      // after Friday, so it leaves no days.
      Member(User, User + "1", Monday.AddDays(2));
      Member(User + "b", User + "b1", Monday.AddDays(5));
      Assert.Equal(Header + Entry("Ana", 2, 3, 4), Run(User));
      Assert.Equal("", Run(User + "b"));
   }

   [Fact]
   public void Day_is_covered_from_the_start_or_the_reprogrammed_date_by_own_activities( )
   {
      Member(User, User + "1", Monday.AddDays(-30));
      Activity(User + "1", Monday, Monday);
      // With no start date, the reprogrammed Tuesday is used. Days 1 and 2 are covered, and Monday
      // is covered by the row above.
      Activity(User + "1", null, Monday.AddDays(2), Monday.AddDays(1));
      // This row belongs to a code that is not Ana's, so days 3 and 4 stay missing.
      Activity(User + "b", Monday.AddDays(3), Monday.AddDays(4));
      Assert.Equal(Header + Entry("Ana", 3, 4), Run(User));
   }

   [Fact]
   public void Ended_inactive_and_other_users_rows_give_no_entry( )
   {
      // The end date has passed, the next member is inactive, and User + "3" reports to another
      // supervisor. User + "3" has no collaborators of its own.
      Member(User, User + "1", Monday.AddDays(-30), end: "2000-01-01");
      Member(User, User + "2", Monday.AddDays(-30), active: "N");
      Member(User + "c", User + "3", Monday.AddDays(-30));
      Assert.Equal("", Run(User));
      Assert.Equal("", Run(User + "3"));
   }
}
