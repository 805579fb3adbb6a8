/*
 * Splits UDF formula text such as =NAME(a, "b", c) into the function name and a list of parameter
 * texts, scanning one character at a time rather than parsing expressions.
 */
namespace MiroRel.Logic.Core
{
    using System;
    using System.Collections.Generic;

    public class FormulaParser
    {
        /// <summary>
        /// Throws when the text has no "(". The name is everything before the first "(" without a
        /// leading "=". The state is the first character of the current parameter: a quoted
        /// parameter keeps its spaces and ends at the next double quote, spaces are dropped
        /// elsewhere, and a comma or ")" ends any parameter, even inside quotes. Traced, =F(1, "a
        /// b", x) gives name F and parameters 1, "a b" and x, with the quotes kept; F() gives an
        /// empty list.
        /// </summary>
        public ParsedFormulaData Parse(string formula)
        {
            // we need to manually parse an UDF function
            var posParam = formula.IndexOf("(");
            if (posParam < 0)
            {
                throw new Exception("wrong UDF format " + formula);
            }

            var name = formula.Substring(0, posParam);
            if (name.StartsWith("="))
            {
                name = name.Substring(1, name.Length - 1);
            }
            var separatorState = "";
            var param = "";
            var parameterList = new List<string>();
            for (var i = posParam + 1; i < formula.Length; ++i)
            {
                var current = formula[i];
                if (separatorState == "")
                {
                    if (current != ',' && current != ' ')
                    {
                        separatorState = current.ToString();
                        param += current.ToString();
                    }
                }
                else if (separatorState == "\"" && current == '"')
                {
                    param += current.ToString();
                    separatorState = "";
                    parameterList.Add(param);
                    param = "";
                }
                else if (current == ',' || current == ')')
                {
                    separatorState = "";
                    parameterList.Add(param);
                    param = "";
                }
                else if (separatorState == "\"")
                {
                    param += current.ToString();
                }
                else if (current != ' ')
                {
                    param += current.ToString();
                }
            }
            return new ParsedFormulaData
            {
                Name = name,
                Parameters = parameterList
            };
        }
    }

    /// <summary>
    /// Name is stored without the "=" and Parameters keep their source order and any surrounding
    /// quotes.
    /// </summary>
    public class ParsedFormulaData
    {
        public string Name { get; set; }

        public List<string> Parameters { get; set; }
    }
}
