// Stand-in helper shared by the UI input fields (UnityEngine.UI.InputField, TMPro.TMP_InputField):
// which typed characters a character validation lets in. Not an engine type.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    internal enum InputValidationKind
    {
        None,
        Digit,
        Integer,
        Decimal,
        Alphanumeric,
        Name,
        Regex,
        EmailAddress
    }

    internal static class InputValidation
    {
        private const string EmailSpecialCharacters = "!#$%&'*+-/=?^_`{|}~";

        /// <summary>The character to insert at pos in text, or '\0' to refuse it.</summary>
        public static char Validate(InputValidationKind kind, string text, int pos, char ch, string regexValue)
        {
            switch (kind)
            {
                case InputValidationKind.None:
                    return ch;
                case InputValidationKind.Digit:
                    return ch >= '0' && ch <= '9' ? ch : '\0';
                case InputValidationKind.Integer:
                case InputValidationKind.Decimal:
                    bool hasSign = text.Length > 0 && text[0] == '-';
                    if (hasSign && pos == 0)
                    {
                        return '\0';
                    }
                    if (ch >= '0' && ch <= '9')
                    {
                        return ch;
                    }
                    if (ch == '-' && pos == 0 && !hasSign)
                    {
                        return ch;
                    }
                    if ((ch == '.' || ch == ',') && kind == InputValidationKind.Decimal && text.IndexOf('.') == -1 && text.IndexOf(',') == -1)
                    {
                        return ch;
                    }
                    return '\0';
                case InputValidationKind.Alphanumeric:
                    return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : '\0';
                case InputValidationKind.Name:
                    char previous = pos > 0 && pos <= text.Length ? text[pos - 1] : ' ';
                    if (char.IsLetter(ch))
                    {
                        if (previous == ' ')
                        {
                            return char.ToUpperInvariant(ch);
                        }
                        return previous == '\'' ? ch : char.ToLowerInvariant(ch);
                    }
                    if (ch == '\'' && previous != ' ' && previous != '\'' && !text.Contains("'"))
                    {
                        return ch;
                    }
                    if (ch == ' ' && pos > 0 && previous != ' ' && previous != '\'')
                    {
                        return ch;
                    }
                    return '\0';
                case InputValidationKind.Regex:
                    return regexValue != null && Regex.IsMatch(ch.ToString(), regexValue) ? ch : '\0';
                case InputValidationKind.EmailAddress:
                    if (char.IsLetterOrDigit(ch) && ch < 128)
                    {
                        return ch;
                    }
                    if (ch == '@' && text.IndexOf('@') == -1)
                    {
                        return ch;
                    }
                    if (EmailSpecialCharacters.IndexOf(ch) != -1)
                    {
                        return ch;
                    }
                    if (ch == '.')
                    {
                        char last = pos > 0 && pos <= text.Length ? text[pos - 1] : ' ';
                        char next = pos < text.Length ? text[pos] : '\n';
                        if (last != '.' && next != '.')
                        {
                            return ch;
                        }
                    }
                    return '\0';
            }
            return ch;
        }
    }
}
