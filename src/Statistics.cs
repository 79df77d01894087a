/*
 * Registers statistics functions for average, mode, median, and permutation and combination
 * counts. avg, mode and median take one vector or several single-value arguments. pnr and cnr
 * check that their two arguments are whole and non-negative, pass them to the registered fact
 * function, and divide the entries it returns.
 */
namespace MathProcessor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class Statistics
    {
        public static void init()
        {
            Function.addFunction("avg", new FunctionDelegate(findAvg));
            Function.addFunction("mode", new FunctionDelegate(mode));
            Function.addFunction("median", new FunctionDelegate(median));
            Function.addFunction("pnr", new FunctionDelegate(pnr));
            Function.addFunction("cnr", new FunctionDelegate(cnr));
        }

        //Permutation nPr
        static bool pnr(string operation, List<Token> arguments, ref Token result)
        {
            // Both arguments must be whole and non-negative, with equal counts and n at least r;
            // only their first values are used.
            if (arguments.Count != 2)
                return false;
            if ((arguments[0].Count < 1) || (arguments[1].Count < 1)
                || (arguments[0].Count != arguments[1].Count)
                || ((int)arguments[0].FirstValue != arguments[0].FirstValue) // Not a whole number
                || ((int)arguments[1].FirstValue != arguments[1].FirstValue)
                || (arguments[0].FirstValue < 0)
                || (arguments[1].FirstValue < 0)
                || (arguments[0].FirstValue < arguments[1].FirstValue))
                return false;
            // fact receives n and n-r, and its first entry is divided by its second, following nPr
            // = n!/(n-r)!, so 5 and 2 give 120/6 = 20.
            List<Token> factArgs = new List<Token>();
            factArgs.Add(arguments[0]);
            factArgs.Add(new Token(TokenType.Vector, arguments[0].FirstValue - arguments[1].FirstValue));
            Function.invokeFunction("fact", factArgs, out result);

            result = new Token(TokenType.Vector, result[0] / (result[1]));
            return true;
        }

        //Combination nCr
        static bool cnr(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count != 2)
                return false;
            if ((arguments[0].Count < 1) || (arguments[1].Count < 1)
                || (arguments[0].Count != arguments[1].Count)
                || ((int)arguments[0].FirstValue != arguments[0].FirstValue) // Not a whole number
                || ((int)arguments[1].FirstValue != arguments[1].FirstValue)
                || (arguments[0].FirstValue < 0)
                || (arguments[1].FirstValue < 0)
                || (arguments[0].FirstValue < arguments[1].FirstValue))
                return false;
            // Passes n, r and n-r to fact and divides the first entry by the product of the other
            // two, following nCr = n!/(r!(n-r)!), so 5 and 2 give 120/(2·6) = 10.
            List<Token> factArgs = new List<Token>();
            factArgs.Add(arguments[0]);
            factArgs.Add(arguments[1]);
            factArgs.Add(new Token(TokenType.Vector, arguments[0].FirstValue - arguments[1].FirstValue));
            Function.invokeFunction("fact", factArgs, out result);

            result = new Token(TokenType.Vector, result[0] / (result[1] * result[2]));
            return true;
        }

        /// <summary>
        /// Every argument must be a Vector. If any argument holds several values, the result is one
        /// Average per argument. If all are single values, the result is their mean, so avg(1,2,6)
        /// gives 3.
        /// </summary>
        static bool findAvg(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;

            bool vectors = false;

            foreach (Token item in arguments)
            {
                if (item.TokenType != TokenType.Vector)
                    return false;
                if (item.Count > 1)
                    vectors = true;
            }

            if (vectors)
            {
                double[] values = new double[arguments.Count];
                for (int i = 0; i < arguments.Count; i++)
                {
                    values[i] = arguments[i].Average;
                }
                result = new Token(TokenType.Vector, values);
            }
            else
            {
                double value = 0.0;

                foreach (Token item in arguments)
                {
                    value += item.FirstValue;
                }
                result = new Token(TokenType.Vector, value / arguments.Count);
            }
            return true;
        }

        /// <summary>
        /// A single argument returns that token's Mode directly. Several arguments must each hold
        /// exactly one value, and those values are tallied in a dictionary.
        /// </summary>
        static bool mode(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count == 1)
            {
                result = arguments[0].Mode;
            }
            else if (arguments.Count > 1)
            {
                Dictionary<double, int> modeWeightDic = new Dictionary<double, int>();

                foreach (Token item in arguments)
                {
                    if (item.Count != 1)
                        return false;
                    // A value's first appearance is stored with weight 0 and each repeat adds 1,
                    // so the weight counts extra occurrences.
                    if (!modeWeightDic.Keys.Contains(item.FirstValue))
                        modeWeightDic.Add(item.FirstValue, 0);
                    else
                        modeWeightDic[item.FirstValue]++;
                }
                List<double> values = new List<double>();
                int maxWt = modeWeightDic.Values.Max();
                // A top weight of 0 means no value repeats, which gives NaN. Otherwise every value
                // tied at the top weight is returned, so mode(1,2,2,3,3) gives both 2 and 3.
                if (maxWt > 0)
                {
                    foreach (var item in modeWeightDic)
                    {
                        if (item.Value == maxWt)
                            values.Add(item.Key);
                    }
                    result = new Token(TokenType.Vector, values.ToArray());
                }
                else
                    result = new Token(TokenType.Vector, Double.NaN);
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// A single argument uses that token's Median. Several single-value arguments are gathered
        /// into a temporary Vector token so the same Median applies; median(5,1,3) goes through a
        /// token holding [5,1,3].
        /// </summary>
        static bool median(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count == 1)
            {
                result = new Token(TokenType.Vector, arguments[0].Median);
            }
            else if (arguments.Count > 1)
            {
                double[] values = new double[arguments.Count];
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (arguments[i].Count != 1)
                        return false;
                    values[i] = arguments[i].FirstValue;
                }
                Token tk = new Token(TokenType.Vector, values);
                result = new Token(TokenType.Vector, tk.Median);
            }
            else
                return false;
            return true;
        }
    }
}
