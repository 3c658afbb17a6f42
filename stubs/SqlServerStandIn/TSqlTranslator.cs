// Stand-in for SQL Server: turns the T-SQL forms that the LMS code sends into SQLite's.
// Splits a batch into statements, and rewrites [names], dbo. prefixes, TOP n, CONVERT,
// DELETE without FROM and the column types of CREATE TABLE, as far as the LMS code and its
// schema use them.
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
sealed class PlainStep : Step { public string Sql; }
sealed class IfStep : Step { public string ConditionSql; public Step Then; public Step Else; }

static class TSqlTranslator
{
    static readonly HashSet<string> StatementWords = new(StringComparer.OrdinalIgnoreCase)
    { "INSERT", "UPDATE", "DELETE", "IF", "ELSE", "CREATE" };

    public static List<Tok> Tokenize(string sql)
    {
        var toks = new List<Tok>();
        int i = 0, n = sql.Length;
        while (i < n)
        {
            char c = sql[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
            if (c == '\'')
            {
                var sb = new StringBuilder("'");
                int j = i + 1;
                while (j < n)
                {
                    if (sql[j] == '\'') { if (j + 1 < n && sql[j + 1] == '\'') { sb.Append("''"); j += 2; continue; } break; }
                    sb.Append(sql[j]); j++;
                }
                sb.Append('\'');
                toks.Add(new Tok(TokKind.String, sb.ToString()));
                i = j + 1; continue;
            }
            if (c == '[')
            {
                int j = sql.IndexOf(']', i + 1);
                toks.Add(new Tok(TokKind.Quoted, sql.Substring(i + 1, j - i - 1)));
                i = j + 1; continue;
            }
            if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
            {
                int j = i + 1;
                while (j < n && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '@' || sql[j] == '#' || sql[j] == '$')) j++;
                toks.Add(new Tok(TokKind.Word, sql.Substring(i, j - i)));
                i = j; continue;
            }
            if (char.IsDigit(c))
            {
                int j = i + 1;
                while (j < n && char.IsLetterOrDigit(sql[j])) j++;
                toks.Add(new Tok(TokKind.Number, sql.Substring(i, j - i)));
                i = j; continue;
            }
            if (c == '!' && i + 1 < n && sql[i + 1] == '=')
            {
                toks.Add(new Tok(TokKind.Punct, "!="));
                i += 2; continue;
            }
            toks.Add(new Tok(TokKind.Punct, c.ToString()));
            i++;
        }
        return toks;
    }

    /// <summary>Splits a batch at the statement words outside parentheses.</summary>
    public static List<List<Tok>> SplitStatements(List<Tok> toks)
    {
        var result = new List<List<Tok>>();
        var cur = new List<Tok>();
        int depth = 0;
        foreach (var t in toks)
        {
            if (t.Is("(")) depth++;
            else if (t.Is(")")) depth--;
            if (depth == 0 && t.Kind == TokKind.Word && StatementWords.Contains(t.Text) && cur.Count > 0)
            {
                result.Add(cur);
                cur = new List<Tok>();
            }
            cur.Add(t);
        }
        if (cur.Count > 0) result.Add(cur);
        return result;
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
            // ELSE stands alone: the statement after it starts a new one
            if (i < stmts.Count && stmts[i][0].Is("ELSE") && ++i < stmts.Count)
                step.Else = ParseStep(stmts, ref i);
            return step;
        }
        return new PlainStep { Sql = s[0].Is("CREATE") ? TranslateCreate(s) : Translate(s) };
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

    /// <summary>Drops the dbo part of names: [dbo].[t] and dbo.t become t.</summary>
    static List<Tok> DropDbo(List<Tok> input)
    {
        var t = new List<Tok>(input);
        for (int i = 0; i + 1 < t.Count; i++)
        {
            if (t[i].IsName && t[i].Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[i + 1].Is("."))
            {
                t.RemoveRange(i, 2);
                i--;
            }
        }
        return t;
    }

    /// <summary>SELECT TOP n ... becomes SELECT ... LIMIT n, within its own parentheses.</summary>
    static void RewriteTop(List<Tok> t)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("SELECT")) continue;
            int k = i + 1;
            if (k >= t.Count || !t[k].Is("TOP")) continue;
            Tok count = t[k + 1];
            t.RemoveRange(k, 2);
            // end of this SELECT: the ')' that closes its enclosing parentheses, or the statement end
            int depth = 0, end = t.Count;
            for (int j = i + 1; j < t.Count; j++)
            {
                if (t[j].Is("(")) depth++;
                else if (t[j].Is(")")) { if (depth == 0) { end = j; break; } depth--; }
            }
            t.InsertRange(end, new[] { new Tok(TokKind.Word, "LIMIT"), count });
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

    /// <summary>
    /// CREATE TABLE: uniqueidentifier and datetime get names with TEXT affinity (GUIDTEXT,
    /// DATETIMETEXT) that the result side reads back; text and GUID columns compare without
    /// case, as SQL Server's default collation does.
    /// </summary>
    public static string TranslateCreate(List<Tok> input)
    {
        var t = DropDbo(input);
        int open = t.FindIndex(x => x.Is("("));
        int close = MatchParen(t, open);
        var outp = new List<Tok>(t.GetRange(0, open + 1));
        int i = open + 1;
        while (i < close)
        {
            // one column definition, up to the next ',' at this level
            int end = i, depth = 0;
            while (end < close && !(depth == 0 && t[end].Is(",")))
            {
                if (t[end].Is("(")) depth++;
                else if (t[end].Is(")")) depth--;
                end++;
            }
            var def = t.GetRange(i, end - i);
            outp.AddRange(ColumnDef(def));
            if (end < close) outp.Add(t[end]);
            i = end + 1;
        }
        outp.Add(t[close]);
        return Join(outp);
    }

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
        else if (type.Equals("datetime", StringComparison.OrdinalIgnoreCase)) type = "DATETIMETEXT";
        else if (type.Equals("char", StringComparison.OrdinalIgnoreCase) || type.Equals("nvarchar", StringComparison.OrdinalIgnoreCase)) nocase = true;
        o.Add(new Tok(TokKind.Word, type + (size ?? "")));
        if (nocase) { o.Add(new Tok(TokKind.Word, "COLLATE")); o.Add(new Tok(TokKind.Word, "NOCASE")); }
        for (; k < def.Count; k++)
        {
            var x = def[k];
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
            sb.Append(x.Kind == TokKind.Quoted ? "\"" + x.Text + "\"" : x.Text);
        }
        return sb.ToString();
    }
}
