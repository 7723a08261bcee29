// Stand-in for the GeneXus .NET runtime: date, string and log helpers, only the members that
// the procedure calls.
namespace GeneXus.Utils {
   using System;
   using GeneXus.Application;

   public static class DateTimeUtil
   {
      public static DateTime Today( IGxContext context )
      {
         return DateTime.Today;
      }

      /// <summary>
      /// Day of the week, Sunday 1 to Saturday 7.
      /// </summary>
      public static int Dow( DateTime date )
      {
         return (int)date.DayOfWeek + 1;
      }

      public static DateTime DAdd( DateTime date, int days )
      {
         return date.AddDays(days);
      }
   }

   public static class StringUtil
   {
      public static string Trim( string s )
      {
         return s.Trim(' ');
      }

      /// <summary>
      /// Compares the two texts ignoring trailing blanks.
      /// </summary>
      public static int StrCmp( string a, string b )
      {
         return string.CompareOrdinal(a.TrimEnd(' '), b.TrimEnd(' '));
      }

      /// <summary>
      /// Up to length characters from position from, counted from 1.
      /// </summary>
      public static string Substring( string s, int from, int length )
      {
         int start = Math.Max(from - 1, 0);
         return start >= s.Length ? "" : s.Substring(start, Math.Min(length, s.Length - start));
      }
   }

   public static class GXUtil
   {
      public static void SaveToEventLog( string source, Exception e )
      {
         Console.Error.WriteLine(source + ": " + e);
      }
   }

   public class LocalUtil
   {
      /// <summary>
      /// Picture 2, the only one asked for: day, month and two-digit year, as in 14/12/26.
      /// </summary>
      public string DToC( DateTime date, int picture, string separator )
      {
         return string.Format("{0:00}{3}{1:00}{3}{2:00}", date.Day, date.Month, date.Year % 100, separator);
      }
   }
}
