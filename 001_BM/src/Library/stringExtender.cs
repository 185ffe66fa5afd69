using System;
using System.Collections.Generic;
using System.Text;

namespace Library
{
    /// <summary>
    /// Wildcard matching of names as the CAD's wcmatch reads a pattern, ignoring case.
    /// </summary>
    public static class stringExtender
    {
        /// <summary>
        /// True when the text matches the pattern. The pattern may hold several patterns separated
        /// by commas; the text has to match one of them. In each pattern:
        /// # any digit, @ any letter, . any character that is neither a letter nor a digit,
        /// * any sequence (also empty), ? any character, [..] any one of the characters listed
        /// (ranges like a-z), [~..] any character not listed, ` takes the next character as it
        /// is, and ~ at the start matches anything the rest of the pattern does not match.
        /// For example "Door*,Win??" matches "DOOR_90" and "window" but not "Wall".
        /// A null text or pattern matches nothing.
        /// </summary>
        public static bool WCMatch(this string text, string pattern)
        {
            if (text == null || pattern == null)
            {
                return false;
            }
            foreach (string alternative in splitAlternatives(pattern))
            {
                if (matchOne(text, alternative))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Splits at the commas that are neither escaped with ` nor inside brackets.
        /// </summary>
        private static List<string> splitAlternatives(string pattern)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '`' && i + 1 < pattern.Length)
                {
                    current.Append(c).Append(pattern[i + 1]);
                    i++;
                    continue;
                }
                if (c == '[')
                {
                    int end = closingBracket(pattern, i);
                    if (end > 0)
                    {
                        current.Append(pattern, i, end - i + 1);
                        i = end;
                        continue;
                    }
                }
                if (c == ',')
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }

        private static bool matchOne(string text, string pattern)
        {
            bool negate = pattern.Length > 0 && pattern[0] == '~';
            List<Token> tokens = parse(negate ? pattern.Substring(1) : pattern);
            bool matched = match(text, tokens);
            return negate ? !matched : matched;
        }

        /// <summary>
        /// Classic table match: row i, column j says whether the first i characters match the
        /// first j tokens.
        /// </summary>
        private static bool match(string text, List<Token> tokens)
        {
            int n = text.Length;
            int m = tokens.Count;
            var table = new bool[n + 1, m + 1];
            table[0, 0] = true;
            for (int j = 1; j <= m; j++)
            {
                table[0, j] = table[0, j - 1] && tokens[j - 1].Kind == TokenKind.Star;
            }
            for (int i = 1; i <= n; i++)
            {
                for (int j = 1; j <= m; j++)
                {
                    Token token = tokens[j - 1];
                    if (token.Kind == TokenKind.Star)
                    {
                        table[i, j] = table[i, j - 1] || table[i - 1, j];
                    }
                    else
                    {
                        table[i, j] = table[i - 1, j - 1] && token.Accepts(text[i - 1]);
                    }
                }
            }
            return table[n, m];
        }

        private static List<Token> parse(string pattern)
        {
            var tokens = new List<Token>();
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                switch (c)
                {
                    case '`':
                        // A lone ` at the end stands for itself.
                        if (i + 1 < pattern.Length)
                        {
                            i++;
                        }
                        tokens.Add(Token.Literal(pattern[i]));
                        break;
                    case '*':
                        tokens.Add(new Token(TokenKind.Star));
                        break;
                    case '?':
                        tokens.Add(new Token(TokenKind.Any));
                        break;
                    case '#':
                        tokens.Add(new Token(TokenKind.Digit));
                        break;
                    case '@':
                        tokens.Add(new Token(TokenKind.Letter));
                        break;
                    case '.':
                        tokens.Add(new Token(TokenKind.Other));
                        break;
                    case '[':
                        int end = closingBracket(pattern, i);
                        if (end < 0)
                        {
                            // An unclosed bracket is an ordinary character.
                            tokens.Add(Token.Literal(c));
                            break;
                        }
                        tokens.Add(Token.Set(pattern.Substring(i + 1, end - i - 1)));
                        i = end;
                        break;
                    default:
                        tokens.Add(Token.Literal(c));
                        break;
                }
            }
            return tokens;
        }

        /// <summary>
        /// Index of the ] closing the bracket at start, or -1. A ] right after [ or [~ is a member
        /// of the set, and ` escapes the next character.
        /// </summary>
        private static int closingBracket(string pattern, int start)
        {
            int i = start + 1;
            if (i < pattern.Length && pattern[i] == '~')
            {
                i++;
            }
            if (i < pattern.Length && pattern[i] == ']')
            {
                i++;
            }
            for (; i < pattern.Length; i++)
            {
                if (pattern[i] == '`')
                {
                    i++;
                    continue;
                }
                if (pattern[i] == ']')
                {
                    return i;
                }
            }
            return -1;
        }

        private enum TokenKind { Literal, Star, Any, Digit, Letter, Other, Set }

        private class Token
        {
            public readonly TokenKind Kind;
            private char _literal;
            private bool _negated;
            private List<char> _chars = new List<char>();
            private List<KeyValuePair<char, char>> _ranges = new List<KeyValuePair<char, char>>();

            public Token(TokenKind kind)
            {
                Kind = kind;
            }

            public static Token Literal(char c)
            {
                return new Token(TokenKind.Literal) { _literal = c };
            }

            /// <summary>
            /// Reads the inside of a bracket: an optional leading ~, single characters and a-z
            /// ranges.
            /// </summary>
            public static Token Set(string body)
            {
                var token = new Token(TokenKind.Set);
                int i = 0;
                if (body.Length > 1 && body[0] == '~')
                {
                    token._negated = true;
                    i = 1;
                }
                while (i < body.Length)
                {
                    char c = body[i];
                    if (c == '`' && i + 1 < body.Length)
                    {
                        i++;
                        c = body[i];
                    }
                    if (i + 2 < body.Length && body[i + 1] == '-')
                    {
                        char last = body[i + 2];
                        if (last == '`' && i + 3 < body.Length)
                        {
                            last = body[i + 3];
                            i++;
                        }
                        token._ranges.Add(new KeyValuePair<char, char>(c, last));
                        i += 3;
                        continue;
                    }
                    token._chars.Add(c);
                    i++;
                }
                return token;
            }

            public bool Accepts(char c)
            {
                switch (Kind)
                {
                    case TokenKind.Literal:
                        return sameLetter(c, _literal);
                    case TokenKind.Any:
                        return true;
                    case TokenKind.Digit:
                        return c >= '0' && c <= '9';
                    case TokenKind.Letter:
                        return char.IsLetter(c);
                    case TokenKind.Other:
                        return !char.IsLetterOrDigit(c);
                    case TokenKind.Set:
                        return inSet(c) != _negated;
                    default:
                        return false;
                }
            }

            private bool inSet(char c)
            {
                foreach (char member in _chars)
                {
                    if (sameLetter(c, member))
                    {
                        return true;
                    }
                }
                char upper = char.ToUpperInvariant(c);
                char lower = char.ToLowerInvariant(c);
                foreach (var range in _ranges)
                {
                    if (inRange(upper, range) || inRange(lower, range))
                    {
                        return true;
                    }
                }
                return false;
            }

            private static bool inRange(char c, KeyValuePair<char, char> range)
            {
                return c >= range.Key && c <= range.Value;
            }

            private static bool sameLetter(char a, char b)
            {
                return char.ToUpperInvariant(a) == char.ToUpperInvariant(b);
            }
        }
    }
}
