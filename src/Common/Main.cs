/*
 * Stores brand norms and scan codes in a MySQL-compatible database through MySqlConnector, and
 * reads them back. Each public method opens its own connection through Command and closes it after
 * one statement, so the methods share no connection and can be called in any order. Values are
 * bound by position as @p0, @p1 and so on, never spliced into the SQL text. GenerateRandom builds
 * codes from upper-case letters and digits, and AddCountScan and GetScanCount keep a per-code scan
 * tally.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using MySqlConnector;

namespace Common
{
    public class BrandNorm
    {
        public int ID { get; set; }
        public string Brand { get; set; }
        public string Norms { get; set; }
    }

    public class Scan
    {
        public string Code { get; set; }
        public string BrandNorm { get; set; }
        public int ScanCount { get; set; }
    }

    /// <summary>
    /// The site's data in MariaDB, reached through the "QRCode" connection string of Web.config.
    /// </summary>
    public static class Main
    {
        private const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        // One shared generator: a new Random on each call repeats codes within a tight loop.
        private static readonly Random random = new Random();

        private static MySqlCommand Command(string sql, params object[] values)
        {
            var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["QRCode"].ConnectionString);
            connection.Open();
            var command = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }

        /// <summary>
        /// Returns the affected row count. For example, AddCountScan with a code that has no row
        /// returns 0 and raises no error.
        /// </summary>
        private static int Execute(string sql, params object[] values)
        {
            using (var command = Command(sql, values))
            using (command.Connection)
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// read runs once per row while the reader is positioned on it, so rows keep the SQL's
        /// ORDER BY and an empty result gives an empty list.
        /// </summary>
        private static List<T> Query<T>(Func<MySqlDataReader, T> read, string sql)
        {
            var list = new List<T>();
            using (var command = Command(sql))
            using (command.Connection)
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(read(reader));
                }
            }
            return list;
        }

        public static List<BrandNorm> GetBrandNormList()
        {
            // Columns are read by ordinal, so the SELECT order must match the reader calls.
            return Query(r => new BrandNorm { ID = r.GetInt32(0), Brand = r.GetString(1), Norms = r.GetString(2) },
                "SELECT ID, Brand, Norms FROM BrandNorm ORDER BY Brand, ID");
        }

        public static void InsertBrandNorm(BrandNorm brandNorm)
        {
            Execute("INSERT INTO BrandNorm (Brand, Norms) VALUES (@p0, @p1)", brandNorm.Brand, brandNorm.Norms);
        }

        public static List<Scan> GetScanList()
        {
            // The second column joins brand and norm with a dash, so brand "A" and norm "500g"
            // give "A-500g". The inner join leaves out codes whose BrandNormID matches no brand
            // norm.
            return Query(r => new Scan { Code = r.GetString(0), BrandNorm = r.GetString(1), ScanCount = r.GetInt32(2) },
                "SELECT s.Code, CONCAT(b.Brand, '-', b.Norms), s.ScanCount FROM ScanCode s JOIN BrandNorm b ON b.ID = s.BrandNormID ORDER BY s.ID");
        }

        public static void AddScanCode(string code, string remark, int brandNormId)
        {
            Execute("INSERT INTO ScanCode (Code, Remark, BrandNormID) VALUES (@p0, @p1, @p2)", code, remark, brandNormId);
        }

        /// <summary>
        /// Each character is picked uniformly from the 36 in Chars, so a 13-character code has
        /// 36^13 possible values. The lock is needed because Random is not thread-safe.
        /// </summary>
        public static string GenerateRandom(int length)
        {
            var code = new char[length];
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    code[i] = Chars[random.Next(Chars.Length)];
                }
            }
            return new string(code);
        }

        public static void AddCountScan(string code)
        {
            // The increment happens inside this one statement rather than as a read here followed
            // by a write.
            Execute("UPDATE ScanCode SET ScanCount = ScanCount + 1 WHERE Code = @p0", code);
        }

        public static int GetScanCount(string code)
        {
            using (var command = Command("SELECT ScanCount FROM ScanCode WHERE Code = @p0", code))
            using (command.Connection)
            {
                // ExecuteScalar gives null when no row matches, and Convert.ToInt32(null) is 0, so
                // an unknown code reads as 0.
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
