/*
 * Evaluates a dialogue condition or assignment string against DialogueManager.currentVariables and
 * reports whether it came out true. ParseString splits the text on operator symbols. MakeSwitch
 * turns each piece into an operator, boolean, integer, variable-value or string token. The tokens
 * are then reduced in two passes: comparison and assignment operators first, right to left, then
 * && and || through two stacks. Each symbol maps, in the operations table that Init fills once, to
 * a static method taking the left and right value tokens; the assignment methods write back into
 * currentVariables and call HandleIntegerFX.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using ExpressionParser.Tokens;
using UnityEngine;

namespace ExpressionParser.Functions
{
    public static class ParserUtility
    {
        /// <summary>
        /// Maps each operator symbol to the method that combines its left and right operands; it
        /// stays null until Init runs, and ParseString calls Init every time.
        /// </summary>
        public static Dictionary<string, Func<ValueToken, ValueToken, ValueToken>> operations;

        /// <summary>
        /// Stripped from both ends of every piece, so quotes, semicolons and spaces around names
        /// and literals never reach the switch.
        /// </summary>
        static char[] trimChars = new char[] { ';', '"', ' ' };

        /// <summary>
        /// Turns one piece of the split expression into a token and appends it to allTokens; the
        /// list is only added to, never replaced. Operator symbols and the words true and false
        /// become fixed tokens, whole-number text an IntToken, a known variable name a token
        /// holding the variable's current value and name, and anything else a StringToken holding
        /// the text itself.
        /// </summary>
        public static void MakeSwitch(string tokenString, ref List<Token> allTokens)
        {
            // Lowercasing here means the currentVariables lookup uses lowercased text and literals
            // compare case-insensitively. Only the text after the last dot is kept: "Quest.Gold "
            // becomes "gold".
            tokenString = tokenString.ToLower().Trim(trimChars);
            string[] tokenSplits = tokenString.Split('.');
            tokenString = tokenSplits.Length > 1 ? tokenSplits[tokenSplits.Length - 1] : tokenString;

            Debug.Log(tokenString);

            switch (tokenString)
            {
                case "==":
                    allTokens.Add(new CompareToken());
                    Console.WriteLine("Compare Token");
                    break;
                case "!=":
                    allTokens.Add(new DifferentThanToken());
                    Console.WriteLine("Negation Token");
                    break;
                case "<=":
                    allTokens.Add(new LessOrEqualToken());
                    Console.WriteLine("Less Or Equal Token");
                    break;
                case ">=":
                    allTokens.Add(new MoreOrEqualToken());
                    Console.WriteLine("More Or Equal Token");
                    break;
                case "<":
                    allTokens.Add(new LessThanToken());
                    Console.WriteLine("Less Than Token");
                    break;
                case ">":
                    allTokens.Add(new MoreThanToken());
                    Console.WriteLine("More Than Token");
                    break;
                case "=":
                    allTokens.Add(new AssignToken());
                    Console.WriteLine("Assign Token");
                    break;
                case "&&":
                    allTokens.Add(new AndToken());
                    Console.WriteLine("And Token");
                    break;
                case "||":
                    allTokens.Add(new OrToken());
                    Console.WriteLine("Or Token");
                    break;
                case "+=":
                    allTokens.Add(new AddToToken());
                    Console.WriteLine("Add To Token");
                    break;
                case "-=":
                    allTokens.Add(new SubtractToToken());
                    Console.WriteLine("Subtract To Token");
                    break;
                case "*=":
                    allTokens.Add(new MultiplyToToken());
                    Console.WriteLine("Multiply To Token");
                    break;
                case "/=":
                    allTokens.Add(new DivideToToken());
                    Console.WriteLine("Divide To Token");
                    break;
                case "true":
                    allTokens.Add(new TrueToken());
                    Console.WriteLine("True Token");
                    break;
                case "false":
                    allTokens.Add(new FalseToken());
                    Console.WriteLine("False Token");
                    break;
                default:
                    //Se non rappresenta un operatore logico, ma se è una variabile o un int, se è una variabile fa il add to all tokens delle variabili, se no lo trasforma in un int e lo aggiunge.
                    try
                    {
                        // Convert.ToInt32 throws on text that is not a whole number in int range,
                        // which is what sends names and words into the catch below; " 12 " becomes
                        // IntToken 12.
                        int value = Convert.ToInt32(tokenString);
                        allTokens.Add(new IntToken(value));
                        Console.WriteLine("Int Value Token " + value);
                    }
                    catch
                    {
                        // The token keeps the variable's name along with its value, because the
                        // assignment operations need the name to write back while == and the
                        // numeric operations use the value.
                        if(DialogueManager.currentVariables.TryGetValue(tokenString, out DialogueVariableData data))
                        {
                            switch (data.type)
                            {
                                case "Boolean":
                                    // Any stored value other than "true", in any letter case,
                                    // gives a FalseToken.
                                    allTokens.Add(data.value.ToLower() == "true" ? new TrueToken(tokenString) : new FalseToken(tokenString));
                                    break;
                                case "Integer":
                                    try
                                    {
                                        allTokens.Add(new IntToken(Convert.ToInt32(data.value), tokenString));
                                    }
                                    catch
                                    {
                                        throw new Exception("Error: Variable (" + tokenString + ") saved as Integer has non Integer value (" + data.value + ").");
                                    }
                                    break;
                                case "String":
                                    // Stored strings are lowercased to match the lowercased
                                    // literals they are compared with through ==.
                                    allTokens.Add(new StringToken(data.value.ToLower(), tokenString));
                                    break;
                                default:
                                    throw new Exception("Error: Unrecognized variable type! Did someone add this without telling the devs?");
                            }
                        }
                        else
                        {
                            // A name that is not a variable becomes a literal string, so it does
                            // not throw here; it just compares as text.
                            allTokens.Add(new StringToken(tokenString));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the operations table only when it is still null, so repeated calls reuse the same
        /// dictionary.
        /// </summary>
        public static void Init()
        {
            operations = operations == null ? new Dictionary<string, Func<ValueToken, ValueToken, ValueToken>>()
            {
                {"==", CompareEvaluate},
                {"!=", DifferentThanEvaluate},
                {"<=", LessOrEqualEvaluate},
                {">=", MoreOrEqualEvaluate},
                {"<", LessThanEvaluate},
                {">", MoreThanEvaluate},
                {"=", AssignEvaluate},
                {"&&", AndEvaluate},
                {"||", OrEvaluate},
                {"+=", AddToEvaluate},
                {"-=", SubtractToEvaluate},
                {"*=", MultiplyToEvaluate},
                {"/=", DivideToEvaluate}

            } : operations;
        }
        /// <summary>
        /// Returns true only when the whole expression reduces to a TrueToken. Exceptions from
        /// MakeSwitch or from an operation, such as an unknown variable type, a non-numeric
        /// relational operand or a zero divisor, reach the caller.
        /// </summary>
        public static bool ParseString(string parseString)
        {
            Init();
            
            List<Token> allTokens = new List<Token>();
            Stack<ValueToken> allValues = new Stack<ValueToken>();
            Stack<OperandToken> allOperands = new Stack<OperandToken>();

            // The capture group makes Regex.Split keep each operator as its own element between
            // the operands: "gold >= 10 && met" gives "gold ", ">=", " 10 ", "&&", " met". At each
            // position the alternatives are tried in order, so "<=" wins over "<" and "==" over
            // "=".
            var tokenSplits = Regex.Split(parseString, "(==|!=|<=|>=|<|>|=|&&|\\|\\||\\+=|-=|\\*=|/=)");

            foreach (var tok in tokenSplits)
            {
                MakeSwitch(tok, ref allTokens);
            }


            // First pass: each comparison, = and compound assignment is applied to its neighbours,
            // and the result replaces the left operand while the operator and right operand are
            // removed. Walking from the end keeps indices below i valid after the removals, and
            // the extra i-- skips the left slot, which now holds a value. Each such operator needs
            // a value on both sides. In "gold >= 10 && met", >= becomes one boolean token, leaving
            // [bool, &&, met].
            for (int i = allTokens.Count - 1; i >= 0; i--)
            {
                if (allTokens[i] is PriorityOperandToken)
                {
                    //is an Operand
                    allTokens[i - 1] = operations[allTokens[i].symbol].Invoke(allTokens[i - 1] as ValueToken, allTokens[i + 1] as ValueToken);
                    allTokens.RemoveAt(i + 1);
                    allTokens.RemoveAt(i);
                    i--;
                }
            }
            
            // What remains is values separated by && and ||; pushing them onto two stacks puts the
            // rightmost value and operator on top.
            foreach(var tok in allTokens)
            {
                ValueToken value = tok as ValueToken;
                OperandToken operand = tok as OperandToken;
                
                if(value != null)
                {
                    allValues.Push(value);
                }
                else if(operand != null)
                {
                    allOperands.Push(operand);
                }
            }
            // Second pass: count-1 times, the two top values are popped and combined with the top
            // operator, with the earlier value as the left operand. This groups from the right
            // with no precedence between && and ||: true && false || true is read as true &&
            // (false || true), which is true. With a single value the loop does not run.
            for(int i = allValues.Count - 1; i > 0; i--)
            {
                ValueToken first = allValues.Pop();
                ValueToken second = allValues.Pop();
                allValues.Push(operations[allOperands.Pop().symbol].Invoke(second, first));
            }
            // Only a TrueToken counts as success; an IntToken left over from a bare "gold += 5"
            // makes this return false, while a bare "=" returns true.
            if(allValues.Pop() is TrueToken)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Compares the text forms, so IntToken 5 equals the string "5" and a Boolean variable
        /// equals the literal true; both sides were lowercased earlier, so the test ignores case.
        /// </summary>
        static ValueToken CompareEvaluate(ValueToken a, ValueToken b)
        {
            if(a.symbol == b.symbol)
            {
                return new TrueToken();
            }
            return new FalseToken();
        }

        static ValueToken DifferentThanEvaluate(ValueToken a, ValueToken b)
        {
            if (a.symbol != b.symbol)
            {
                return new TrueToken();
            }
            return new FalseToken();
        }

        /// <summary>
        /// The four relational methods parse both symbols as ints; a boolean or text operand makes
        /// Convert.ToInt32 throw, which is rethrown as NotImplementedException with a generic
        /// message.
        /// </summary>
        static ValueToken LessOrEqualEvaluate(ValueToken a, ValueToken b)
        {
            try
            {
                int aValue = Convert.ToInt32(a.symbol);
                int bValue = Convert.ToInt32(b.symbol);

                if (aValue <= bValue)
                {
                    return new TrueToken();
                }
                return new FalseToken();
            }
            catch
            {
                throw new NotImplementedException("Error: Non numeric value used for numeric evaluation");
            }
        }

        static ValueToken MoreOrEqualEvaluate(ValueToken a, ValueToken b)
        {
            try
            {
                int aValue = Convert.ToInt32(a.symbol);
                int bValue = Convert.ToInt32(b.symbol);

                if (aValue >= bValue)
                {
                    return new TrueToken();
                }
                return new FalseToken();
            }
            catch
            {
                throw new NotImplementedException("Error: Non numeric value used for numeric evaluation");
            }
        }

        static ValueToken LessThanEvaluate(ValueToken a, ValueToken b)
        {
            try
            {
                int aValue = Convert.ToInt32(a.symbol);
                int bValue = Convert.ToInt32(b.symbol);

                if (aValue < bValue)
                {
                    return new TrueToken();
                }
                return new FalseToken();
            }
            catch
            {
                throw new NotImplementedException("Error: Non numeric value used for numeric evaluation");
            }
        }

        static ValueToken MoreThanEvaluate(ValueToken a, ValueToken b)
        {
            try
            {
                int aValue = Convert.ToInt32(a.symbol);
                int bValue = Convert.ToInt32(b.symbol);

                if (aValue > bValue)
                {
                    return new TrueToken();
                }
                return new FalseToken();
            }
            catch
            {
                throw new NotImplementedException("Error: Non numeric value used for numeric evaluation");
            }
        }

        /// <summary>
        /// The left token must come from a known variable. Its stored value is replaced by the
        /// right operand's text with no type check, so "gold = 7" stores "7". Returns TrueToken on
        /// success, or logs and returns FalseToken when the left side is not a variable.
        /// </summary>
        static ValueToken AssignEvaluate(ValueToken a, ValueToken b)
        {
            if (a.variableName != null && DialogueManager.currentVariables.TryGetValue(a.variableName, out DialogueVariableData data))
            {
                DialogueVariableData d = DialogueManager.currentVariables[a.variableName];
                d.value = b.symbol;
                // HandleIntegerFX runs before the entry is written back, because it reads the
                // stored entry as the previous value when choosing between the raise and reduce
                // events.
                HandleIntegerFX(d, a);
                DialogueManager.currentVariables[a.variableName] = d;
                return new TrueToken();
            }
            Console.WriteLine("Error: First member of assignment operation is not a variable!");
            return new FalseToken();
        }

        /// <summary>
        /// And and Or test token types, not text, so an IntToken or StringToken operand counts as
        /// false.
        /// </summary>
        static ValueToken AndEvaluate(ValueToken a, ValueToken b)
        {
            if (a is TrueToken && b is TrueToken)
            {
                return new TrueToken();
            }
            return new FalseToken();
        }

        static ValueToken OrEvaluate(ValueToken a, ValueToken b)
        {

            if (a is TrueToken || b is TrueToken)
            {
                return new TrueToken();
            }
            return new FalseToken();
        }

        /// <summary>
        /// Adds the right operand to the variable's value as captured at tokenizing (a.symbol) and
        /// stores the sum. The sum is returned as an IntToken that still carries the variable name:
        /// with gold at 10, "gold += 5" stores "15" and returns IntToken 15. A parse failure inside
        /// the try becomes NotImplementedException.
        /// </summary>
        static ValueToken AddToEvaluate(ValueToken a, ValueToken b)
        {
            if (a.variableName != null && DialogueManager.currentVariables.TryGetValue(a.variableName, out DialogueVariableData data))
            {
                try
                {
                    DialogueVariableData d = DialogueManager.currentVariables[a.variableName];
                    d.value = (Convert.ToInt32(a.symbol) + Convert.ToInt32(b.symbol)).ToString();
                    HandleIntegerFX(d, a);
                    DialogueManager.currentVariables[a.variableName] = d;
                    DialogueVariableData dNew = DialogueManager.currentVariables[a.variableName];
                    return new IntToken(Convert.ToInt32(dNew.value), a.variableName);
                }
                catch
                {
                    throw new NotImplementedException("Error: Non numeric value used for numeric evaluation");
                }
            }
            Console.WriteLine("Error: First member of assignment operation is not a variable!");
            return new FalseToken();
        }

        /// <summary>
        /// Same steps as AddToEvaluate with subtraction: with gold at 10, "gold -= 3" stores "7".
        /// </summary>
        static ValueToken SubtractToEvaluate(ValueToken a, ValueToken b)
        {
            if (a.variableName != null && DialogueManager.currentVariables.TryGetValue(a.variableName, out DialogueVariableData data))
            {
                try
                {
                    DialogueVariableData d = DialogueManager.currentVariables[a.variableName];
                    d.value = (Convert.ToInt32(a.symbol) - Convert.ToInt32(b.symbol)).ToString();
                    HandleIntegerFX(d, a);
                    DialogueManager.currentVariables[a.variableName] = d;
                    DialogueVariableData dNew = DialogueManager.currentVariables[a.variableName];
                    return new IntToken(Convert.ToInt32(dNew.value), a.variableName);
                }
                catch
                {
                    throw new NotImplementedException("Error: Non numeric value used for numeric evaluation");
                }
            }
            Console.WriteLine("Error: First member of assignment operation is not a variable!");
            return new FalseToken();
        }

        /// <summary>
        /// Same steps with multiplication: with gold at 10, "gold *= 3" stores "30".
        /// </summary>
        static ValueToken MultiplyToEvaluate(ValueToken a, ValueToken b)
        {
            if (a.variableName != null && DialogueManager.currentVariables.TryGetValue(a.variableName, out DialogueVariableData data))
            {
                try
                {
                    DialogueVariableData d = DialogueManager.currentVariables[a.variableName];
                    d.value = (Convert.ToInt32(a.symbol) * Convert.ToInt32(b.symbol)).ToString();
                    HandleIntegerFX(d, a);
                    DialogueManager.currentVariables[a.variableName] = d;
                    DialogueVariableData dNew = DialogueManager.currentVariables[a.variableName];
                    return new IntToken(Convert.ToInt32(dNew.value), a.variableName);
                }
                catch
                {
                    throw new NotImplementedException("Error: Non numeric value used for numeric evaluation");
                }
            }
            Console.WriteLine("Error: First member of assignment operation is not a variable!");
            return new FalseToken();
        }

        /// <summary>
        /// Integer division truncates toward zero, so a variable at 7 with "/= 2" stores "3", and
        /// one at -7 stores "-3". A zero divisor throws DivideByZeroException, which the catch
        /// turns into the same NotImplementedException.
        /// </summary>
        static ValueToken DivideToEvaluate(ValueToken a, ValueToken b)
        {

            if (a.variableName != null && DialogueManager.currentVariables.TryGetValue(a.variableName, out DialogueVariableData data))
            {
                try
                {
                    DialogueVariableData d = DialogueManager.currentVariables[a.variableName];
                    d.value = (Convert.ToInt32(a.symbol) / Convert.ToInt32(b.symbol)).ToString();
                    HandleIntegerFX(d, a);
                    DialogueManager.currentVariables[a.variableName] = d;
                    DialogueVariableData dNew = DialogueManager.currentVariables[a.variableName];
                    return new IntToken(Convert.ToInt32(dNew.value), a.variableName);
                }
                catch
                {
                    throw new NotImplementedException("Error: Non numeric value used for numeric evaluation");
                }
            }
            Console.WriteLine("Error: First member of assignment operation is not a variable!");
            return new FalseToken();
        }


        /// <summary>
        /// Only Integer variables trigger effects. The new value in data is compared with the value
        /// still stored under a's name: raiseEvent plays on UIManager.instance when it grew and
        /// reduceEvent when it shrank. Equal values or a null event play nothing.
        /// </summary>
        static void HandleIntegerFX(DialogueVariableData data, ValueToken a)
        {
            if (data.type == "Integer")
            {
                int newValue = Convert.ToInt32(data.value);
                int oldValue = Convert.ToInt32(DialogueManager.currentVariables[a.variableName].value);

                if (oldValue < newValue && data.raiseEvent != null)
                {
                    data.raiseEvent.Play(UIManager.instance);
                }

                if (oldValue > newValue && data.reduceEvent != null)
                {
                    data.reduceEvent.Play(UIManager.instance);
                }

            }
        }

    }
}
