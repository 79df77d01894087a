/*
 * Registers array functions with Function under their names and implements each one as a static
 * handler that takes the operation name and the argument tokens, writes a new token into result,
 * and returns false to reject the call. Most handlers accept either one vector token or several
 * single-value tokens. Several of them switch to one result per argument as soon as any argument
 * holds more than one value. Numbers travel as double arrays, Bool tokens reuse the same arrays,
 * and only concat handles strings.
 */
namespace MathProcessor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A stateless set of vector handlers; each one has the delegate shape (operation, arguments,
    /// ref result) and reports success through its bool return.
    /// </summary>
    class ArrayManipulator
    {
        /// <summary>
        /// Binds thirteen names to the handlers below; until this runs, none of these names is
        /// registered with Function.
        /// </summary>
        public static void init()
        {
            Function.addFunction("array", new FunctionDelegate(createArray));
            Function.addFunction("vector", new FunctionDelegate(createVector));
            Function.addFunction("count", new FunctionDelegate(findCount));
            Function.addFunction("first", new FunctionDelegate(findFirst));
            Function.addFunction("last", new FunctionDelegate(findLast));
            Function.addFunction("max", new FunctionDelegate(findMax));
            Function.addFunction("min", new FunctionDelegate(findMin));
            Function.addFunction("reverse", new FunctionDelegate(reverse));
            Function.addFunction("extract", new FunctionDelegate(extract));
            Function.addFunction("concat", new FunctionDelegate(concat));
            Function.addFunction("part", new FunctionDelegate(part));
            Function.addFunction("sort", new FunctionDelegate(sorta));
            Function.addFunction("sortd", new FunctionDelegate(sortd));
        }

        /// <summary>
        /// Sorts into descending order. A single argument is handed to the token's own sort
        /// together with the operation string. With several arguments each must hold at most one
        /// value, and those first values are sorted ascending and then reversed, so sortd(3,1,2)
        /// gives [3,2,1]. A call with no arguments is rejected.
        /// </summary>
        static bool sortd(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count == 1)
            {
                result = new Token(TokenType.Vector, arguments[0].sort(operation));
            }
            else if (arguments.Count > 1)
            {
                List<double> items = new List<double>();
                for (int i = 0; i < arguments.Count; i++)
                {
                    // A multi-value argument among several is rejected rather than flattened into
                    // the list.
                    if (arguments[i].Count > 1)
                        return false;
                    items.Add(arguments[i].FirstValue);
                }
                items.Sort();
                items.Reverse();
                result = new Token(TokenType.Vector, items.ToArray());
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Ascending counterpart of sortd: a single argument goes to the token's sort with the
        /// fixed name "sorta", while several single-value arguments are collected and sorted, so
        /// sort(3,1,2) gives [1,2,3].
        /// </summary>
        static bool sorta(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count == 1)
            {
                result = new Token(TokenType.Vector, arguments[0].sort("sorta"));
            }
            else if (arguments.Count > 1)
            {
                List<double> items = new List<double>();
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (arguments[i].Count > 1)
                        return false;
                    items.Add(arguments[i].FirstValue);
                }
                items.Sort();
                result = new Token(TokenType.Vector, items.ToArray());
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Every argument must be a Vector token. If any holds more than one value, the result has
        /// one entry per argument, that argument's Max, so max([1,5],[2]) gives [5,2]. If all are
        /// single values, the result is the largest first value, so max(4,9,2) gives 9.
        /// </summary>
        static bool findMax(string operation, List<Token> arguments, ref Token result)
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
                    values[i] = arguments[i].Max;
                }
                result = new Token(TokenType.Vector, values);
            }
            else
            {
                // Seeded with the lowest finite double so any finite first value replaces it; a
                // NaN never compares greater and is passed over.
                double value = double.MinValue;

                foreach (Token item in arguments)
                {
                    if (item.FirstValue > value)
                    {
                        value = item.FirstValue;
                    }
                }
                result = new Token(TokenType.Vector, value);
            }
            return true;
        }

        /// <summary>
        /// Mirror of findMax, using each argument's Min and a running minimum seeded with
        /// double.MaxValue; min([1,5],[2]) gives [1,2] and min(4,9,2) gives 2.
        /// </summary>
        static bool findMin(string operation, List<Token> arguments, ref Token result)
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
                    values[i] = arguments[i].Min;
                }
                result = new Token(TokenType.Vector, values);
            }
            else
            {
                double value = double.MaxValue;

                foreach (Token item in arguments)
                {
                    if (item.FirstValue < value)
                    {
                        value = item.FirstValue;
                    }
                }
                result = new Token(TokenType.Vector, value);
            }
            return true;
        }

        /// <summary>
        /// Joins arguments that all share the first argument's token type. Vector and Bool values
        /// are appended in argument order and String data is joined as text. Any other type, or any
        /// mix of types, returns false.
        /// </summary>
        static bool concat(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;
            TokenType firstType = arguments[0].TokenType;

            foreach (Token item in arguments)
            {
                if (item.TokenType != firstType)
                    return false;
            }
            switch (firstType)
            {
            case TokenType.Vector:
                // The helpers' own return values are not checked; concat reports success once the
                // type is supported.
                concatVector(arguments, ref result);
                break;

            case TokenType.Bool:
                concatBool(arguments, ref result);
                break;

            case TokenType.String:
                concatString(arguments, ref result);
                break;

            default:
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends each argument's whole Vector in order, so concat([1,2],[3]) gives [1,2,3].
        /// </summary>
        static bool concatVector(List<Token> arguments, ref Token result)
        {
            List<double> values = new List<double>();
            foreach (Token item in arguments)
            {
                values.AddRange(item.Vector);
            }
            result = new Token(TokenType.Vector, values.ToArray());
            return true;
        }

        /// <summary>
        /// Joins the values the same way as concatVector, but types the result Bool so the values
        /// keep that type.
        /// </summary>
        static bool concatBool(List<Token> arguments, ref Token result)
        {
            List<double> values = new List<double>();
            foreach (Token item in arguments)
            {
                values.AddRange(item.Vector);
            }
            result = new Token(TokenType.Bool, values.ToArray());

            return true;
        }

        /// <summary>
        /// Joins each argument's StrData with no separator.
        /// </summary>
        static bool concatString(List<Token> arguments, ref Token result)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (Token item in arguments)
            {
                sb.Append(item.StrData);
            }
            result = new Token(TokenType.String, sb.ToString());
            return true;
        }

        /// <summary>
        /// Keeps only the values inside the finite double range. NaN fails both comparisons and
        /// infinities lie outside the range, so extract([1,NaN,inf]) gives [1]. Exactly one
        /// argument is accepted.
        /// </summary>
        static bool extract(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count != 1)
                return false;

            List<double> values = new List<double>();

            foreach (double d in arguments[0].Vector)
            {
                if ((d >= double.MinValue) && (d <= double.MaxValue))
                    values.Add(d);
            }
            result = new Token(TokenType.Vector, values.ToArray());

            return true;
        }

        /// <summary>
        /// A single argument has its Vector reversed; several single-value arguments are placed
        /// back to front, so reverse(1,2,3) gives [3,2,1].
        /// </summary>
        static bool reverse(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count == 1)
            {
                result = new Token(TokenType.Vector, arguments[0].Vector.Reverse().ToArray());
            }
            else if (arguments.Count > 1)
            {
                double[] values = new double[arguments.Count];
                // j walks down from the last slot while i walks up, so argument i lands at
                // position Count-1-i.
                for (int i = 0, j = (arguments.Count - 1); i < arguments.Count; i++, j--)
                {
                    if (arguments[i].Count > 1)
                        return false;
                    values[j] = arguments[i].FirstValue;
                }
                result = new Token(TokenType.Vector, values);
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Returns a slice of a Vector or Bool token and keeps its type. With two arguments the
        /// second is an offset: that many leading values are dropped. With three arguments the
        /// third is a length taken after the offset. Offset and length must be Vector tokens.
        /// </summary>
        static bool part(string operation, List<Token> arguments, ref Token result)
        {
            if (((arguments.Count != 2) && (arguments.Count != 3))
        || (arguments[1].TokenType != TokenType.Vector)
        || ((arguments[0].TokenType != TokenType.Vector) && (arguments[0].TokenType != TokenType.Bool))
        || ((arguments.Count == 3) && (arguments[2].TokenType != TokenType.Vector)))
                return false;
            else if (arguments.Count == 2)
            {
                // The offset must lie between 1 and Count-1, so at least one value is dropped and
                // one is kept: part([10,20,30],1) gives [20,30]. A fractional offset passes this
                // check and is then truncated by the int cast.
                if ((arguments[1].Count != 1)
                || (arguments[1].FirstValue < 1)
                || (arguments[1].FirstValue > arguments[0].Count - 1))
                    return false;

                IEnumerable<double> values = arguments[0].Vector.Skip((int)arguments[1].FirstValue);
                if (arguments[0].TokenType == TokenType.Vector)
                    result = new Token(TokenType.Vector, values.ToArray());
                else
                    result = new Token(TokenType.Bool, values.ToArray());
            }
            else if (arguments.Count == 3)
            {
                // The offset may be zero, the length must be at least 1, and offset plus length
                // must not run past the end. So part([10,20,30,40],1,2) gives [20,30], while
                // part([10,20],1,2) is rejected because 1+2 > 2.
                if ((arguments[1].Count != 1)
                    || (arguments[1].FirstValue < 0)
                    || (arguments[2].Count > 1)
                    || (arguments[2].FirstValue < 1)
                    || (arguments[0].Count < arguments[1].FirstValue + arguments[2].FirstValue))
                    return false;

                IEnumerable<double> values = arguments[0].Vector.Skip((int)arguments[1].FirstValue);
                if (arguments[0].TokenType == TokenType.Vector)
                    result = new Token(TokenType.Vector, values.Take((int)arguments[2].FirstValue).ToArray());
                else
                    result = new Token(TokenType.Bool, values.Take((int)arguments[2].FirstValue).ToArray());
            }
            return true;
        }

        /// <summary>
        /// Builds an arithmetic sequence from (first, step, last), each given as a single-value
        /// Vector. The sign of the step must point from first toward last. last itself is included
        /// only when the steps land exactly on it.
        /// </summary>
        static bool createVector(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count != 3)
                return false;

            for (int i = 0; i < arguments.Count; i++)
            {
                // A zero step would never move toward last, so it is refused along with
                // multi-value or non-Vector arguments.
                if ((arguments[i].TokenType != TokenType.Vector) || (arguments[i].Count > 1)
                    || (arguments[1].FirstValue == 0)) // i.e. the second argument does not indicate a first to last sequence
                    return false;
            }
            // check the sign of the second arg and compare with first and last else return false
            if (arguments[1].FirstValue < 0)
            {
                if (arguments[0].FirstValue < arguments[2].FirstValue) // first < last is not allowed
                    return false;
            }
            else if (arguments[0].FirstValue > arguments[2].FirstValue) // first > last is not allowed
                return false;

            List<double> values = new List<double>();
            double first = arguments[0].FirstValue;
            double step = arguments[1].FirstValue;
            // In integer arithmetic the count bound below is int.MaxValue / 8 = 268435455 steps.
            double last = arguments[2].FirstValue;
            // A step that leaves first unchanged, or more values than a list can hold, would grow
            // the list until memory runs out.
            if (first + step == first || (last - first) / step > int.MaxValue / sizeof(double))
                return false;

            // The do-while always emits first, which the sign checks have kept within range, and
            // keeps stepping while the next value has not passed last. For example vector(1,2,6)
            // gives [1,3,5] and vector(5,-2,1) gives [5,3,1].
            if (step < 0)
            {
                do
                {
                    values.Add(first);
                    first += step;
                } while (first >= last);
            }
            else
            {
                do
                {
                    values.Add(first);
                    first += step;
                } while (first <= last);
            }
            result = new Token(TokenType.Vector, values.ToArray());
            return true;
        }

        /// <summary>
        /// Packs single-value Vector arguments into one vector, so array(1,2,3) gives [1,2,3]. Any
        /// argument that is not a one-value Vector rejects the whole call.
        /// </summary>
        static bool createArray(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;
            double[] values = new double[arguments.Count];
            for (int i = 0; i < arguments.Count; i++)
            {
                if ((arguments[i].TokenType == TokenType.Vector) && (arguments[i].Count == 1))
                    values[i] = arguments[i].FirstValue;
                else
                    return false;
            }

            result = new Token(TokenType.Vector, values);
            return true;

        }

        /// <summary>
        /// Accepts Vector or Bool arguments that all share the first argument's type, and keeps
        /// that type in the result. If any argument holds several values, the result lists each
        /// argument's first value, so first([1,2],[3,4]) gives [1,3]. Otherwise the result is
        /// simply the first argument's value.
        /// </summary>
        static bool findFirst(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;

            switch (arguments[0].TokenType)
            {
            case TokenType.Vector:
            case TokenType.Bool:
                    bool vectors = false;
                    TokenType tt = arguments[0].TokenType;

                    foreach (Token item in arguments)
                    {
                        if (item.TokenType != tt)
                            return false;
                        if (item.Count > 1)
                            vectors = true;
                    }

                    if (vectors)
                    {
                        double[] values = new double[arguments.Count];
                        for (int i = 0; i < arguments.Count; i++)
                        {
                            values[i] = arguments[i].FirstValue;
                        }
                        result = new Token(tt, values);
                    }
                    else
                    {
                        result = new Token(tt, arguments[0].FirstValue);
                    }

                    return true;
            }
            // Reached for any other type of first argument, such as String.
            return false;

        }

        /// <summary>
        /// Same shape as findFirst, but it takes each argument's LastValue, so last([1,2],[3,4])
        /// gives [2,4]. With only single values it returns the final argument, so last(7,8,9) gives
        /// 9.
        /// </summary>
        static bool findLast(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;

            switch (arguments[0].TokenType)
            {
            case TokenType.Vector:
            case TokenType.Bool:
                    bool vectors = false;
                    TokenType tt = arguments[0].TokenType;

                    foreach (Token item in arguments)
                    {
                        if (item.TokenType != tt)
                            return false;
                        if (item.Count > 1)
                            vectors = true;
                    }

                    if (vectors)
                    {
                        double[] values = new double[arguments.Count];
                        for (int i = 0; i < arguments.Count; i++)
                        {
                            values[i] = arguments[i].LastValue;
                        }
                        result = new Token(tt, values);
                    }
                    else
                    {
                        result = new Token(tt, arguments.Last().FirstValue);
                    }

                    return true;
            }
            return false;

        }

        /// <summary>
        /// Counts values across Vector or Bool arguments. When all are single values the result is
        /// the number of arguments, so count(4,5,6) gives 3. When any argument holds several
        /// values, each argument's own count is returned, so count([1,2],[3]) gives [2,1].
        /// </summary>
        static bool findCount(string operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
                return false;

            bool vectors = false;

            foreach (Token item in arguments)
            {
                if ((item.TokenType != TokenType.Vector) && (item.TokenType != TokenType.Bool))
                    return false;
                if (item.Count > 1)
                    vectors = true;
            }

            if (vectors)
            {
                double[] values = new double[arguments.Count];
                for (int i = 0; i < arguments.Count; i++)
                {
                    values[i] = arguments[i].Count;
                }
                result = new Token(TokenType.Vector, values);
            }
            else
            {
                result = new Token(TokenType.Vector, (double)arguments.Count);
            }

            return true;
        }
    }
}
