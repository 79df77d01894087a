using System;
using System.Collections.Generic;

namespace MathProcessor
{
    /// <summary>
    /// The one function table. The libraries register their handlers by name, case-sensitive, and
    /// every call goes through invokeFunction.
    /// </summary>
    public class Function
    {
        private static Dictionary<string, FunctionDelegate> functions = new Dictionary<string, FunctionDelegate>();
        private static CalcRoot calcRoot;

        /// <summary>
        /// Registers every library once, the first time the table is used.
        /// </summary>
        static Function()
        {
            BasicCalculations.init();
            ArrayManipulator.init();
            LogsAndPowers.init();
            Miscellaneous.init();
            Numerical.init();
            Statistics.init();
        }

        public static void addFunction(string name, FunctionDelegate handler)
        {
            functions[name] = handler;
        }

        public static bool contains(string name)
        {
            return functions.ContainsKey(name);
        }

        /// <summary>
        /// Runs the handler registered under name, passing the name on as its operation. Returns
        /// false when no function has that name or the handler rejects the arguments.
        /// </summary>
        public static bool invokeFunction(string name, List<Token> arguments, out Token result)
        {
            result = Token.empty;
            FunctionDelegate handler;
            if (!functions.TryGetValue(name, out handler))
                return false;
            return handler(name, arguments, ref result);
        }

        /// <summary>
        /// The running console, which echo prints into.
        /// </summary>
        public static CalcRoot getCalcRoot()
        {
            return calcRoot;
        }

        public static void setCalcRoot(CalcRoot root)
        {
            calcRoot = root;
        }
    }
}
