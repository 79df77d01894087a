/*
 * Provides the utility functions plot, randlist, ticks, rand, echo, saveTextFile and getString,
 * which init hands to Function.addFunction. The handlers follow the same delegate shape as the
 * arithmetic ones. They reach outside the calculator through WinForms and the file system: a graph
 * window, a save dialog and a file, or a message printed through the calculator root. Handlers
 * that only act, such as plot, echo and saveTextFile, set an Unknown token with value 0 as their
 * result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;

namespace MathProcessor
{
    class Miscellaneous
    {
        public static void init()
        {
            Function.addFunction("plot",            new FunctionDelegate(createPlot));
            Function.addFunction("randlist",        new FunctionDelegate(randList));
            Function.addFunction("ticks",           new FunctionDelegate(getTicks));
            Function.addFunction("rand",            new FunctionDelegate(getRandom));
            Function.addFunction("echo",            new FunctionDelegate(echoString));
            Function.addFunction("saveTextFile",    new FunctionDelegate(saveTextFile));
            Function.addFunction("getString",       new FunctionDelegate(getString));
        }

        /// <summary>
        /// With one argument, returns that token's getString text. With a Vector followed by a
        /// String, passes the string's text to the vector's getVectorString and returns the result
        /// as a String token.
        /// </summary>
        private static Boolean getString(String operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count != 1 && arguments.Count != 2)
            {
                return false;
            }
            if (arguments.Count == 1)
            {
                result = new Token(TokenType.String, arguments[0].getString());
            }
            if (arguments.Count == 2)
            {
                if (arguments[0].TokenType != TokenType.Vector || arguments[1].TokenType != TokenType.String)
                {
                    return false;
                }
                result = new Token(TokenType.String, arguments[0].getVectorString(arguments[1].StrData));
            }

            return true;
        }

        /// <summary>
        /// The first argument must be a String and becomes the save dialog's filter; the second is
        /// written as its getString text. FileMode.Create overwrites an existing file, and closing
        /// the writer also closes the stream. Cancelling the dialog still returns true.
        /// </summary>
        private static Boolean saveTextFile(String operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count != 2)
            {
                MessageBox.Show("saveTextFile function requires two arguments: Filter & Data");
                return false;
            }
            if (arguments[0].TokenType != TokenType.String)
            {
                return false;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = arguments[0].StrData;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                FileStream saveFile = File.Open(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(saveFile);
                sw.Write(arguments[1].getString());
                sw.Close();
            }
            result = new Token(TokenType.Unknown, 0d);
            return true;
        }


        /// <summary>
        /// Concatenates the arguments into one message. Vector values use the calculator's default
        /// format string, and String tokens are appended as they are; other token types are
        /// skipped. Zero arguments print an empty message.
        /// </summary>
        private static Boolean echoString(String operation, List<Token> arguments, ref Token result)
        {
            StringBuilder builder = new StringBuilder();
            foreach (Token arg in arguments)
            {
                if (arg.TokenType == TokenType.Vector)
                {                    
                    foreach (double value in arg.Vector)                    // Get a string with the contents of the message
	                {
                        builder.Append(value.ToString(CalcRoot.getDefaultFormatStr()));
                        // Only multi-value vectors get a space after each value, including the
                        // last. Consecutive one-value arguments therefore run together, so
                        // echo(1,2) prints "12" under a plain format.
                        if (arg.Count > 1)
                        {
                            builder.Append(" ");
                        }
	                }
                }
                else if (arg.TokenType == TokenType.String)
                {
                    builder.Append(arg.StrData);
                }
            }
            Function.getCalcRoot().printMessage(builder.ToString(), Brushes.DarkRed, false);    // Display it in red.
            result = new Token(TokenType.Unknown, 0d);
            return true;
        }

        /// <summary>
        /// With no arguments, uses an unseeded Random. With one single-value argument, truncates
        /// that value to an int seed, so the same seed always returns the same number. The result
        /// lies in [0,1).
        /// </summary>
        private static Boolean getRandom(String operation, List<Token> arguments, ref Token result)
        {
            Random r;
            if (arguments.Count == 0)
            {
                r = new Random();
            }
            else if (arguments.Count == 1 && arguments[0].Count == 1)
            {
                r = new Random((int)arguments[0].FirstValue);
            }
            else
            {
                return false;
            }

            result = new Token(TokenType.Vector, r.NextDouble());
            return true;
        }

        private static Boolean getTicks(String operation, List<Token> arguments, ref Token result)
        {
            if (arguments.Count != 0)
            {
                return false;
            }
            // Environment.TickCount is the number of milliseconds since system start, as an int
            // converted to double.
            result = new Token(TokenType.Vector, (double)Environment.TickCount);            
            return true;
        }

        // Plots the (x,y) provided
        private static Boolean createPlot(String operation, List<Token> arguments, ref Token result)
        {
            // Arguments are consumed as (x, y) pairs or (x, y, name) triples, checked from the
            // left. For example, (x1, y1, "a", x2, y2) adds a named curve, then an unnamed one. A
            // trailing lone argument or any failed addCurve returns false before the window is
            // shown.
            if (arguments.Count < 2)
            {
                return false;
            }

            GraphForm graphForm = new GraphForm();
            int index = 0;
            while (index < arguments.Count)
            {
                if (arguments.Count - index > 2 && arguments[index+2].TokenType == TokenType.String)
                {
                    if (!graphForm.addCurve(arguments[index].Vector, arguments[index+1].Vector, arguments[index+2].TokenName))
                    {
                        return false;
                    }
                    index += 3;
                }
                else if (arguments.Count - index >= 2)
                {
                    if (!graphForm.addCurve(arguments[index].Vector, arguments[index+1].Vector))
                    {
                        return false;
                    }
                    index += 2;
                }
                else
                {
                    return false;
                }
            }
            graphForm.Show();
            result = new Token(TokenType.Unknown, 0d);
            return true;
        }

        /// <summary>
        /// The first argument gives the list length, truncated to int, and an optional second
        /// single-value argument seeds the generator. Every element is drawn from [0,1), so
        /// randlist(3,7) always gives the same three values.
        /// </summary>
        private static Boolean randList(String operation, List<Token> arguments, ref Token result)
        {
            Random r = null;
            if (arguments.Count == 1 && arguments[0].Count == 1)
            {
                r = new Random();
            }
            else if (arguments.Count == 2 && arguments[0].Count == 1 && arguments[1].Count == 1)
            {
                r = new Random((int)arguments[1].FirstValue);
            }
            else
            {
                return false;
            }

            double[] retVal = new double[(int)arguments[0].FirstValue];
            for (int i = 0; i < retVal.Count(); i++)
            {
                if (arguments[0].Count != 1)
                {
                    return false;
                }
                retVal[i] = r.NextDouble();           
            }
            result = new Token(TokenType.Vector, retVal);
            return true;
        }
    }
}
