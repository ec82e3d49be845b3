// Part of the SQL Server STAND-IN: maps only the T-SQL that this project sends to SQLite.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerReplacement;

static class TSql
{
    static readonly string[] Unmapped = { "DECLARE", "EXEC", "EXECUTE", "PIVOT" };

    /// <summary>Splits a batch into statements: at ';' and where a new statement starts
    /// without one (T-SQL needs no separator), outside strings, comments and parentheses.</summary>
    public static List<string> Split(string sql)
    {
        var statements = new List<string>();
        var current = new StringBuilder();
        string first = null;
        bool updateSet = false;
        int depth = 0;
        void End()
        {
            if (current.ToString().Trim().Length > 0) statements.Add(current.ToString().Trim());
            current.Clear();
            first = null;
            updateSet = false;
        }
        for (int i = 0; i < sql.Length;)
        {
            char c = sql[i];
            if (c == '\'' || c == '"' || c == '[')
            {
                int end = SkipQuoted(sql, i);
                current.Append(sql, i, end - i);
                i = end;
            }
            else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                while (i < sql.Length && sql[i] != '\n') i++;
            }
            else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
            {
                int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = end < 0 ? sql.Length : end + 2;
                current.Append(' ');
            }
            else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
            {
                int start = i;
                while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#')) i++;
                string word = sql.Substring(start, i - start).ToUpperInvariant();
                if (depth == 0 && first != null && StartsStatement(word, first, updateSet)) End();
                else if (word == "SET" && first == "UPDATE") updateSet = true;
                if (first == null) first = word;
                current.Append(sql, start, i - start);
            }
            else
            {
                if (c == '(') depth++;
                if (c == ')') depth--;
                i++;
                if (c == ';' && depth == 0) End();
                else current.Append(c);
            }
        }
        End();
        return statements;
    }

    static bool StartsStatement(string word, string first, bool updateSet)
    {
        switch (word)
        {
            case "INSERT": case "UPDATE": case "DELETE": case "CREATE": case "DECLARE": case "EXEC": case "EXECUTE": return true;
            case "SELECT": return first != "INSERT";
            case "SET": return first != "UPDATE" || updateSet;
            default: return false;
        }
    }

    static int SkipQuoted(string sql, int i)
    {
        char close = sql[i] == '[' ? ']' : sql[i];
        i++;
        while (i < sql.Length)
        {
            if (sql[i] == close)
            {
                if (i + 1 < sql.Length && sql[i + 1] == close) { i += 2; continue; }
                return i + 1;
            }
            i++;
        }
        return i;
    }

    /// <summary>The words of the batch that this replacement does not map, outside strings.</summary>
    public static string UnmappedWord(string sql)
    {
        string masked = Mask(sql, new List<string>());
        foreach (Match m in Regex.Matches(masked, @"[A-Za-z_]+"))
        {
            string word = m.Value.ToUpperInvariant();
            if (Unmapped.Contains(word)) return word;
        }
        return null;
    }

    /// <summary>Replaces each string literal by a numbered mark (N'..' loses its N), so that
    /// the rules below never touch the data.</summary>
    static string Mask(string sql, List<string> literals)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < sql.Length;)
        {
            bool national = (sql[i] == 'N' || sql[i] == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''
                && (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_'));
            if (sql[i] == '\'' || national)
            {
                int start = national ? i + 1 : i;
                int end = SkipQuoted(sql, start);
                literals.Add(sql.Substring(start, end - start));
                sb.Append('\u0001').Append(literals.Count - 1).Append('\u0001');
                i = end;
            }
            else if (sql[i] == '[' || sql[i] == '"')
            {
                int end = SkipQuoted(sql, i);
                sb.Append(sql, i, end - i);
                i = end;
            }
            else sb.Append(sql[i++]);
        }
        return sb.ToString();
    }

    static readonly (Regex, string)[] Rules =
    {
        (new Regex(@"\bTanks\.AWS_V5\.(\[dbo\]|dbo)\.", RegexOptions.IgnoreCase), "Tanks."),
        (new Regex(@"(\[dbo\]|\bdbo)\.", RegexOptions.IgnoreCase), ""),
        (new Regex(@"\bISNULL\s*\(", RegexOptions.IgnoreCase), "IFNULL("),
        (new Regex(@"\bgetdate\s*\(\s*\)", RegexOptions.IgnoreCase), "(strftime('%Y-%m-%d %H:%M:%f','now','localtime'))"),
        (new Regex(@"\bCAST\s*\(([^()]*?)\s+as\s+datetime\s*\)", RegexOptions.IgnoreCase), "($1)"),
        (new Regex(@"^\s*DELETE\s+(?!FROM\b)", RegexOptions.IgnoreCase), "DELETE FROM "),
        (new Regex(@"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s*NOT\s+NULL\s+PRIMARY\s+KEY", RegexOptions.IgnoreCase), "INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"),
    };

    /// <summary>Maps one T-SQL statement to SQLite.</summary>
    public static string Translate(string statement)
    {
        var literals = new List<string>();
        string sql = Mask(statement, literals);
        foreach (var (rule, replacement) in Rules) sql = rule.Replace(sql, replacement);
        return Regex.Replace(sql, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
    }

    /// <summary>SET FMTONLY / NO_BROWSETABLE ON|OFF: the option and its value, else null.</summary>
    public static (string, bool)? Option(string statement)
    {
        var m = Regex.Match(statement, @"^SET\s+(FMTONLY|NO_BROWSETABLE)\s+(ON|OFF)$", RegexOptions.IgnoreCase);
        return m.Success ? (m.Groups[1].Value.ToUpperInvariant(), m.Groups[2].Value.ToUpperInvariant() == "ON") : null;
    }

    /// <summary>The TDS CurCmd of a statement, by its first word.</summary>
    public static ushort CurCmd(string statement)
    {
        string word = Regex.Match(statement, @"^\s*(\w+)").Groups[1].Value.ToUpperInvariant();
        switch (word)
        {
            case "SELECT": return 0xC1;
            case "INSERT": return 0xC3;
            case "DELETE": return 0xC4;
            case "UPDATE": return 0xC5;
            default: return 0;
        }
    }
}
