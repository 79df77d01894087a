/*
 * Declares the handler delegates and enums shared across the calculator, and starts the Windows
 * Forms message loop on MainForm.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MathProcessor
{
    public delegate bool DirectiveDelegate(List<Token> tokenList);
    /// <summary>
    /// Handlers report success by their return value and hand back their output through ref result.
    /// </summary>
    public delegate bool FunctionDelegate(string operation,List<Token> arguments,ref Token result);
    public enum AngleUnit { Radians, Degrees};
    enum OpEnum { Yes, No, YesKeepGo, NoKeepGo };
    public class Program
    {
        
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
