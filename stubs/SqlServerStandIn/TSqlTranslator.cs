// Stand-in for SQL Server: turns the T-SQL forms that the LMS code sends into SQLite's.
// Splits a batch into statements, and rewrites [names], db.dbo. prefixes, TOP n, CONVERT,
// DELETE without FROM and the column types of CREATE TABLE.
using System.Text;

namespace SqlServerStandIn;

enum TokKind { Word, Quoted, String, Number, Punct }

sealed class Tok
{
    public TokKind Kind;
    public string Text;        // Word/Number/Punct: as written; Quoted: the bare name; String: the SQLite literal
    public Tok(TokKind kind, string text) { Kind = kind; Text = text; }
    public bool Is(string word) => (Kind == TokKind.Word || Kind == TokKind.Punct) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
    public bool IsName => Kind == TokKind.Word || Kind == TokKind.Quoted;
}

/// <summary>One step of a batch: a plain statement, or IF cond THEN [ELSE].</summary>
abstract class Step { }
sealed class PlainStep : Step { public string Sql; public string Verb; }
sealed class IfStep : Step { public string ConditionSql; public Step Then; public Step Else; }

static class TSqlTranslator
{
    static readonly HashSet<string> StatementWords = new(StringComparer.OrdinalIgnoreCase)
    { "SELECT", "INSERT", "UPDATE", "DELETE", "IF", "ELSE", "CREATE", "DROP", "ALTER", "SET", "DECLARE", "USE", "EXEC", "EXECUTE", "PRINT", "TRUNCATE", "GO" };

