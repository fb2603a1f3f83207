// Part of the SQL Server stand-in (see StandInFactory.cs): rewrites the T-SQL forms the program sends
// (convert(type,x[,style]), isnull(a,b), len(x), select top N) into SQLite's.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class TSql
    {
        private const RegexOptions I = RegexOptions.IgnoreCase;

        public static string ToSqlite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            var literals = new List<string>();
            string s = Mask(sql, literals);
            s = Regex.Replace(s, @"\bisnull\s*\(", "ifnull(", I);
            // SQL Server's len leaves out trailing spaces, while SQLite's length counts them, so
            // 'ab ' gives 2 there and 3 here.
            s = Regex.Replace(s, @"\blen\s*\(", "length(", I);
            s = Converts(s);
            s = Tops(s);
            return Unmask(s, literals);
        }

        // Hides quoted strings and identifiers, so that nothing inside them is rewritten.
        private static string Mask(string sql, List<string> literals)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c != '\'' && c != '"' && c != '[') { sb.Append(c); continue; }
                char close = c == '[' ? ']' : c;
                int j = i + 1;
                while (j < sql.Length)
                {
                    if (sql[j] == close)
                    {
                        if (close != ']' && j + 1 < sql.Length && sql[j + 1] == close) { j += 2; continue; }
                        break;
                    }
                    j++;
                }
                literals.Add(sql.Substring(i, System.Math.Min(j + 1, sql.Length) - i));
                sb.Append('\u0001').Append(literals.Count - 1).Append('\u0002');
                i = j;
            }
            return sb.ToString();
        }

        private static string Unmask(string s, List<string> literals)
        {
            return Regex.Replace(s, "\u0001(\\d+)\u0002", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        // Index of the parenthesis closing the one opened before 'start', or -1.
        private static int Close(string s, int start)
        {
            int depth = 0;
            for (int i = start; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') { if (depth == 0) return i; depth--; }
            }
            return -1;
        }

        private static List<string> Args(string s)
        {
            var args = new List<string>();
            int depth = 0, from = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == ',' && depth == 0) { args.Add(s.Substring(from, i - from)); from = i + 1; }
            }
            args.Add(s.Substring(from));
            return args;
        }

        // convert(type, x[, style]) -> cast(x as affinity); a character type of length n keeps n characters.
        private static string Converts(string s)
        {
            var re = new Regex(@"\bconvert\s*\(", I);
            while (true)
            {
                Match m = null;
                foreach (Match x in re.Matches(s)) m = x;
                if (m == null) return s;
                int open = m.Index + m.Length, end = Close(s, open);
                if (end < 0) return s;
                var args = Args(s.Substring(open, end - open));
                if (args.Count < 2) return s;
                // A third argument (the style) is dropped. A converted value keeps the text form
                // SQLite holds, cut to the declared length, instead of being formatted by that
                // style as SQL Server does.
                string type = args[0].Trim().ToLowerInvariant(), expr = args[1].Trim(), repl;
                var len = Regex.Match(type, @"^n?(var)?char\s*\(\s*(\d+)\s*\)");
                if (len.Success) repl = "substr(cast(" + expr + " as text),1," + len.Groups[2].Value + ")";
                else if (Regex.IsMatch(type, @"^(float|real|decimal|numeric|money)")) repl = "cast(" + expr + " as real)";
                else if (Regex.IsMatch(type, @"^(int|bigint|smallint|tinyint|bit)")) repl = "cast(" + expr + " as integer)";
                else repl = "cast(" + expr + " as text)";
                s = s.Substring(0, m.Index) + repl + s.Substring(end + 1);
            }
        }

        // select [distinct] top N ... -> select [distinct] ... limit N, at the end of that select.
        private static string Tops(string s)
        {
            var re = new Regex(@"\bselect\s+(distinct\s+)?top\s*\(?\s*(\d+)\s*\)?\s+", I);
            while (true)
            {
                Match m = null;
                foreach (Match x in re.Matches(s)) m = x;
                if (m == null) return s;
                int body = m.Index + m.Length, end = Close(s, body);
                if (end < 0) { end = s.IndexOf(';', body); if (end < 0) end = s.Length; }
                s = s.Substring(0, m.Index) + "select " + m.Groups[1].Value + s.Substring(body, end - body).TrimEnd()
                    + " limit " + m.Groups[2].Value + s.Substring(end);
            }
        }
    }
}
