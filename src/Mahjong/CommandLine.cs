/*
 * Splits one script line into the parallel Words and Kinds arrays, and the same instance is reused
 * for each Parse call. Blank and comment lines leave Count at zero. A text line yields Message
 * plus EndOfStatement. A command line yields the leading @, then strings, operators, keywords,
 * numbers and names in order, closed by EndOfStatement. Callers read entries up to Count, which
 * can pass the array size.
 */
using System.Collections.Generic;

namespace Mahjong
{
    // スクリプトの１行を語に区切る
    // 「@」で始まる行は命令行（@ 予約語 引数… 行末）、空行と「//」で始まる行は読まない、ほかは文章の行
    public class CommandLine
    {
        /// <summary>
        /// Can exceed 20, because Add keeps counting words it cannot store; only the first
        /// Words.Length entries hold data.
        /// </summary>
        public int Count;
        public string[] Words = new string[20];
        public TokenKind[] Kinds = new TokenKind[20];

        /// <summary>
        /// Lookups are exact and case-sensitive, so for example mp3_play becomes a Name, not
        /// Mp3Play.
        /// </summary>
        private static Dictionary<string, TokenKind> keywords = new Dictionary<string, TokenKind>() {
            { "int", TokenKind.IntType }, { "string", TokenKind.StringType },
            { "block", TokenKind.Block }, { "block_end", TokenKind.BlockEnd },
            { "image", TokenKind.Image }, { "disp", TokenKind.Display },
            { "load_prog", TokenKind.LoadProgram }, { "label", TokenKind.Label },
            { "name", TokenKind.ShowMessage },
            { "if", TokenKind.If }, { "then", TokenKind.Then }, { "else", TokenKind.Else },
            { "goto", TokenKind.Goto }, { "call", TokenKind.Call }, { "return", TokenKind.Return },
            { "menu", TokenKind.Menu }, { "item1", TokenKind.MenuItem1 }, { "item2", TokenKind.MenuItem2 },
            { "item3", TokenKind.MenuItem3 }, { "item4", TokenKind.MenuItem4 }, { "item5", TokenKind.MenuItem5 },
            { "menu_end", TokenKind.MenuEnd }, { "print", TokenKind.Print },
            { "layer_clear", TokenKind.LayerClear }, { "img_show", TokenKind.ImageShow }, { "img_hide", TokenKind.ImageState },
            { "text_show", TokenKind.TextShow }, { "text_hide", TokenKind.TextHide },
            { "MP3_PLAY", TokenKind.Mp3Play }, { "MP3_STOP", TokenKind.Mp3Stop },
            { "WAV_PLAY", TokenKind.WavPlay }, { "WAV_STOP", TokenKind.WavStop },
            { "SET_MSGLNO", TokenKind.SetMessageLine }, { "SYSTEM_END", TokenKind.SystemEnd },
        };

        /// <summary>
        /// Parse tries two-character entries first, so == is one Equal rather than two Assign
        /// tokens.
        /// </summary>
        private static Dictionary<string, TokenKind> operators = new Dictionary<string, TokenKind>() {
            { "==", TokenKind.Equal }, { "!=", TokenKind.NotEqual }, { ">=", TokenKind.GreaterOrEqual }, { "<=", TokenKind.LessOrEqual },
            { "=", TokenKind.Assign }, { "+", TokenKind.Plus }, { "-", TokenKind.Minus }, { "*", TokenKind.Multiply },
            { "/", TokenKind.Divide }, { "%", TokenKind.Modulo }, { ">", TokenKind.Greater }, { "<", TokenKind.Less },
        };

        public void Parse(string line)
        {
            this.Count = 0;
            // Only spaces and tabs are trimmed; other whitespace at the ends stays in the text.
            string text = line.Trim(' ', '\t');
            if (text.Length == 0 || text.StartsWith("//"))
            {
                return;
            }
            if (text[0] != '@')
            {
                // 文章の行
                this.Add(TokenKind.Message, text);
                this.Add(TokenKind.EndOfStatement, "");
                return;
            }
            this.Add(TokenKind.Command, "@");
            int i = 1;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                // This is checked before the operator table, so // starts a comment rather than
                // two Divide tokens. A // inside a quoted string is not seen here, because strings
                // are consumed whole.
                if (text.IndexOf("//", i) == i)
                {
                    break;
                }
                if (c == '"')
                {
                    // 文字列は " を外す
                    int end = text.IndexOf('"', i + 1);
                    // An unclosed quote takes the rest of the line: for @print "abc the token is
                    // Text abc, and i passes the end, which ends the loop.
                    if (end < 0)
                    {
                        end = text.Length;
                    }
                    this.Add(TokenKind.Text, text.Substring(i + 1, end - i - 1));
                    i = end + 1;
                    continue;
                }
                // For @a>=5 the pair >= matches here before the single > can, giving Name a,
                // GreaterOrEqual, Number 5.
                if (i + 1 < text.Length && operators.ContainsKey(text.Substring(i, 2)))
                {
                    this.Add(operators[text.Substring(i, 2)], text.Substring(i, 2));
                    i += 2;
                    continue;
                }
                if (operators.ContainsKey(c.ToString()))
                {
                    this.Add(operators[c.ToString()], c.ToString());
                    i++;
                    continue;
                }
                int start = i;
                while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '"' && "=!<>+-*/%".IndexOf(text[i]) < 0)
                {
                    i++;
                }
                // A lone ! is in the stop set but is not an operator, so nothing is scanned.
                // Stepping one character makes ! its own Name and keeps the loop moving.
                if (i == start)
                {
                    i++;
                }
                string word = text.Substring(start, i - start);
                if (keywords.ContainsKey(word))
                {
                    this.Add(keywords[word], word);
                }
                else if (char.IsDigit(word[0]))
                {
                    this.Add(TokenKind.Number, word);
                }
                else
                {
                    this.Add(TokenKind.Name, word);
                }
            }
            this.Add(TokenKind.EndOfStatement, "");
        }

        // 語を足す（入りきらない語は数えるだけ）
        private void Add(TokenKind kind, string word)
        {
            // Words past the twentieth are dropped but still counted.
            if (this.Count < this.Words.Length)
            {
                this.Words[this.Count] = word;
                this.Kinds[this.Count] = kind;
            }
            this.Count++;
        }
    }
}