    public static List<Tok> Tokenize(string sql)
    {
        var toks = new List<Tok>();
        int i = 0, n = sql.Length;
        while (i < n)
        {
            char c = sql[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && sql[i + 1] == '*') { int e = sql.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; continue; }
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\''))
            {
                int s = c == '\'' ? i : i + 1;
                var sb = new StringBuilder("'");
                int j = s + 1;
                while (j < n)
                {
                    if (sql[j] == '\'') { if (j + 1 < n && sql[j + 1] == '\'') { sb.Append("''"); j += 2; continue; } break; }
                    sb.Append(sql[j]); j++;
                }
                sb.Append('\'');
                toks.Add(new Tok(TokKind.String, sb.ToString()));
                i = j + 1; continue;
            }
            if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                var sb = new StringBuilder();
                int j = i + 1;
                while (j < n)
                {
                    if (sql[j] == close) { if (j + 1 < n && sql[j + 1] == close) { sb.Append(close); j += 2; continue; } break; }
                    sb.Append(sql[j]); j++;
                }
                toks.Add(new Tok(TokKind.Quoted, sb.ToString()));
                i = j + 1; continue;
            }
            if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
            {
                int j = i + 1;
                while (j < n && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '@' || sql[j] == '#' || sql[j] == '$')) j++;
                toks.Add(new Tok(TokKind.Word, sql.Substring(i, j - i)));
                i = j; continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
            {
                int j = i + 1;
                while (j < n && (char.IsLetterOrDigit(sql[j]) || sql[j] == '.')) j++;
                toks.Add(new Tok(TokKind.Number, sql.Substring(i, j - i)));
                i = j; continue;
            }
            if (i + 1 < n)
            {
                string two = sql.Substring(i, 2);
                if (two == "!=" || two == "<>" || two == "<=" || two == ">=" || two == "||" || two == "!<" || two == "!>")
                {
                    toks.Add(new Tok(TokKind.Punct, two == "!<" ? ">=" : two == "!>" ? "<=" : two));
                    i += 2; continue;
                }
            }
            toks.Add(new Tok(TokKind.Punct, c.ToString()));
            i++;
        }
        return toks;
    }

    /// <summary>Splits a batch at ';' and at statement words outside parentheses.</summary>
    public static List<List<Tok>> SplitStatements(List<Tok> toks)
    {
        var result = new List<List<Tok>>();
        var cur = new List<Tok>();
        int depth = 0, caseDepth = 0;
        foreach (var t in toks)
        {
            if (t.Is("(")) depth++;
            else if (t.Is(")")) depth--;
            if (depth == 0 && t.Is(";")) { Flush(); continue; }
            if (depth == 0 && t.Kind == TokKind.Word)
            {
                if (t.Is("CASE")) caseDepth++;
                else if (t.Is("END") && caseDepth > 0) caseDepth--;
                else if (caseDepth == 0 && StatementWords.Contains(t.Text) && cur.Count > 0 && StartsNew(cur, t)) Flush();
            }
            cur.Add(t);
        }
        Flush();
        return result;

        void Flush()
        {
            if (cur.Count > 0) result.Add(cur);
            cur = new List<Tok>();
            caseDepth = 0;
        }
    }

    static bool StartsNew(List<Tok> cur, Tok t)
    {
        Tok first = cur[0], prev = cur[cur.Count - 1];
        if (t.Is("SELECT"))
        {
            if (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || prev.Is("AS")) return false;
            if (first.Is("INSERT") && !cur.Any(x => x.Is("VALUES"))) return false;
        }
        if (t.Is("SET") && first.Is("UPDATE") && !cur.Any(x => x.Is("SET"))) return false;
        if (t.Is("IF") && (prev.Is("TABLE") || prev.Is("VIEW") || prev.Is("INDEX"))) return false;
        return true;
    }

    /// <summary>Builds the steps of a batch: plain statements, and IF ... [ELSE ...].</summary>
    public static List<Step> Parse(string batch)
    {
        var stmts = SplitStatements(Tokenize(batch));
        var steps = new List<Step>();
        int i = 0;
        while (i < stmts.Count)
            steps.Add(ParseStep(stmts, ref i));
        return steps;
    }

    static Step ParseStep(List<List<Tok>> stmts, ref int i)
    {
        var s = stmts[i++];
        if (s[0].Is("IF"))
        {
            var step = new IfStep { ConditionSql = "SELECT CASE WHEN " + Translate(s.GetRange(1, s.Count - 1)) + " THEN 1 ELSE 0 END" };
            if (i < stmts.Count) step.Then = ParseStep(stmts, ref i);
            if (i < stmts.Count && stmts[i][0].Is("ELSE"))
            {
                var elseStmt = stmts[i];
                if (elseStmt.Count > 1) { stmts[i] = elseStmt.GetRange(1, elseStmt.Count - 1); }
                else i++;
                if (i < stmts.Count) step.Else = ParseStep(stmts, ref i);
            }
            return step;
        }
        if (s[0].Is("ELSE") && s.Count > 1)
            s = s.GetRange(1, s.Count - 1);
        return new PlainStep { Verb = s[0].Text.ToUpperInvariant(), Sql = s[0].Is("CREATE") ? TranslateCreate(s) : Translate(s) };
    }

    /// <summary>Rewrites one statement's tokens into SQLite text.</summary>
    public static string Translate(List<Tok> input)
    {
        var t = DropDbo(input);
        // DELETE without FROM
        if (t.Count > 1 && t[0].Is("DELETE") && !t[1].Is("FROM"))
            t.Insert(1, new Tok(TokKind.Word, "FROM"));
        RewriteTop(t);
        RewriteConvert(t);
        return Join(t);
    }

    /// <summary>Drops the database and dbo parts of names: [db].[dbo].[t] and dbo.t become t.</summary>
    static List<Tok> DropDbo(List<Tok> input)
    {
        var t = new List<Tok>(input);
        for (int i = 0; i + 1 < t.Count; i++)
        {
            if (t[i].IsName && t[i].Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[i + 1].Is("."))
            {
                int start = i;
                if (i >= 2 && t[i - 1].Is(".") && t[i - 2].IsName) start = i - 2;
                t.RemoveRange(start, i + 2 - start);
                i = start - 1;
            }
        }
        return t;
    }

    /// <summary>SELECT [DISTINCT] TOP n ... becomes SELECT ... LIMIT n, within its own parentheses.</summary>
    static void RewriteTop(List<Tok> t)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("SELECT")) continue;
            int k = i + 1;
            if (k < t.Count && (t[k].Is("DISTINCT") || t[k].Is("ALL"))) k++;
            if (k >= t.Count || !t[k].Is("TOP")) continue;
            List<Tok> count;
            int removeEnd;
            if (k + 1 < t.Count && t[k + 1].Is("("))
            {
                int close = MatchParen(t, k + 1);
                count = t.GetRange(k + 2, close - k - 2);
                removeEnd = close + 1;
            }
            else
            {
                count = new List<Tok> { t[k + 1] };
                removeEnd = k + 2;
            }
            t.RemoveRange(k, removeEnd - k);
            // end of this SELECT: the ')' that closes its enclosing parentheses, or the statement end
            int depth = 0, end = t.Count;
            for (int j = i + 1; j < t.Count; j++)
            {
                if (t[j].Is("(")) depth++;
                else if (t[j].Is(")")) { if (depth == 0) { end = j; break; } depth--; }
            }
            var limit = new List<Tok> { new Tok(TokKind.Word, "LIMIT") };
            limit.AddRange(count);
            t.InsertRange(end, limit);
        }
    }

    /// <summary>CONVERT(type, expr[, style]) becomes tsql_convert('type', expr[, style]).</summary>
    static void RewriteConvert(List<Tok> t)
    {
        for (int i = 0; i + 1 < t.Count; i++)
        {
            if (!(t[i].Is("CONVERT") && t[i + 1].Is("("))) continue;
            int depth = 0, comma = -1;
            for (int j = i + 2; j < t.Count; j++)
            {
                if (t[j].Is("(")) depth++;
                else if (t[j].Is(")")) depth--;
                else if (depth == 0 && t[j].Is(",")) { comma = j; break; }
            }
            if (comma < 0) continue;
            string type = string.Concat(t.GetRange(i + 2, comma - i - 2).Select(x => x.Text));
            t.RemoveRange(i + 2, comma - i - 2);
            t.Insert(i + 2, new Tok(TokKind.String, "'" + type + "'"));
            t[i] = new Tok(TokKind.Word, "tsql_convert");
        }
    }

    static readonly HashSet<string> TextTypes = new(StringComparer.OrdinalIgnoreCase) { "char", "varchar", "nchar", "nvarchar", "text", "ntext", "sysname" };
    static readonly HashSet<string> DateTypes = new(StringComparer.OrdinalIgnoreCase) { "datetime", "smalldatetime", "datetime2", "date" };

    /// <summary>
    /// CREATE TABLE: uniqueidentifier and date types get names with TEXT affinity (GUIDTEXT,
    /// DATETIMETEXT) that the result side reads back; text and GUID columns compare without
    /// case, as SQL Server's default collation does.
    /// </summary>
    public static string TranslateCreate(List<Tok> input)
    {
        var t = DropDbo(input);
        int open = t.FindIndex(x => x.Is("("));
        if (!(t.Count > 2 && t[1].Is("TABLE")) || open < 0) return Join(t);
        int close = MatchParen(t, open);
        var outp = new List<Tok>(t.GetRange(0, open + 1));
        int i = open + 1;
        while (i < close)
        {
            // one column or constraint definition, up to the next ',' at this level
            int end = i, depth = 0;
            while (end < close && !(depth == 0 && t[end].Is(",")))
            {
                if (t[end].Is("(")) depth++;
                else if (t[end].Is(")")) depth--;
                end++;
            }
            var def = t.GetRange(i, end - i);
            outp.AddRange(IsConstraint(def) ? def.Where(x => !x.Is("CLUSTERED") && !x.Is("NONCLUSTERED")) : ColumnDef(def));
            if (end < close) outp.Add(t[end]);
            i = end + 1;
        }
        outp.Add(t[close]);   // anything after the closing parenthesis (ON [PRIMARY]) is dropped
        return Join(outp);
    }

    static bool IsConstraint(List<Tok> def) =>
        def.Count > 0 && (def[0].Is("CONSTRAINT") || def[0].Is("PRIMARY") || def[0].Is("UNIQUE") || def[0].Is("FOREIGN") || def[0].Is("CHECK"));

    static List<Tok> ColumnDef(List<Tok> def)
    {
        var o = new List<Tok> { def[0] };
        if (def.Count < 2) return o;
        string type = def[1].Text;
        int k = 2;
        string size = null;
        if (k < def.Count && def[k].Is("("))
        {
            int c = MatchParen(def, k);
            string inner = string.Concat(def.GetRange(k + 1, c - k - 1).Select(x => x.Text));
            if (!inner.Equals("max", StringComparison.OrdinalIgnoreCase)) size = "(" + inner + ")";
            k = c + 1;
        }
        bool nocase = false;
        if (type.Equals("uniqueidentifier", StringComparison.OrdinalIgnoreCase)) { type = "GUIDTEXT"; nocase = true; }
        else if (DateTypes.Contains(type)) type = "DATETIMETEXT";
        else if (TextTypes.Contains(type)) nocase = true;
        o.Add(new Tok(TokKind.Word, type + (size ?? "")));
        if (nocase) { o.Add(new Tok(TokKind.Word, "COLLATE")); o.Add(new Tok(TokKind.Word, "NOCASE")); }
        for (; k < def.Count; k++)
        {
            var x = def[k];
            if (x.Is("CLUSTERED") || x.Is("NONCLUSTERED")) continue;
            if (x.Is("IDENTITY"))
            {
                if (k + 1 < def.Count && def[k + 1].Is("(")) k = MatchParen(def, k + 1);
                continue;
            }
            // DEFAULT f() needs parentheses in SQLite
            if (x.Is("DEFAULT") && k + 3 < def.Count && def[k + 1].Kind == TokKind.Word && def[k + 2].Is("(") && def[k + 3].Is(")"))
            {
                o.Add(x);
                o.Add(new Tok(TokKind.Punct, "("));
                o.Add(def[k + 1]); o.Add(def[k + 2]); o.Add(def[k + 3]);
                o.Add(new Tok(TokKind.Punct, ")"));
                k += 3;
                continue;
            }
            o.Add(x);
        }
        return o;
    }

    static int MatchParen(List<Tok> t, int open)
    {
        int depth = 0;
        for (int j = open; j < t.Count; j++)
        {
            if (t[j].Is("(")) depth++;
            else if (t[j].Is(")") && --depth == 0) return j;
        }
        throw new FormatException("Incorrect syntax: missing ')'.");
    }

    static string Join(List<Tok> t)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i];
            bool glue = i == 0 || x.Is(".") || t[i - 1].Is(".") || x.Is(")") || x.Is(",") || t[i - 1].Is("(") || (x.Is("(") && t[i - 1].Kind == TokKind.Word);
            if (!glue) sb.Append(' ');
            sb.Append(x.Kind == TokKind.Quoted ? "\"" + x.Text.Replace("\"", "\"\"") + "\"" : x.Text);
        }
        return sb.ToString();
    }
}
