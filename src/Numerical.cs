/*
 * Supplies the calculator's rounding and absolute-value functions: init hands each name and
 * handler to Function.addFunction. Each handler matches FunctionDelegate, writes its vector
 * through result and returns false when the arguments do not fit. With one argument a handler
 * works element by element over that argument's vector. With several, every argument must hold a
 * single value, and the result holds one output per argument. Only round treats exactly two
 * arguments differently, as values plus a digit count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MathProcessor
{
    class Numerical
    {
        public static void init()
        {
            Function.addFunction("abs", findAbs);
            Function.addFunction("ceil", findCeil);
            Function.addFunction("truncate", doTruncate);
            Function.addFunction("floor", findFloor);
            Function.addFunction("round", doRound);
        }

        private static bool doRound(string operation, List<Token> arguments, ref Token result)
        {
            // Fails before result is touched when no argument is given.
            if (arguments.Count < 1)
                return false;
            if (arguments.Count == 1)
            {
                // Math.Round without a mode rounds halves to the nearest even number, so
                // round(2.5) gives 2 and round(3.5) gives 4.
                result = new Token(TokenType.Vector, new double[arguments[0].Count]);
                for (int i = 0; i < result.Count; i++)
                    result[i] = Math.Round(arguments[0][i]);
                
            }
            else if (arguments.Count == 2)
            {
                result = new Token(TokenType.Vector, new double[arguments[0].Count]);
                // A single digit count applies to every element, so round([1.234 5.678], 2) gives
                // [1.23 5.68].
                if (arguments[1].Count == 1)
                {
                    // A non-integral digit count fails, so round(1.5, 2.7) returns false instead
                    // of rounding both values; Math.Round also throws for counts outside 0 to 15.
                    if (arguments[1].FirstValue != (int)arguments[1].FirstValue)
                        return false;
                    for (int i = 0; i < result.Count; i++)
                        result[i] = Math.Round(arguments[0][i], (int)arguments[1].FirstValue);
                }
                else if (arguments[1].Count == arguments[0].Count)
                {
                    // Counts pair with elements by position, so round([1.234 5.678], [1 2]) gives
                    // [1.2 5.68]; any other length mismatch fails.
                    for (int i = 0; i < result.Count; i++)
                        if (arguments[1][i] != (int)arguments[1][i])
                            return false;
                        else
                            result[i] = Math.Round(arguments[0][i], (int)arguments[1][i]);
                }
                else
                    return false;
            }
            else
            {
                // Three or more arguments are each rounded to a whole number, so round(1.4, 2.6,
                // 3.5) gives [1 3 4].
                result = new Token(TokenType.Vector, new double[arguments.Count]);
                for(int i =0;i<result.Count;i++)
                {
                    if (arguments[i].Count != 1)
                        return false;
                    result[i] = Math.Round(arguments[i].FirstValue);
                }
            }
            return true;
        }

        private static bool doTruncate(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;
            if (arguments.Count == 1)
            {
                // Truncation drops the fraction toward zero, so -2.7 becomes -2 where floor would
                // give -3.
                result = new Token(TokenType.Vector, new double[arguments[0].Count]);
                for (int i = 0; i < result.Count; i++)
                    result[i] = Math.Truncate(arguments[0][i]);
            }
            else
            {
                // Each argument must hold one value: truncate(1.9, -1.9) gives [1 -1], while any
                // vector among them makes the call fail.
                result = new Token(TokenType.Vector, new double[arguments.Count]);
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (arguments[i].Count != 1)
                        return false;
                    result[i] = Math.Truncate(arguments[i].FirstValue);
                }
            }
            return true;
        }

        private static bool findFloor(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;
            if (arguments.Count == 1)
            {
                // Floor moves toward negative infinity, so -2.5 becomes -3 and 2.5 becomes 2; the
                // argument rules match truncate.
                result = new Token(TokenType.Vector, new double[arguments[0].Count]);
                for (int i = 0; i < result.Count; i++)
                    result[i] = Math.Floor(arguments[0][i]);
            }
            else
            {
                result = new Token(TokenType.Vector, new double[arguments.Count]);
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (arguments[i].Count != 1)
                        return false;
                    result[i] = Math.Floor(arguments[i].FirstValue);
                }
            }
            return true;
        }

        private static bool findAbs(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;
            if (arguments.Count == 1)
            {
                // abs([-1 2 -3]) gives [1 2 3] and abs(-1, 2) gives [1 2].
                result = new Token(TokenType.Vector, new double[arguments[0].Count]);
                for (int i = 0; i < result.Count; i++)
                    result[i] = Math.Abs(arguments[0][i]);
            }
            else
            {
                result = new Token(TokenType.Vector, new double[arguments.Count]);
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (arguments[i].Count != 1)
                        return false;
                    result[i] = Math.Abs(arguments[i].FirstValue);
                }
            }
            return true;
        }

        private static bool findCeil(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;
            if (arguments.Count == 1)
            {
                // Ceiling moves toward positive infinity, so -2.5 becomes -2 and 2.1 becomes 3.
                result = new Token(TokenType.Vector, new double[arguments[0].Count]);
                for (int i = 0; i < result.Count; i++)
                    result[i] = Math.Ceiling(arguments[0][i]);
            }
            else
            {
                result = new Token(TokenType.Vector, new double[arguments.Count]);
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (arguments[i].Count != 1)
                        return false;
                    result[i] = Math.Ceiling(arguments[i].FirstValue);
                }
            }
            return true;
        }
    }
}
