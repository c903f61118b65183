/*
 * Defines the tokens that ParserUtility.MakeSwitch creates and ParseString reduces. Every token
 * carries its text in symbol, and value tokens may also carry the name of the dialogue variable
 * they were read from. The operator classes differ only in symbol and in whether they derive from
 * PriorityOperandToken, which decides which evaluation pass applies them.
 */
using UnityEngine;

namespace ExpressionParser.Tokens
{
    public abstract class Token
    {
        /// <summary>
        /// Text form of the token: an operator symbol, "true"/"false", a decimal integer or a
        /// string. It is the key into ParserUtility.operations and what == compares.
        /// </summary>
        public string symbol;
    }

    /// <summary>
    /// Operators that are not priority operators, &amp;&amp; and ||, are left for ParseString's
    /// second, stack-based pass.
    /// </summary>
    public class OperandToken : Token
    {

    }

    /// <summary>
    /// Marks operators that ParseString applies first, in its right-to-left pass: comparisons, =
    /// and the compound assignments.
    /// </summary>
    public class PriorityOperandToken : OperandToken
    {

    }

    public abstract class ValueToken : Token
    {
        /// <summary>
        /// Set only when the value came from a dialogue variable; the assignment operations need it
        /// non-null to know which entry to update.
        /// </summary>
        public string variableName;

        public ValueToken(){}

        public ValueToken(string symbol)
        {
            this.symbol = symbol;
        }

        public ValueToken(string symbol, string variableName)
        {
            this.symbol = symbol;
            this.variableName = variableName;
        }
    }

    //operations

    public class CompareToken : PriorityOperandToken
    {
        public CompareToken()
        {
            this.symbol = "==";
        }
    }

    public class DifferentThanToken : PriorityOperandToken
    {
        public DifferentThanToken()
        {
            this.symbol = "!=";
        }
    }

    public class LessOrEqualToken : PriorityOperandToken
    {
        public LessOrEqualToken()
        {
            this.symbol = "<=";
        }
    }

    public class MoreOrEqualToken : PriorityOperandToken
    {
        public MoreOrEqualToken()
        {
            this.symbol = ">=";
        }
    }

    public class LessThanToken : PriorityOperandToken
    {
        public LessThanToken()
        {
            this.symbol = "<";
        }
    }

    public class MoreThanToken : PriorityOperandToken
    {
        public MoreThanToken()
        {
            this.symbol = ">";
        }
    }

    public class AssignToken : PriorityOperandToken
    {
        public AssignToken()
        {
            this.symbol = "=";
        }
    }

    public class AndToken : OperandToken
    {
        public AndToken()
        {
            this.symbol = "&&";
        }
    }

    public class OrToken : OperandToken
    {
        public OrToken()
        {
            this.symbol = "||";
        }
    }

    public class AddToToken : PriorityOperandToken
    {
        public AddToToken()
        {
            this.symbol = "+=";
        }
    }

    public class SubtractToToken : PriorityOperandToken
    {
        public SubtractToToken()
        {
            this.symbol = "-=";
        }
    }

    public class MultiplyToToken : PriorityOperandToken
    {
        public MultiplyToToken()
        {
            this.symbol = "*=";
        }
    }

    public class DivideToToken : PriorityOperandToken
    {
        public DivideToToken()
        {
            this.symbol = "/=";
        }
    }

    //values
    public abstract class BooleanValueToken : ValueToken
    {
        public BooleanValueToken()
        {
            this.symbol = "false";
        }
    }

    public class FalseToken : BooleanValueToken
    {
        public FalseToken()
        {
            this.symbol = "false";
        }
        public FalseToken(string variableName)
        {
            this.symbol = "false";
            this.variableName = variableName;
        }
    }
    /// <summary>
    /// And, Or and ParseString's final check test for this type with is, not the symbol, so a
    /// StringToken holding "true" does not count as true.
    /// </summary>
    public class TrueToken : BooleanValueToken
    {
        public TrueToken()
        {
            this.symbol = "true";
        }
        public TrueToken(string variableName)
        {
            this.symbol = "true";
            this.variableName = variableName;
        }
    }

    public class IntToken : ValueToken
    {
        public IntToken()
        {
            this.symbol = "0";
        }

        /// <summary>
        /// Stores the number as decimal text; the numeric operations parse it back with
        /// Convert.ToInt32.
        /// </summary>
        public IntToken(int symbol)
        {
            this.symbol = symbol.ToString();
        }

        public IntToken(int symbol, string variableName)
        {
            this.symbol = symbol.ToString();
            this.variableName = variableName;
        }
    }

    public class StringToken : ValueToken
    {
        public StringToken()
        {
            this.symbol = string.Empty;
        }
        public StringToken(string symbol)
        {
            this.symbol = symbol;
        }

        public StringToken(string symbol, string variableName)
        {
            this.symbol = symbol;
            this.variableName = variableName;
        }
    }
}
