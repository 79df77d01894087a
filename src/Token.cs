/*
 * Represents one parsed calculator item: a type, a name, text data and a list of doubles holding
 * numbers or booleans. Reading single values through FirstValue, LastValue or the indexer first
 * checks whether the name is a variable in the shared Variables store. If it is, that variable's
 * values are returned, while Count and the statistics use only the token's own list. saveFile and
 * loadFile write and restore a token in matching order, and getString renders it by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace MathProcessor
{
    public enum TokenType { Unknown, Operator, Function, UserFunction, Directive, Vector, String, Block, LoopOrCondition, Bool, UserDefiner };

    public class Token
    {
        /// <summary>
        /// One shared instance of Unknown type holding a single NaN.
        /// </summary>
        public static Token empty = new Token(TokenType.Unknown, Double.NaN);

        private static Variables vars = Variables.getVariables();
        private TokenType tokenType;
        private string tokenName;
        private string strData = "";
        private List<double> vector = new List<double>();

        /// <summary>
        /// The name and the text data both take the string, and the vector stays empty.
        /// </summary>
        public Token(TokenType tt, string tokenString)
        {
            tokenType = tt;
            tokenName = tokenString;
            strData = tokenString;
        }
        /// <summary>
        /// The name becomes the number's text in the current culture.
        /// </summary>
        public Token(TokenType tt, double value)
        {
            vector = new List<double>();
            tokenType = tt;
            tokenName = value.ToString();
            vector.Add(value);
        }

        public Token(TokenType tt, double[] vector)
            : this(tt, "", vector)
        {
        }

        public Token(TokenType tt, string tokenString, double[] vector)
        {
            tokenType = tt;
            tokenName = tokenString;

            // The array is copied only for Vector and Bool tokens; other types keep an empty
            // vector and empty text data.
            if (tt == TokenType.Vector || tt == TokenType.Bool)
                if (vector != null)
                    this.vector.AddRange(vector);
        }

        public string StrData
        {
            get { return strData; }
            set
            {
                if (tokenType == TokenType.String || tokenType == TokenType.UserFunction || tokenType == TokenType.LoopOrCondition)
                    strData = value;
                else
                    throw new ArgumentException("Type of token not string");
            }
        }



        public void saveFile(BinaryWriter bw)
        {
                // This order must match loadFile: type as int, text data, name, element count,
                // then each double.
                bw.Write((int)tokenType);
                bw.Write(strData);
                bw.Write(tokenName);
                bw.Write(vector.Count());
                foreach (double d in this.vector)
                    bw.Write(d);
        }
        public void loadFile(BinaryReader br)
        {
            // Cleared first so loaded elements replace the old ones instead of extending them.
            vector.Clear();
            tokenType = (TokenType)br.ReadInt32();
            strData = br.ReadString();
            tokenName = br.ReadString();
            int vectorCount = br.ReadInt32();
            for (int i = 0; i < vectorCount; i++)
                vector.Add(br.ReadDouble());
        }

        public void trim()
        {
            tokenName = tokenName.Trim();
            strData = strData.Trim();
        }

        public string TokenName
        {
            get { return tokenName; }
            set 
            {
                if (tokenType == TokenType.Vector || tokenType == TokenType.Block)
                    throw new ArgumentException("assign value instead");
                tokenName = value;
            }
        }

        public TokenType TokenType
        {
            get { return tokenType; }
            set { tokenType = value; }
        }

        public double FirstValue
        {
            get
            {
                // A name found in Variables takes precedence over the own vector, so a token named
                // after a variable reports that variable's first value.
                if (vars.contains(tokenName))
                    return vars[tokenName][0];
                else
                    return vector[0];
            }
            set
            {
                // Replaces the whole vector with one element; only Vector or Bool tokens accept
                // it.
                if (tokenType == TokenType.Vector || tokenType == TokenType.Bool)
                {
                    vector.Clear();
                    vector.Add(value);
                }
                else
                    throw new ArgumentException("Only vectors or Bools can be assign values");
            }
        }

        public double LastValue
        {
            get
            {
                if (vars.contains(tokenName))
                    return vars[tokenName][vars[tokenName].Count - 1];
                else
                    return vector[vector.Count - 1];
            }
        }

        public double this[int i]
        {
            get {
                if (vars.contains(tokenName))
                    return vars[tokenName][i];
                else
                    return vector[i];
            }
            // Always writes the token's own vector, even when the getter would read a variable of
            // the same name.
            set { vector[i] = value; }
        }

        public double[] Vector
        {
            get
            {
                return vector.ToArray();
            }
            set
            {
                vector.Clear();
                vector.AddRange(value);
            }
        }

        /// <summary>
        /// Sorts a copy ascending and reverses it only for the exact string sortd, so any other
        /// order string gives ascending; the token itself is unchanged.
        /// </summary>
        public double[] sort(string order)
        {
            List<double> newList = vector.ToList();
            newList.Sort();
            if (order == "sortd")
                newList.Reverse();
            return newList.ToArray();
        }

        public int Count { get { return vector.Count; } }

        public double Sum { get { return vector.Sum(); } }

        public double Prod
        {
            get
            {
                // An empty vector gives a product of 1 and a Sum of 0, while Average, Min and Max
                // throw InvalidOperationException on it.
                double prod = 1.0;
                foreach (double v in vector)
                    prod *= v;
                return prod;
            }
        }

        public double Average { get { return vector.Average(); } }

        public double Min { get { return vector.Min(); } }

        public double Max { get { return vector.Max(); } }

        public Token Mode
        {
            get
            {
                // Each value's count starts at 0, so the stored number counts repeats beyond the
                // first: [1 2 2 3 3] stores 1:0, 2:1, 3:1.
                Dictionary<double, int> set = new Dictionary<double, int>();
                foreach (double value in vector)
                {
                    if (!set.Keys.Contains(value))
                        set.Add(value, 0);
                    else
                        set[value] = set[value] + 1;
                }

                List<double> modeList = new List<double>();

                // A maximum of 0 means no value repeats and yields a NaN token; otherwise every
                // value with the top count is returned, so the example gives [2 3]. An empty
                // vector throws here.
                int maxOccurrence = set.Values.Max();
                if (maxOccurrence > 0)
                {
                    foreach (KeyValuePair<double, int> kvp in set)
                        if (kvp.Value == maxOccurrence)
                            modeList.Add(kvp.Key);
                }
                else
                    return new Token(TokenType.Vector, Double.NaN);

                return new Token(TokenType.Vector, modeList.ToArray());
            }
        }

        public Double Median
        {
            get
            {
                int modulus = vector.Count % 2;
                List<double> copiedVector = new List<double>();
                copiedVector.AddRange(vector.ToArray());
                // Sorting a copy keeps the vector's order; even counts average the two middle
                // values, so [4 1 3 2] gives (2+3)/2 = 2.5 and [5 1 3] gives 3.
                copiedVector.Sort();
                double Median = 0.0;
                // A single element is its own median, and an empty vector throws
                // ArgumentOutOfRangeException at copiedVector[0].
                if (vector.Count > 1)
                {
                    if (modulus == 0)
                    {
                        Median = (copiedVector[vector.Count / 2 - 1] + copiedVector[vector.Count / 2]) / 2.0;
                    }
                    else
                    {
                        Median = copiedVector[vector.Count / 2];
                    }
                }
                else
                    Median = copiedVector[0];
                return Median;
            }
        }

        public string getVectorString(string format)
        {
            if (tokenType != TokenType.Vector)
                throw new ArgumentException("Function should be called for vectors alone. Use getString instead");

            string finalString = "";
            
            // Each value is followed by a space, so the text ends with one; with F04, 2.5 becomes
            // 2.5000.
            foreach (double val in vector)
                finalString += val.ToString(format) + " ";
            return finalString;
        }

        public string getString()
        {
            switch (tokenType)
            {
                case TokenType.Vector:
                    return getVectorString("F04");
                case TokenType.Bool:
                    return getBoolString();
                case TokenType.String:
                    return strData;
                // Other types fall back to object.ToString, which gives the type name rather than
                // the token's content.
                default:
                    return base.ToString();
            }
        }

        private string getBoolString()
        {
            string finalString = "";
            foreach (double val in vector)
            {
                // Only exact zero prints 0; any other value, NaN included, prints 1, so [0 -2 NaN]
                // gives 0 1 1 with a trailing space.
                if (val == 0.0)
                    finalString += "0 ";
                else
                    finalString += "1 ";
            }
            return finalString;
        }
    }
}
