/*
 * Provides the arithmetic functions sum, prod, fact, sqrt, rem, IEEERem, gcd and lcm, which init
 * hands to Function.addFunction under those names. Each handler has the FunctionDelegate shape: it
 * receives the called name, the argument tokens and a ref result, returns false to reject the
 * arguments, and builds Vector tokens as its results. Most handlers pick between two modes: a
 * per-argument mode, used when some argument holds more than one value, and a scalar mode that
 * combines the first value of every argument. gcd and lcm both fold their values through doGCD,
 * and both remainder names share findRem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace MathProcessor
{
    class BasicCalculations
    {
        /// <summary>
        /// Pairs each callable name with its handler; "rem" and "IEEERem" point at the same method,
        /// which tells them apart through the operation string it receives.
        /// </summary>
        public static void init()
        {
            Function.addFunction("sum",     new FunctionDelegate(findSum));
            Function.addFunction("prod",    new FunctionDelegate(findProd));
            Function.addFunction("fact",    new FunctionDelegate(findFactorial));
            Function.addFunction("sqrt",    new FunctionDelegate(findSqrt));
            Function.addFunction("rem",     new FunctionDelegate(findRem));
            Function.addFunction("IEEERem", new FunctionDelegate(findRem));
            Function.addFunction("gcd",     new FunctionDelegate(gcd));
            Function.addFunction("lcm",     new FunctionDelegate(lcm));
        }

        /// <summary>
        /// Broadcasts a two-argument remainder: a vector against a one-value divisor, a one-value
        /// dividend against a vector, or two vectors element by element. Two one-value arguments
        /// fall into the first branch and give a one-element vector.
        /// </summary>
        private static Boolean findRem(String operation, List<Token> arguments, ref Token result) {

            // Anything other than exactly two arguments is rejected before any value is read.
            if (arguments.Count != 2)
            {
                return false;
            }
            Token firstInput    = arguments[0];
            Token secondInput   = arguments[1];

            if (firstInput.Count >= 1 && secondInput.Count == 1)
            {
                double[] numbers = firstInput.Vector;
                for (int i = 0; i < numbers.Count(); i++)
                {
                    numbers[i] = calculateRem(operation, numbers[i], secondInput.FirstValue);
                }
                result = new Token(TokenType.Vector, numbers);
            }
            else if (firstInput.Count == 1 && secondInput.Count >= 1)
            {
                double[] numbers = secondInput.Vector;
                for (int i = 0; i < numbers.Count(); i++)
                {
                    numbers[i] = calculateRem(operation, firstInput.FirstValue, numbers[i]);
                }
                result = new Token(TokenType.Vector, numbers);
            }
            else if (firstInput.Count > 1 && secondInput.Count > 1)
            {
                double[] firstNumbers = firstInput.Vector;
                double[] secondNumbers = secondInput.Vector;
                // Element-wise mode needs equal lengths; for example, [7,8] against [3,4,5]
                // returns false.
                if (firstNumbers.Count() != secondNumbers.Count())
                {
                    return false;
                }
                for (int i = 0; i < firstNumbers.Count(); i++)
                {
                    firstNumbers[i] = calculateRem(operation, firstNumbers[i], secondNumbers[i]);
                }
                result = new Token(TokenType.Vector, firstNumbers);
            }
            return true;
        }


        /// <summary>
        /// Math.IEEERemainder rounds the quotient to the nearest integer, so IEEERemainder(5,3) is
        /// 5 - 3*2 = -1. "rem" then returns 1 through Math.Abs, while "IEEERem" keeps -1. A zero
        /// divisor yields NaN rather than throwing.
        /// </summary>
        private static double calculateRem(String operation, double input1, double input2) {
            if (operation == "rem")
            {
                input1 = Math.Abs(Math.IEEERemainder(input1, input2));
            }
            else
            {
                input1 = Math.IEEERemainder(input1, input2);
            }

            return input1;
        }


        /// <summary>
        /// With one argument, takes the square root of each of its values. With several arguments,
        /// each must hold a single value, and the result lists one root per argument. Negative
        /// inputs give NaN from Math.Sqrt.
        /// </summary>
        private static Boolean findSqrt(String operation, List<Token> arguments, ref Token result) {
            
            if (arguments.Count < 1)
            {
                return false;
            }
            double[] arrInputs = null;
            if (arguments.Count == 1)
            {
                arrInputs = new double[arguments[0].Count];
                for (int i = 0; i < arrInputs.Count(); i++)
                {
                    arrInputs[i] = Math.Sqrt(arguments[0][i]);
                }
            }
            else
            {
                arrInputs = new double[arguments.Count];
                for (int i = 0; i < arguments.Count; i++)
                {
                    // In multi-argument mode a vector argument is rejected, so sqrt([4,9],16)
                    // returns false.
                    if (arguments[i].Count > 1)
                    {
                        return false;
                    }
                    arrInputs[i] = Math.Sqrt(arguments[i].FirstValue);
                }
            }
            result = new Token(TokenType.Vector, arrInputs);
            return true;
        }

        /// <summary>
        /// Every argument must be a Vector token. If any argument has several values, each argument
        /// must have at least two and gets its own gcd, so gcd([12,18],[8,4]) gives [6,4].
        /// Otherwise at least two scalar arguments are folded into one gcd.
        /// </summary>
        private static Boolean gcd(String operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
            {
                return false;
            }
            Boolean vectorExists = false;
            foreach (Token arg in arguments)
            {
                if (arg.TokenType != TokenType.Vector)
                {
                    return false;
                }
                if (arg.Count > 1)
                {
                    vectorExists = true;
                }
            }
            List<int> arrValues = new List<int>();
            if (vectorExists)
            {
                double[] outData = new double[arguments.Count];
                foreach (Token arg in arguments)
                {
                    // Once per-argument mode is chosen, a one-value argument beside a vector
                    // argument is rejected.
                    if (arg.Count < 2)
                    {
                        return false;
                    }
                    double[] inData = arg.Vector;
                    arrValues.Clear();
                    foreach (double currentValue in inData)
                    {
                        // A value counts as an integer only if truncating it to int leaves it
                        // unchanged, so 2.5 fails here.
                        if ((int)currentValue != currentValue)
                        {
                            return false;
                        }
                        // Duplicates are dropped while order is kept, so [4,4] becomes [4], and
                        // Last then returns 4 unchanged.
                        if (!arrValues.Contains((int)currentValue))
                        {
                            arrValues.Add((int)currentValue);
                        }
                    }
                    // Running fold: each slot becomes the gcd of the previous result and its own
                    // value, so the last slot holds the gcd of all of them. For example, [12,18,8]
                    // gives gcd(12,18)=6, then gcd(6,8)=2.
                    for (int i = 1; i < arrValues.Count; i++)
                    {
                        arrValues[i] = doGCD(arrValues[i - 1], arrValues[i]);                        
                    }
                    outData[arguments.IndexOf(arg)] = arrValues.Last();
                }
                result = new Token(TokenType.Vector, outData);
            }
            else
            {
                // Scalar mode needs at least two values to combine; a lone scalar is rejected.
                if (arguments.Count < 2)
                {
                    return false;
                }
                foreach (Token arg in arguments)
                {
                    if ((int)arg.FirstValue != arg.FirstValue)
                    {
                        return false;
                    }
                    if (!arrValues.Contains((int)arg.FirstValue))
                    {
                        arrValues.Add((int)arg.FirstValue);
                    }
                }
                for (int i = 1; i < arrValues.Count; i++)
                {
                    arrValues[i] = doGCD(arrValues[i - 1], arrValues[i]);
                }

                // The folded gcd is wrapped as a one-value Vector token.
                result = new Token(TokenType.Vector, (double)arrValues.Last());
            }
            return true;
        }

        /// <summary>
        /// Euclid's algorithm on ints. For doGCD(12,18), the values swap to 18 and 12. Then 18%12=6
        /// and 12%6=0, so the result is 6. Two zeros return 0.
        /// </summary>
        private static int doGCD(int firstNum, int secondNum)
        {
            if (firstNum == 0 && secondNum == 0)
            {
                return 0;
            }
            // Puts the larger value first, but also moves a zero into firstNum so the divisor is
            // never zero. doGCD(5,0) swaps to (0,5), and 0%5=0 returns 5.
            if ((firstNum < secondNum && firstNum != 0) || secondNum == 0)
            {
                int temp = secondNum;
                secondNum = firstNum;
                firstNum = temp;
            }
            int gcd = firstNum % secondNum;

            while (gcd != 0)
            {
                firstNum = secondNum;
                secondNum = gcd;
                gcd = firstNum % secondNum;
            }
            // The remainder keeps the dividend's sign, so the result can come out negative.
            // doGCD(-4,6) ends with secondNum 2 here; Abs guards the other sign cases.
            return Math.Abs(secondNum);
        }


        /// <summary>
        /// Same argument rules and two modes as gcd, but values must also be non-negative integers.
        /// In per-argument mode each argument gets its own lcm.
        /// </summary>
        private static Boolean lcm(String operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
            {
                return false;
            }
            Boolean vectorExists = false;
            foreach (Token arg in arguments)
            {
                if (arg.TokenType != TokenType.Vector)
                {
                    return false;
                }
                if (arg.Count > 1)
                {
                    vectorExists = true;
                }
            }
            List<int> intValues = new List<int>();
            if (vectorExists)
            {
                double[] outData = new double[arguments.Count];
                foreach (Token arg in arguments)
                {
                    if (arg.Count < 2)
                    {
                        return false;
                    }
                    double[] inData = arg.Vector;
                    intValues.Clear();
                    Boolean zeroIsEncountered = false;
                    foreach (double checkValue in inData)
                    {
                        if (checkValue < 0 || (int)checkValue != checkValue)
                        {
                            return false;
                        }
                        // A zero makes that argument's lcm 0. The scan stops at the zero, so later
                        // values in the same vector are not checked.
                        if (checkValue == 0)
                        {                            
                            zeroIsEncountered = true;
                            break;
                        }
                        if (!intValues.Contains((int)checkValue))
                        {
                            intValues.Add((int)checkValue);
                        }
                    }
                    if (zeroIsEncountered)
                    {
                        outData[arguments.IndexOf(arg)] = 0;
                        continue;
                    }

                    // Each step replaces a slot with a*b/gcd(a,b). The multiplication is done in
                    // long so the product of two ints fits before dividing. For example, [4,6,10]
                    // gives 24/2=12, then 120/2=60. The quotient is cast back to int.
                    long product = 0;
                    for (int i = 1; i < intValues.Count; i++)
                    {
                        product = (long)intValues[i] * intValues[i-1];
                        intValues[i] = (int)(product / doGCD(intValues[i], intValues[i-1]));
                    }
                    outData[arguments.IndexOf(arg)] = intValues.Last();
                }
                result = new Token(TokenType.Vector, outData);
            }
            else
            {
                if (arguments.Count < 2)
                {
                    return false;
                }
                foreach (Token arg in arguments)
                {
                    if (arg.FirstValue < 0 || (int)arg.FirstValue != arg.FirstValue)
                    {
                        return false;
                    }
                    // Any zero argument makes the scalar lcm 0 and returns as soon as it is met,
                    // leaving later arguments unchecked.
                    if (arg.FirstValue == 0)
                    {
                        result = new Token(TokenType.Vector, 0d);
                        return true;
                    }
                }
                // Duplicates are removed before the fold, as in gcd; a single distinct value is
                // returned as is.
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (!intValues.Contains((int)arguments[i].FirstValue))
                    {
                        intValues.Add((int)arguments[i].FirstValue);
                    }
                }

                long finalResult = 0;
                for (int i = 1; i < intValues.Count; i++)
                {
                    finalResult = (long)intValues[i] * intValues[i - 1];
                    intValues[i] = (int)(finalResult / doGCD(intValues[i], intValues[i - 1]));
                }
                result = new Token(TokenType.Vector, (double)intValues.Last());
            }
            return true;
        }


        /// <summary>
        /// All arguments must be Vector tokens. If any has several values, the result holds each
        /// argument's Sum, one entry per argument. Otherwise the first values are added, so
        /// sum(1,2,3) gives a one-value token holding 6.
        /// </summary>
        private static Boolean findSum(String operation, List<Token> arguments, ref Token result) {

            if (arguments.Count < 1)
            {
                return false;
            }
            Boolean vectorExists = false;
            foreach (Token arg in arguments)
            {
                if (arg.TokenType != TokenType.Vector)
                {
                    return false;
                }
                if (arg.Count > 1)
                {
                    vectorExists = true;
                }
            }
            if (vectorExists)
            {
                double[] totals = new double[arguments.Count];
                for (int i = 0; i < arguments.Count; i++)
                {
                    totals[i] = arguments[i].Sum;
                }                
                result = new Token(TokenType.Vector, totals);
            }
            else
            {
                double arrTotal = 0;
                foreach (Token arg in arguments)
                {
                    arrTotal += arg.FirstValue;
                }
                result = new Token(TokenType.Vector, arrTotal);
            }
            return true;
        }

        /// <summary>
        /// Mirrors findSum with Prod in per-argument mode. In scalar mode the first values are
        /// multiplied, starting from 1, so prod(2,3,4) gives 24.
        /// </summary>
        private static Boolean findProd(String operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count < 1)
            {
                return false;
            }
            Boolean vectorExists = false;
            foreach (Token arg in arguments)
            {
                if (arg.TokenType != TokenType.Vector)
                {
                    return false;
                }
                if (arg.Count > 1)
                {
                    vectorExists = true;
                }
            }
            if (vectorExists)
            {
                double[] products = new double[arguments.Count];
                for (int i = 0; i < arguments.Count; i++)
                {
                    products[i] = arguments[i].Prod;
                }
                result = new Token(TokenType.Vector, products);
            }
            else
            {
                double arrTotal = 1;
                foreach (Token arg in arguments)
                {
                    arrTotal *= arg.FirstValue; 
                }
                result = new Token(TokenType.Vector, arrTotal);
            }
            return true;
        }

        /// <summary>
        /// With one Vector argument, computes a factorial for each of its values. With several
        /// arguments, each must be a single non-negative value, and the result lists one factorial
        /// per argument.
        /// </summary>
        private static Boolean findFactorial(String operation, List<Token> arguments, ref Token result) {

            if (arguments.Count < 1)
            {
                return false;
            }
            double[] arrResult = null;
            if (arguments.Count == 1)
            {                
                if (arguments[0].TokenType != TokenType.Vector)
                {
                    return false;
                }
                arrResult = new double[arguments[0].Count];
                for (int i = 0; i < arguments[0].Count; i++)
                {
                    // 0 and 1 short-circuit to 1 without entering the loop.
                    if (arguments[0][i] == 0 || arguments[0][i] == 1)
                    {
                        arrResult[i] = 1;
                        continue;
                    }
                    double fact = 1;
                    // The value is truncated to int first, so 3.5 is treated as 3 and gives 6. A
                    // value below 2 leaves fact at 1. The product is kept in double, so 5 gives
                    // 5*4*3*2=120.
                    for (int a = (int)(arguments[0][i]); a > 1; a--)
                    {
                        try
                        {
                            fact *= a;
                        }
                        catch (Exception)
                        {
                            return false;
                        }                       
                    }                    
                    arrResult[i] = fact;
                }
                   
            }
            else
            {
                foreach (Token input in arguments)
                {
                    // Only the multi-argument path checks for non-negative single values; the
                    // one-argument path does not apply this check.
                    if (input.TokenType != TokenType.Vector || input.Count > 1 || input.FirstValue < 0)
                    {
                        return false;
                    }
                }
                arrResult = new double[arguments.Count];
                double fact = 1;
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (arguments[i].FirstValue == 0 || arguments[i].FirstValue == 1)
                    {
                        arrResult[i] = 1;
                        continue;
                    }
                    fact = 1;
                    for (int a = (int)arguments[i].FirstValue; a > 1; a--)
                    {
                        try
                        {
                            fact *= a;
                        }
                        catch (Exception)
                        {
                            return false;
                        }                       
                    }
                    arrResult[i] = fact;
                }
            }
            result = new Token(TokenType.Vector, arrResult);
            return true;            
        }
    }
}
