// Part of the SQL Server STAND-IN: maps only the T-SQL that this project sends to SQLite.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerReplacement;

static class TSql
{
    static readonly string[] ScriptWords = { "DECLARE", "EXEC", "EXECUTE", "PIVOT" };

    /// <summary>A name in brackets, where ]] stands for ].</summary>
    const string BracketName = @"\[(?:[^\]]|\]\])*\]";

    /// <summary>Splits a batch into statements: at ';' and where a new statement starts
    /// without one (T-SQL needs no separator), outside strings, comments and parentheses.</summary>
    public static List<string> Split(string sql)
    {
        var statements = new List<string>();
        var current = new StringBuilder();
        string first = null;
        bool updateSet = false;
        int depth = 0, cases = 0;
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
                if (word == "CASE") cases++;
                if (cases > 0 && (word == "END" || word == "ELSE")) cases -= word == "END" ? 1 : 0;
                else if (depth == 0 && first != null && StartsStatement(word, first, updateSet)) End();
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
            case "INSERT": case "UPDATE": case "DELETE": case "CREATE": case "DECLARE": case "EXEC": case "EXECUTE":
            case "BEGIN": case "END": case "IF": case "ELSE": case "WHILE": case "PRINT": case "COMMIT": case "TRUNCATE": case "DROP": return true;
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

    /// <summary>Whether the batch uses variables, EXEC or PIVOT (outside strings), so that it
    /// runs as a script.</summary>
    public static bool IsScript(string sql) =>
        Regex.Matches(Mask(sql, new List<string>()), @"[A-Za-z_]+").Any(m => ScriptWords.Contains(m.Value.ToUpperInvariant()));

    public static string Unmapped(string word) => "SQL Server replacement: this batch uses " + word + ", which is not mapped to SQLite";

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

    /// <summary>
    /// Applied in this order to masked text. Unlike SQL Server, getdate() becomes local time as
    /// text with fractional seconds, and CAST(... as datetime) leaves its operand unconverted.
    /// TRUNCATE TABLE becomes DELETE FROM, which leaves an AUTOINCREMENT counter as it is instead
    /// of resetting the identity.
    /// </summary>
    static readonly (Regex, string)[] Rules =
    {
        (new Regex(@"\bTanks\.AWS_V5\.(\[dbo\]|dbo)\.", RegexOptions.IgnoreCase), "Tanks."),
        (new Regex(@"(\[dbo\]|\bdbo)\.", RegexOptions.IgnoreCase), ""),
        (new Regex(@"\bISNULL\s*\(", RegexOptions.IgnoreCase), "IFNULL("),
        (new Regex(@"\bgetdate\s*\(\s*\)", RegexOptions.IgnoreCase), "(strftime('%Y-%m-%d %H:%M:%f','now','localtime'))"),
        (new Regex(@"\bCAST\s*\(([^()]*?)\s+as\s+datetime\s*\)", RegexOptions.IgnoreCase), "($1)"),
        (new Regex(@"^\s*DELETE\s+(?!FROM\b)", RegexOptions.IgnoreCase), "DELETE FROM "),
        (new Regex(@"^\s*SELECT\s+(.*?)\s+INTO\s+#(\w+)\s", RegexOptions.IgnoreCase | RegexOptions.Singleline), "CREATE TEMP TABLE [#$2] AS SELECT $1 "),
        (new Regex(@"(?<![\[\w])#(\w+)"), "[#$1]"),
        (new Regex(@"^\s*TRUNCATE\s+TABLE\s+", RegexOptions.IgnoreCase), "DELETE FROM "),
        (new Regex(@"\bLEFT\s*\(", RegexOptions.IgnoreCase), "tsql_left("),
        (new Regex(@"\bconvert\s*\(\s*n?varchar\s*\(\s*(\d+)\s*\)\s*,", RegexOptions.IgnoreCase), "tsql_convert($1,"),
        (new Regex(@"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s*NOT\s+NULL\s+PRIMARY\s+KEY", RegexOptions.IgnoreCase), "INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"),
    };

    static string Unmask(string sql, List<string> literals) =>
        Regex.Replace(sql, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);

    /// <summary>Maps one T-SQL statement to SQLite; strings names the variables declared as text.</summary>
    public static string Translate(string statement, ICollection<string> strings = null)
    {
        var literals = new List<string>();
        string sql = Mask(statement, literals);
        foreach (var (rule, replacement) in Rules) sql = rule.Replace(sql, replacement);
        sql = Pivot(sql, literals);
        // Pivot rewrites only the first PIVOT its pattern matches. Any PIVOT left over, including
        // one in a form the pattern misses, ends the statement with an error, where SQL Server
        // would run it.
        if (Regex.IsMatch(sql, @"\bPIVOT\b", RegexOptions.IgnoreCase)) throw new FormatException(Unmapped("PIVOT"));
        return Unmask(Brackets(Concat(sql, strings ?? Array.Empty<string>())), literals);
    }

    /// <summary>[a]]b] becomes "a]b": SQLite's brackets know no ]] escape.</summary>
    static string Brackets(string sql) =>
        Regex.Replace(sql, BracketName, m => "\"" + Name(m.Value).Replace("\"", "\"\"") + "\"");

    /// <summary>The name in brackets, as QUOTENAME gives it.</summary>
    public static string Quote(string name) => "[" + name.Replace("]", "]]") + "]";

    /// <summary>SELECT @v = expression FROM ...: the variable, the expression and the rest.</summary>
    public static (string, string, string)? Assignment(string statement)
    {
        var literals = new List<string>();
        var m = Regex.Match(Mask(statement, literals), @"^SELECT\s+(@\w+)\s*=\s*(.*?)\s+(FROM\b.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        return m.Success ? (m.Groups[1].Value, Unmask(m.Groups[2].Value, literals), Unmask(m.Groups[3].Value, literals)) : null;
    }

    /// <summary>(query) p PIVOT(SUM(v) FOR k IN ([A],[B])) AS pvt becomes (SELECT the other columns of
    /// query, SUM(CASE WHEN k = 'A' THEN v END) AS [A], ... FROM (query) p GROUP BY the other columns) AS pvt.</summary>
    static string Pivot(string sql, List<string> literals)
    {
        var m = Regex.Match(sql, @"\)\s*(?:AS\s+)?(\w+)\s+PIVOT\s*\(\s*(\w+)\s*\(\s*(\[?\w+\]?)\s*\)\s*FOR\s+(\[?\w+\]?)\s+IN\s*\(((?:" + BracketName + @"|[^()\[\]])*)\)\s*\)\s*(?:AS\s+)?(\w+)", RegexOptions.IgnoreCase);
        if (!m.Success) return sql;
        int open = m.Index;
        for (int depth = 0; ; open--)
        {
            if (sql[open] == ')') depth++;
            else if (sql[open] == '(' && --depth == 0) break;
        }
        string query = sql.Substring(open + 1, m.Index - open - 1);
        string value = Name(m.Groups[3].Value), key = Name(m.Groups[4].Value);
        var groups = SelectNames(query).Where(n => !n.Equals(value, StringComparison.OrdinalIgnoreCase) && !n.Equals(key, StringComparison.OrdinalIgnoreCase))
            .Select(Quote).ToList();
        var columns = Regex.Matches(m.Groups[5].Value, BracketName + @"|[^,\s]+").Select(c => Name(c.Value)).Select(c =>
        {
            literals.Add("'" + c.Replace("'", "''") + "'");
            return m.Groups[2].Value + "(CASE WHEN [" + key + "] = \u0001" + (literals.Count - 1) + "\u0001 THEN [" + value + "] END) AS " + Quote(c);
        });
        return sql.Substring(0, open) + "(SELECT " + string.Join(", ", groups.Concat(columns)) + " FROM (" + query + ") "
            + m.Groups[1].Value + " GROUP BY " + string.Join(", ", groups) + ") AS " + m.Groups[6].Value + sql.Substring(m.Index + m.Length);
    }

    static string Name(string name)
    {
        name = name.Trim();
        return name.StartsWith('[') ? name.Substring(1, name.Length - 2).Replace("]]", "]") : name;
    }

    /// <summary>The names of a query's columns: each item's alias or column name.</summary>
    static List<string> SelectNames(string query)
    {
        var names = new List<string>();
        var from = new Regex(@"\G\s+FROM\b", RegexOptions.IgnoreCase);
        string Item(int start, int end) => Name(Regex.Match(query.Substring(start, end - start), @"(" + BracketName + @"|\w+)\s*$").Groups[1].Value);
        int depth = 0, first = Regex.Match(query, @"^\s*SELECT\s+(DISTINCT\s+)?", RegexOptions.IgnoreCase).Length, i = first;
        for (; i < query.Length && !(depth == 0 && from.IsMatch(query, i)); i++)
        {
            if (query[i] == '(') depth++;
            else if (query[i] == ')') depth--;
            else if (query[i] == ',' && depth == 0)
            {
                names.Add(Item(first, i));
                first = i + 1;
            }
        }
        names.Add(Item(first, i));
        return names;
    }

    class Run
    {
        public List<int> Plus = new();
        public bool Text, AfterPlus, AfterOperand;
    }

    /// <summary>T-SQL's + joins strings where an operand of a run a + b + ... is a string literal or a
    /// variable declared as text, and adds otherwise; SQLite's + only adds, so such a run gets ||.</summary>
    static string Concat(string sql, ICollection<string> strings)
    {
        string[] tokens = Regex.Matches(sql, @"\u0001\d+\u0001|@?[\w.]+|" + BracketName + @"|\s+|.", RegexOptions.Singleline).Select(t => t.Value).ToArray();
        var levels = new Stack<Run>();
        levels.Push(new Run());
        void End(Run run)
        {
            if (run.Text) foreach (int i in run.Plus) tokens[i] = "||";
            run.Plus.Clear();
            run.Text = false;
        }
        for (int i = 0; i < tokens.Length; i++)
        {
            string t = tokens[i];
            Run run = levels.Peek();
            if (char.IsWhiteSpace(t[0])) continue;
            if (t == "+")
            {
                run.Plus.Add(i);
                run.AfterPlus = true;
                run.AfterOperand = false;
            }
            else if (t == "(")
            {
                // A function's arguments belong to its name; a group after + continues the run.
                if (!run.AfterOperand && !run.AfterPlus) End(run);
                levels.Push(new Run());
            }
            else if (t == ")" && levels.Count > 1)
            {
                End(levels.Pop());
                run = levels.Peek();
                run.AfterOperand = true;
                run.AfterPlus = false;
            }
            else if (t[0] == '\u0001' || t[0] == '@' || t[0] == '[' || char.IsLetterOrDigit(t[0]) || t[0] == '_')
            {
                if (!run.AfterPlus) End(run);
                // Only a literal or a variable declared as varchar or nvarchar makes the run text.
                // Two text columns joined by + stay an addition in SQLite, where SQL Server would
                // join them.
                if (t[0] == '\u0001' || strings.Contains(t)) run.Text = true;
                run.AfterOperand = true;
                run.AfterPlus = false;
            }
            else
            {
                End(run);
                run.AfterOperand = run.AfterPlus = false;
            }
        }
        foreach (Run run in levels) End(run);
        return string.Concat(tokens);
    }

    /// <summary>SET FMTONLY / NO_BROWSETABLE ON|OFF: the option and its value, else null.</summary>
    public static (string, bool)? Option(string statement)
    {
        // Only these two options are taken. Any other SET in a plain batch goes on to SQLite,
        // which has no SET statement, so the client gets an error where SQL Server would accept
        // it.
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
