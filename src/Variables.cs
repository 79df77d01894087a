using System;
using System.Collections.Generic;
using System.IO;

namespace MathProcessor
{
    /// <summary>
    /// The one variable table. Token's value getters read it when a token's name is a variable's
    /// name.
    /// </summary>
    public class Variables
    {
        private static Variables variables = new Variables();
        private Dictionary<string, Token> values = new Dictionary<string, Token>();

        public static Variables getVariables()
        {
            return variables;
        }

        public bool contains(string name)
        {
            return values.ContainsKey(name);
        }

        public Token this[string name]
        {
            get { return values[name]; }
            set { values[name] = value; }
        }

        /// <summary>
        /// Layout is the count, then each name followed by its token's saveFile.
        /// </summary>
        public void saveFile(BinaryWriter bw)
        {
            bw.Write(values.Count);
            foreach (KeyValuePair<string, Token> kvp in values)
            {
                bw.Write(kvp.Key);
                kvp.Value.saveFile(bw);
            }
        }

        /// <summary>
        /// Replaces every variable with the ones read.
        /// </summary>
        public void loadFile(BinaryReader br)
        {
            values.Clear();
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string name = br.ReadString();
                Token token = new Token(TokenType.Unknown, "");
                token.loadFile(br);
                values[name] = token;
            }
        }
    }
}
