/*
 * Runs commands through Evaluator.evaluate directly, without a console, and compares the printed
 * text. The theories cover each function library, operator precedence and associativity, pairing
 * of scalars with lists, comparisons, assignment, variables used by name, and the error messages.
 */
using MathProcessor;
using Xunit;

// The console, the plot window and the variable table are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MathProcessor.Tests
{
    public class EvaluatorTests
    {
        /// <summary>
        /// The text the console prints for a typed command: the result, nothing for an Unknown one,
        /// or the error.
        /// </summary>
        internal static string run(string command)
        {
            string error;
            Token result = Evaluator.evaluate(command, out error);
            if (result == null)
                return error;
            // This mirrors CalcRoot.execute: a null result prints the error, an Unknown result
            // prints nothing, and any other result prints getString. Numbers print as F04 followed
            // by a space.
            return result.TokenType == TokenType.Unknown ? "" : result.getString();
        }

        /// <summary>
        /// IEEERem(7, 4) gives -1, because the IEEE remainder rounds 7/4 = 1.75 up to 2, and 7 - 8
        /// = -1. The sum case expects one total for each argument: 1+2 = 3 and 3+4+5 = 12.
        /// </summary>
        [Theory]
        [InlineData("gcd(24, 12, 124, 136)", "4.0000 ")]
        [InlineData("rem(7, 4)", "1.0000 ")]
        [InlineData("IEEERem(7, 4)", "-1.0000 ")]
        [InlineData("sum(array(1, 2), array(3, 4, 5))", "3.0000 12.0000 ")]
        public void basicCalculations(string command, string printed)
        {
            Assert.Equal(printed, run(command));
        }

        [Fact]
        public void arrayManipulator()
        {
            Assert.Equal("2.0000 3.0000 ", run("part(vector(1, 1, 5), 1, 2)"));
        }

        [Fact]
        public void logsAndPowers()
        {
            // The scalar base pairs with each exponent: 2^1, 2^2, 2^3.
            Assert.Equal("2.0000 4.0000 8.0000 ", run("pow(2, array(1, 2, 3))"));
        }

        [Fact]
        public void numerical()
        {
            Assert.Equal("2.5700 ", run("round(2.567, 2)"));
        }

        /// <summary>
        /// pnr(5, 2) = 5·4 = 20, and cnr(5, 2) = 20/2 = 10.
        /// </summary>
        [Theory]
        [InlineData("pnr(5, 2)", "20.0000 ")]
        [InlineData("cnr(5, 2)", "10.0000 ")]
        public void statisticsThroughFact(string command, string printed)
        {
            Assert.Equal(printed, run(command));
        }

        [Fact]
        public void miscellaneous()
        {
            Assert.Equal("1.00 2.00 3.00 ", run("getString(vector(1, 1, 3), \"F2\")"));
            // Two calls with the same arguments must give the same list. Three values, each
            // followed by a space, split into four parts, and the fourth is empty.
            string list = run("randlist(3, 7)");
            Assert.Equal(list, run("randlist(3, 7)"));
            Assert.Equal(3, list.Split(' ').Length - 1);
        }

        /// <summary>
        /// The expected values are worked as follows. 2 + 3*16 = 50. 2^(3^2) = 2^9 = 512, so ^
        /// groups to the right. -(2^2) = -4, so ^ binds tighter than unary minus. 0.5 - 2 = -1.5. A
        /// comparison prints as a bare 1 or 0.
        /// </summary>
        [Theory]
        [InlineData("2 + 3 * 4 ^ 2", "50.0000 ")]
        [InlineData("(2 + 3) * 4", "20.0000 ")]
        [InlineData("2 ^ 3 ^ 2", "512.0000 ")]
        [InlineData("-2 ^ 2", "-4.0000 ")]
        [InlineData("2 ^ -1 - 8 / 4", "-1.5000 ")]
        [InlineData("1 + 1 == 2", "1 ")]
        public void precedence(string command, string printed)
        {
            Assert.Equal(printed, run(command));
        }

        /// <summary>
        /// A scalar pairs with every element, and lists of equal length pair element by element.
        /// Unequal lengths are an error that names the operator and both lengths.
        /// </summary>
        [Theory]
        [InlineData("array(1, 2, 3) * 2", "2.0000 4.0000 6.0000 ")]
        [InlineData("10 - array(1, 2)", "9.0000 8.0000 ")]
        [InlineData("array(1, 2) + array(10, 20)", "11.0000 22.0000 ")]
        [InlineData("array(1, 2) + array(1, 2, 3)", "+: lists of different lengths (2 and 3)")]
        public void pairing(string command, string printed)
        {
            Assert.Equal(printed, run(command));
        }

        [Fact]
        public void comparisonsGiveBool()
        {
            string error;
            // Comparisons give Bool tokens that print as 0 or 1; concat joins them, and they add
            // as numbers: 1 + 1 == 2 gives 1.
            Token result = Evaluator.evaluate("array(1, 5, 3) >= 3", out error);
            Assert.Equal(TokenType.Bool, result.TokenType);
            Assert.Equal("0 1 1 ", result.getString());
            Assert.Equal("0 1 1 1 ", run("concat(array(1, 5, 3) >= 3, 2 != 1)"));
            Assert.Equal("1 ", run("(1 < 2) + (2 > 1) == 2"));
        }

        [Fact]
        public void assignmentStoresCopies()
        {
            // An assignment returns the value it stored. b1 keeps 5 after a1 becomes 7, so the
            // assignment stores a copy, not a link. After the swap both hold 5, and 5 + 5 - 5 = 5.
            Assert.Equal("5.0000 ", run("a1 = 5"));
            run("b1 = a1");
            run("a1 = 7");
            Assert.Equal("5.0000 ", run("b1"));

            run("a1 = b1");
            run("b1 = a1");
            Assert.Equal("5.0000 ", run("a1 + b1 - 5"));
        }

        [Fact]
        public void variablesReachFunctionsByName()
        {
            // vector(2, 2, 8) holds 2 4 6 8, so last is 8 and count is 4.
            run("v1 = vector(2, 2, 8)");
            Assert.Equal("8.0000 ", run("last(v1)"));
            Assert.Equal("4.0000 ", run("count(v1)"));
            // This token carries no values of its own, so LastValue must read v1 from the variable
            // table.
            Assert.Equal(8, new Token(TokenType.Vector, "v1", new double[0]).LastValue);
            run("s1 = \"F1\"");
            Assert.Equal("2.0 4.0 6.0 8.0 ", run("getString(v1, s1)"));
        }

        [Theory]
        [InlineData("nosuch(1)", "unknown name: nosuch")]
        [InlineData("nosuch + 1", "unknown name: nosuch")]
        [InlineData("vector(1, 0, 5)", "vector rejected its arguments")]
        [InlineData("sum(1, 2", "syntax error: missing )")]
        [InlineData("(1 + 2))", "syntax error: unexpected )")]
        [InlineData("1 +", "syntax error: missing operand")]
        [InlineData("1 * / 2", "syntax error: missing operand before /")]
        [InlineData("1 # 2", "syntax error: stray character #")]
        [InlineData("\"a\" + 1", "+ takes numbers")]
        public void errors(string command, string printed)
        {
            Assert.Equal(printed, run(command));
        }

        [Fact]
        public void exceptionInHandlerIsAnError()
        {
            // The test expects an exception thrown inside a handler to come back as an error that
            // begins with the function's name.
            Assert.StartsWith("avg: ", run("avg(extract(sqrt(-1)))"));
        }
    }
}
