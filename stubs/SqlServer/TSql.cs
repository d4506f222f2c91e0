// Part of the SQL Server stand-in: rewrites only the T-SQL that the web app sends and SQLite will
// not take. Everything else passes through as written.
using System.Text;
using System.Text.RegularExpressions;

static class TSql
{
    const RegexOptions I = RegexOptions.IgnoreCase;

    public static string ToSqlite(string sql)
    {
        sql = Regex.Replace(sql, @"(\[dbo\]|\bdbo)\.", "", I);
        sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
        sql = Regex.Replace(sql, @"\bINSERT\s+(?!INTO\b)", "INSERT INTO ", I);
        sql = Regex.Replace(sql, @"\bDELETE\s+(?!FROM\b)(?=[\[\w])", "DELETE FROM ", I);
        sql = Regex.Replace(sql, @"\bisnull\s*\(", "ifnull(", I);
        // Only a + that touches a quote is turned into ||. SQL Server also joins two string
        // columns with +, but that text passes through unchanged, and SQLite adds with + as
        // numbers.
        sql = Regex.Replace(sql, @"'\s*\+(?!\+)", "' ||");
        sql = Regex.Replace(sql, @"(?<!\+)\+\s*'", "|| '");
        // IF NOT EXISTS (query) INSERT INTO t (cols) VALUES (vals)  =>  INSERT INTO t (cols) SELECT vals WHERE NOT EXISTS (query)
        var ifNot = Regex.Match(sql, @"^\s*IF\s+NOT\s+EXISTS\s*\(", I);
        if (ifNot.Success)
        {
            int close = Close(sql, ifNot.Length - 1);
            var cond = sql.Substring(ifNot.Length - 1, close - ifNot.Length + 2);
            var insert = Regex.Match(sql.Substring(close + 1), @"^\s*(INSERT\s+INTO\s+[^(]+\([^)]*\))\s*VALUES\s*\((.*)\)\s*;?\s*$", I | RegexOptions.Singleline);
            // If anything other than a single INSERT ... VALUES follows the IF NOT EXISTS, the
            // statement is left as written. SQLite has no IF statement, so it rejects what SQL
            // Server would run.
            if (insert.Success) sql = insert.Groups[1].Value + " SELECT " + insert.Groups[2].Value + " WHERE NOT EXISTS " + cond;
        }
        sql = Top(sql);
        sql = SelectAliases(sql);
        return sql;
    }

    // Index of the parenthesis that closes the one at open.
    static int Close(string s, int open)
    {
        int depth = 0;
        for (int i = open; i < s.Length; i++)
        {
            if (s[i] == '\'') { i = s.IndexOf('\'', i + 1); if (i < 0) break; continue; }
            if (s[i] == '(') depth++;
            else if (s[i] == ')' && --depth == 0) return i;
        }
        return s.Length - 1;
    }

    // SELECT TOP (n) ...  =>  SELECT ... LIMIT n, at the end of the SELECT's own level.
    static string Top(string sql)
    {
        Match m;
        while ((m = Regex.Match(sql, @"\bSELECT(\s+DISTINCT)?\s+TOP\s*\(?\s*(\d+)\s*\)?", I)).Success)
        {
            int depth = 0, end = sql.Length;
            for (int i = m.Index + m.Length; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') { i = sql.IndexOf('\'', i + 1); if (i < 0) break; continue; }
                if (c == '(') depth++;
                else if (c == ')' && --depth < 0) { end = i; break; }
                else if (c == ';' && depth == 0) { end = i; break; }
            }
            var head = "SELECT" + m.Groups[1].Value + " ";
            sql = sql.Substring(0, m.Index) + head + sql.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd()
                + " LIMIT " + m.Groups[2].Value + sql.Substring(end);
        }
        return sql;
    }

    // alias = expression in a select list  =>  expression AS alias
    static string SelectAliases(string sql)
    {
        var m = Regex.Match(sql, @"^\s*SELECT\s", I);
        if (!m.Success) return sql;
        int depth = 0, from = -1;
        for (int i = m.Length; i < sql.Length && from < 0; i++)
        {
            char c = sql[i];
            if (c == '\'') { i = sql.IndexOf('\'', i + 1); if (i < 0) break; continue; }
            if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (depth == 0 && Regex.IsMatch(sql.Substring(i), @"^\bFROM\b", I) && i > 0 && !char.IsLetterOrDigit(sql[i - 1])) from = i;
        }
        if (from < 0) return sql;
        var items = new List<string>();
        var current = new StringBuilder();
        depth = 0;
        for (int i = m.Length; i < from; i++)
        {
            char c = sql[i];
            if (c == '(') depth++;
            if (c == ')') depth--;
            if (c == ',' && depth == 0) { items.Add(current.ToString()); current.Clear(); continue; }
            current.Append(c);
        }
        items.Add(current.ToString());
        bool changed = false;
        for (int k = 0; k < items.Count; k++)
        {
            var a = Regex.Match(items[k], @"^\s*(\w+)\s*=(?!=)\s*(.+?)\s*$", RegexOptions.Singleline);
            if (a.Success) { items[k] = " " + a.Groups[2].Value + " AS " + a.Groups[1].Value; changed = true; }
        }
        return changed ? sql.Substring(0, m.Length) + string.Join(",", items) + " " + sql.Substring(from) : sql;
    }
}
