/*
 * Registers logarithm and power functions and evaluates them element by element over Vector
 * tokens. findLogExponent serves lg, ln and exp on one argument and picks the formula from the
 * operation name. calculatePowLog serves pow and log, pairing a vector with a scalar or combining
 * two vectors of equal length.
 */
namespace MathProcessor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class LogsAndPowers
    {
        public static void init()
        {
            Function.addFunction("lg", new FunctionDelegate(findLogExponent));
            Function.addFunction("ln", new FunctionDelegate(findLogExponent));
            Function.addFunction("exp", new FunctionDelegate(findLogExponent));
            Function.addFunction("pow", new FunctionDelegate(calculatePowLog));
            Function.addFunction("log", new FunctionDelegate(calculatePowLog));
        }

        /// <summary>
        /// lg is base 2, ln is natural and exp is e^x, each applied per element. A non-Vector
        /// argument is rejected.
        /// </summary>
        static bool findLogExponent(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count != 1)
                return false;

            if (arguments[0].TokenType == TokenType.Vector)
            {
                double[] values = new double[arguments[0].Count];

                // The operation is matched for each element; a name other than the three leaves
                // that element at its default of 0.
                for (int i = 0; i < values.Count(); i++)
                {
                    switch (operation)
                    {
                    case "lg":
                            values[i] = Math.Log(arguments[0].Vector[i], 2.0);
                            break;

                    case "ln":
                            values[i] = Math.Log(arguments[0].Vector[i]);
                            break;

                    case "exp":
                            values[i] = Math.Exp(arguments[0].Vector[i]);
                            break;
                    }
                }
                result = new Token(TokenType.Vector, values);
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// log with one argument takes base-10 logs, so log(100) gives 2. With two arguments, the
        /// second is the base for log and the exponent for pow.
        /// </summary>
        static bool calculatePowLog(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;

            if((arguments.Count == 1) && (operation == "log"))
            {
                double[] values = arguments[0].Vector;
                for (int i = 0; i < values.Count(); i++)
                    values[i] = Math.Log10(values[i]);
                result = new Token(TokenType.Vector, values);
            }
            else if (arguments.Count < 2)
                return false;
            else if((arguments[0].Count >= 1) && (arguments[1].Count == 1))
            {
                // Vector first and single value second: pow([1,2,3],2) gives [1,4,9] and
                // log([8,4],2) gives [3,2]. This branch also handles two single values.
                double[] values = arguments[0].Vector;
                for (int i = 0; i < values.Count(); i++)
                {
                    if (operation == "log")
                        values[i] = Math.Log(values[i], arguments[1].FirstValue);
                    else
                        values[i] = Math.Pow(values[i], arguments[1].FirstValue);
                }
                result = new Token(TokenType.Vector, values);
            }
            else if((arguments[0].Count == 1) && (arguments[1].Count >= 1))
            {
                // Single value first and vector second: the scalar is the base of pow or the
                // argument of log, so pow(2,[1,2,3]) gives [2,4,8] and log(8,[2,8]) gives [3,1].
                double[] values = arguments[1].Vector;

                for (int i = 0; i < values.Count(); i++)
                {
                    if (operation == "log")
                        values[i] = Math.Log(arguments[0].FirstValue, values[i]);
                    else
                        values[i] = Math.Pow(arguments[0].FirstValue, values[i]);
                }
                result = new Token(TokenType.Vector, values);
            }
            else if ((arguments[0].Count > 1) && (arguments[1].Count > 1))
            {
                // Two multi-value vectors are combined pairwise and must have the same length;
                // pow([2,3],[3,2]) gives [8,9].
                double[] first = arguments[0].Vector, second = arguments[1].Vector;
                if (first.Count() != second.Count())
                    return false;

                for (int i = 0; i < first.Count(); i++)
                {
                    if (operation == "log")
                        first[i] = Math.Log(first[i], second[i]);
                    else
                        first[i] = Math.Pow(first[i], second[i]);
                }
                result = new Token(TokenType.Vector, first);
            }
            return true;
        }
    }
}
