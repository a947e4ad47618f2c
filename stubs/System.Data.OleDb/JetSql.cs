// Stand-in for the Jet 4.0 engine (see README): rewrites the Jet SQL the project uses into SQLite SQL.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        internal const string Procedures = "JetProcedures";
        const RegexOptions Opt = RegexOptions.Singleline | RegexOptions.IgnoreCase;
        static readonly Regex Token = new Regex(@"'(?:[^']|'')*'|\[[^\]]*\]|@@?\w+|\w+|\s+|.", RegexOptions.Singleline);
        static readonly Regex DateText = new Regex(@"^\d{4}-\d{1,2}-\d{1,2}( \d{1,2}:\d{2}(:\d{2})?)?$");
        static readonly Regex CreateTable = new Regex(@"^(\s*CREATE\s+TABLE\s+(?:\[[^\]]*\]|\w+)\s*\()(.*)\)\s*;?\s*$", Opt);
        static readonly Regex AddColumn = new Regex(@"^(\s*ALTER\s+TABLE\s+(?:\[[^\]]*\]|\w+)\s+ADD\s+(?:COLUMN\s+)?)(.*?)\s*;?\s*$", Opt);
        static readonly Regex ColumnDef = new Regex(@"^(\s*(?:\[[^\]]*\]|\w+)\s+)(\w+)(\s*\([^)]*\))?(.*)$", RegexOptions.Singleline);
        static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "MEMO", "LONGTEXT" }, { "LONGBINARY", "IMAGE" }, { "SHORT", "SMALLINT" }, { "BYTE", "TINYINT" },
        };

        /// <summary>Jet SQL to SQLite SQL. Parameters (?, @name, and the names a saved query declares) become @p0, @p1...
        /// by position; a name used again takes the same position. New names are added to names.</summary>
        internal static string Translate(string sql, List<string> names)
        {
            sql = Regex.Replace(sql, @"\bdatevalue\s*\(\s*'([^']*)'\s*\)", m => Quote(Parse(m.Groups[1].Value).Date), RegexOptions.IgnoreCase);
            Match ddl = CreateTable.Match(sql);
            if (ddl.Success)
            {
                bool counter = Regex.IsMatch(ddl.Groups[2].Value, @"\bCOUNTER\b", RegexOptions.IgnoreCase);
                var cols = new List<string>();
                foreach (string def in SplitTop(ddl.Groups[2].Value))
                    cols.Add(Column(def, counter));
                sql = ddl.Groups[1].Value + string.Join(",", cols) + ")";
            }
            else if ((ddl = AddColumn.Match(sql)).Success)
                sql = ddl.Groups[1].Value + Column(ddl.Groups[2].Value, false);

            var sb = new StringBuilder(sql.Length + 16);
            string prev = "", top = null;
            bool ended = false;
            foreach (Match m in Token.Matches(sql))
            {
                string t = m.Value, u = t.ToUpperInvariant(), o = t;
                if (t.Trim().Length == 0) { sb.Append(t); continue; }
                if (ended)
                    throw new InvalidOperationException("Characters found after end of SQL statement.");
                if (t == ";") { ended = true; o = ""; }
                else if (t[0] == '\'') o = Literal(t.Substring(1, t.Length - 2).Replace("''", "'"));
                else if (u == "@@IDENTITY") o = "last_insert_rowid()";
                else if (t == "?" || t[0] == '@' || (prev != "." && names.FindIndex(n => Same(n, t)) >= 0)) o = "@p" + Slot(names, t);
                else if (u == "TOP" && top == null && (prev == "SELECT" || prev == "DISTINCT")) { top = ""; o = ""; }
                else if (top == "" && char.IsDigit(t[0])) { top = t; o = ""; }
                sb.Append(o);
                prev = u;
            }
            if (!string.IsNullOrEmpty(top))
                sb.Append(" LIMIT " + top);
            return sb.ToString();
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static int Slot(List<string> names, string t)
        {
            int i = t == "?" ? -1 : names.FindIndex(n => Same(n, t));
            if (i < 0) { names.Add(t); i = names.Count - 1; }
            return i;
        }

        /// <summary>One column of CREATE TABLE or ALTER TABLE ADD: Jet type to an SQLite declared type that Mono.Data.Sqlite reads
        /// back as Jet's type. A COUNTER is the rowid (numbered from 1), so other primary keys of its table become UNIQUE.
        /// Text compares without case, as in Jet.</summary>
        static string Column(string def, bool counter)
        {
            Match m = ColumnDef.Match(def);
            if (m.Success && !Regex.IsMatch(def, @"^\s*(CONSTRAINT|PRIMARY|UNIQUE|FOREIGN|CHECK)\b", RegexOptions.IgnoreCase))
            {
                string type = m.Groups[2].Value, size = m.Groups[3].Value, rest = m.Groups[4].Value;
                if (Same(type, "COUNTER"))
                    { type = "INTEGER PRIMARY KEY AUTOINCREMENT"; size = ""; }
                else if (Types.TryGetValue(type, out string sqlite))
                    type = sqlite;
                if (Regex.IsMatch(type, "TEXT|CHAR", RegexOptions.IgnoreCase))
                    size += " COLLATE NOCASE";
                def = m.Groups[1].Value + type + size + rest;
            }
            return counter ? Regex.Replace(def, @"(?<!INTEGER\s+)\bPRIMARY\s+KEY\b(?!\s+AUTOINCREMENT)", "UNIQUE", RegexOptions.IgnoreCase) : def;
        }

        internal static IEnumerable<string> SplitTop(string s)
        {
            int depth = 0, start = 0;
            char quote = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'') quote = c;
                else if (c == '[') quote = ']';
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0) { yield return s.Substring(start, i - start); start = i + 1; }
            }
            yield return s.Substring(start);
        }

        /// <summary>A string literal; one that is a date (as the project writes them, 'yyyy-MM-dd H:mm:ss') is stored the way
        /// Mono.Data.Sqlite stores a DateTime, so that dates compare and read back as dates.</summary>
        static string Literal(string s) =>
            DateText.IsMatch(s) && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? Quote(d) : "'" + s.Replace("'", "''") + "'";

        static DateTime Parse(string s) => DateTime.Parse(s.Trim(), CultureInfo.InvariantCulture);

        static string Quote(DateTime d) => "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
    }
}
