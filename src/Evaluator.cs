/*
 * Turns one command line into a Token. The private constructor scans the text into a token list,
 * and statement then runs a recursive-descent parse over it: each precedence level calls the next
 * tighter one, and all of them share the position cursor. Values are computed while parsing,
 * through combine for operators and Function.invokeFunction for calls, so no tree is built. Syntax
 * errors and exceptions from function handlers surface as FormatException, which evaluate turns
 * into the error text. An assignment writes to the shared Variables table only after its whole
 * expression has been computed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MathProcessor
{
    /// <summary>
    /// Computes a typed command. The text is split into Tokens (Operator, Function for a called
    /// name, Unknown for a variable's name, Vector and String for values), then parsed with the
    /// precedence ^, unary minus, * and /, + and -, comparisons, loosest last.
    /// </summary>
    public class Evaluator
    {
        /// <summary>
        /// The table that assignments write and variable reads check. It is static, so every
        /// Evaluator sees the same values.
        /// </summary>
        private static Variables vars = Variables.getVariables();
        /// <summary>
        /// tokens is filled once by the constructor. position is the index of the next unread
        /// token; every parsing method advances it, so they rely on being called in grammar order.
        /// </summary>
        private List<Token> tokens = new List<Token>();
        private int position;

        /// <summary>
        /// Returns the result of command, or null with error holding a one-line message. name =
        /// expression also stores the result in Variables.
        /// </summary>
        public static Token evaluate(string command, out string error)
        {
            error = null;
            try
            {
                // An empty or all-space command has no tokens and fails in primary with missing
                // operand.
                return new Evaluator(command).statement();
            }
            catch (FormatException ex)
            {
                error = ex.Message;
                return null;
            }
        }

        private Evaluator(string command)
        {
            int i = 0;
            while (i < command.Length)
            {
                char c = command[i];
                int start = i;
                if (Char.IsWhiteSpace(c))
                    i++;
                else if (Char.IsDigit(c) || c == '.')
                {
                    // Digits and dots run together, so 1.2.3 is scanned as one run that TryParse
                    // then rejects.
                    while (i < command.Length && (Char.IsDigit(command[i]) || command[i] == '.'))
                        i++;
                    double value;
                    if (!double.TryParse(command.Substring(start, i - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
                        throw new FormatException("syntax error: " + command.Substring(start, i - start));
                    tokens.Add(new Token(TokenType.Vector, value));
                }
                else if (Char.IsLetter(c) || c == '_')
                {
                    while (i < command.Length && (Char.IsLetterOrDigit(command[i]) || command[i] == '_'))
                        i++;
                    // A name followed by a parenthesis is called; any other names a variable.
                    bool called = command.Substring(i).TrimStart().StartsWith("(");
                    tokens.Add(new Token(called ? TokenType.Function : TokenType.Unknown, command.Substring(start, i - start)));
                }
                else if (c == '"')
                {
                    // Jumps past the closing quote. With none, IndexOf gives -1 and i becomes 0,
                    // which the test below catches.
                    i = command.IndexOf('"', start + 1) + 1;
                    if (i == 0)
                        throw new FormatException("syntax error: a string has no closing quote");
                    // For "ab" starting at 0, the closing quote is at 3 and i is 4, so 2
                    // characters, ab, are taken. A quote cannot appear inside a string.
                    tokens.Add(new Token(TokenType.String, command.Substring(start + 1, i - start - 2)));
                }
                else
                {
                    // Looks two characters ahead, capped at the end of the text so the last
                    // character does not overrun. Only the four two-character operators are kept
                    // whole.
                    string op = command.Substring(i, Math.Min(2, command.Length - i));
                    if (op != "<=" && op != ">=" && op != "==" && op != "!=")
                        op = c.ToString();
                    // A single = passes here but only means something as the second token of an
                    // assignment. A lone ! is refused, since only != uses it.
                    if ("+-*/^()<>=!,".IndexOf(c) < 0 || op == "!")
                        throw new FormatException("syntax error: stray character " + c);
                    tokens.Add(new Token(TokenType.Operator, op));
                    i += op.Length;
                }
            }
        }

        private Token statement()
        {
            // x == 1 is not an assignment, because its second token is ==, not =.
            bool assignment = tokens.Count > 1 && tokens[0].TokenType == TokenType.Unknown
                && tokens[1].TokenType == TokenType.Operator && tokens[1].TokenName == "=";
            position = assignment ? 2 : 0;
            Token result = comparison();
            // Tokens left after a full parse fail here, such as the second number in 1 2.
            if (position < tokens.Count)
                throw new FormatException("syntax error: unexpected " + tokens[position].TokenName);
            if (assignment)
            {
                // The stored copy is named after no variable, so reads of it never chain.
                Token stored = new Token(result.TokenType, "", result.Vector);
                if (result.TokenType == TokenType.String)
                    stored.StrData = result.StrData;
                vars[tokens[0].TokenName] = stored;
                result = stored;
            }
            return result;
        }

        private Token comparison()
        {
            // Comparisons group left to right and give 1 or 0. So 1 < 2 < 3 computes (1 < 2) < 3,
            // that is 1 < 3, which gives 1.
            return leftToRight(additive, "<", ">", "<=", ">=", "==", "!=");
        }

        private Token additive()
        {
            return leftToRight(term, "+", "-");
        }

        private Token term()
        {
            return leftToRight(unary, "*", "/");
        }

        /// <summary>
        /// Operands of the next tighter level joined by any of operators, grouped left to right.
        /// </summary>
        private Token leftToRight(Func<Token> operand, params string[] operators)
        {
            Token left = operand();
            while (nextIs(operators))
            {
                string op = tokens[position++].TokenName;
                // The right operand is parsed only after the operator is consumed, so 8 - 3 - 2
                // gives (8 - 3) - 2 = 3.
                left = combine(op, left, operand());
            }
            return left;
        }

        private Token unary()
        {
            // The minus binds looser than ^, so -2^2 parses as 0 - (2^2), giving -4. A repeated
            // minus recurses, so --3 gives 3.
            if (!nextIs("-"))
                return power();
            position++;
            return combine("-", new Token(TokenType.Vector, 0d), unary());
        }

        /// <summary>
        /// ^ groups right to left, and its exponent may carry a unary minus: 2^-1 gives 0.5.
        /// </summary>
        private Token power()
        {
            Token left = primary();
            if (!nextIs("^"))
                return left;
            position++;
            // The exponent is parsed by unary, which reaches power again, so 2^3^2 is 2^(3^2) =
            // 512.
            return combine("^", left, unary());
        }

        private Token primary()
        {
            if (position >= tokens.Count)
                throw new FormatException("syntax error: missing operand");
            Token token = tokens[position++];
            switch (token.TokenType)
            {
            case TokenType.Vector:
            case TokenType.String:
                return token;

            case TokenType.Function:
                return call(token.TokenName);

            case TokenType.Unknown:
                return variable(token.TokenName);
            }
            // Any operator other than ( here means an operand is absent, as in 1 + * 2.
            if (token.TokenName != "(")
                throw new FormatException("syntax error: missing operand before " + token.TokenName);
            // Parentheses restart at the loosest level, so comparisons may be nested inside them.
            Token inner = comparison();
            expect(")");
            return inner;
        }

        private Token call(string name)
        {
            if (!Function.contains(name))
                throw new FormatException("unknown name: " + name);
            // The ( is always there, since the scanner marks a name as called only when ( follows
            // it.
            expect("(");
            List<Token> arguments = new List<Token>();
            // f() passes an empty list. Each argument is a full comparison-level expression, split
            // at commas.
            if (!nextIs(")"))
            {
                arguments.Add(comparison());
                while (nextIs(","))
                {
                    position++;
                    arguments.Add(comparison());
                }
            }
            expect(")");

            Token result;
            bool accepted;
            try
            {
                accepted = Function.invokeFunction(name, arguments, out result);
            }
            catch (Exception ex)
            {
                // Handler exceptions are rewrapped so that evaluate reports them as one line
                // prefixed with the function's name.
                throw new FormatException(name + ": " + ex.Message);
            }
            if (!accepted)
                throw new FormatException(name + " rejected its arguments");
            return result;
        }

        /// <summary>
        /// A variable becomes a token named after it, which Token's getters read through, holding
        /// a copy of its values so that Count agrees. A string reads as its text.
        /// </summary>
        private Token variable(string name)
        {
            // Reading a variable before it is assigned fails here.
            if (!vars.contains(name))
                throw new FormatException("unknown name: " + name);
            Token value = vars[name];
            if (value.TokenType == TokenType.String)
                return new Token(TokenType.String, value.StrData);
            return new Token(value.TokenType, name, value.Vector);
        }

        /// <summary>
        /// Applies op element by element. A one-value operand pairs with each element of the
        /// other; two lists must be the same length. Comparisons give a Bool of 1 and 0.
        /// </summary>
        private static Token combine(string op, Token left, Token right)
        {
            // Strings are refused, so "a" + 1 fails. Bool counts as a number, so comparison
            // results can be added or compared again.
            if (!isNumber(left) || !isNumber(right))
                throw new FormatException(op + " takes numbers");
            double[] a = left.Vector, b = right.Vector;
            // A one-value side pairs with every element: a three-value list times 2 gives 2, 4, 6,
            // while lists of lengths 2 and 3 fail.
            if (a.Length != b.Length && a.Length != 1 && b.Length != 1)
                throw new FormatException(op + ": lists of different lengths (" + a.Length + " and " + b.Length + ")");
            double[] values = new double[a.Length == 1 ? b.Length : a.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = calculate(op, a[a.Length == 1 ? 0 : i], b[b.Length == 1 ? 0 : i]);
            // Only the comparison operators start with one of these characters, so the first
            // character decides the result type.
            bool isComparison = "<>=!".IndexOf(op[0]) >= 0;
            return new Token(isComparison ? TokenType.Bool : TokenType.Vector, values);
        }

        private static bool isNumber(Token token)
        {
            return token.TokenType == TokenType.Vector || token.TokenType == TokenType.Bool;
        }

        private static double calculate(string op, double x, double y)
        {
            switch (op)
            {
            case "+": return x + y;
            case "-": return x - y;
            case "*": return x * y;
            // Division by zero follows double arithmetic and gives an infinity or NaN, not an
            // error.
            case "/": return x / y;
            case "^": return Math.Pow(x, y);
            case "<": return x < y ? 1 : 0;
            case ">": return x > y ? 1 : 0;
            case "<=": return x <= y ? 1 : 0;
            case ">=": return x >= y ? 1 : 0;
            case "==": return x == y ? 1 : 0;
            // Only != reaches the default, since combine is called with no other operator.
            default: return x != y ? 1 : 0;
            }
        }

        private bool nextIs(params string[] operators)
        {
            // Only Operator tokens match, and the bounds test makes the result false at the end of
            // input.
            return position < tokens.Count && tokens[position].TokenType == TokenType.Operator
                && operators.Contains(tokens[position].TokenName);
        }

        private void expect(string op)
        {
            if (!nextIs(op))
                throw new FormatException("syntax error: missing " + op);
            position++;
        }
    }
}
