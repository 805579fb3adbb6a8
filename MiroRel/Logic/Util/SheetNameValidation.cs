/*
 * Checks sheet names against a 25-character limit and the restricted values known to
 * PreviewFilterUtil, and suggests a repaired name.
 */
namespace MiroRel.Logic.Util
{
    public class SheetNameValidation
    {
        private const int MaxLength = 25;
        public bool IsValid(string name)
        {
            // A null name throws here in both methods.
            if (name.Length > MaxLength)
            {
                return false;
            }
            return !PreviewFilterUtil.HasRestrictedValues(name);
        }

        /// <summary>
        /// Truncates the name to 25 characters, then replaces each restricted character with a
        /// space. For example, a 30-character name is cut to 25, and any restricted character among
        /// those 25 becomes a space.
        /// </summary>
        public string SuggestValidName(string name)
        {
            if (name.Length > MaxLength)
            {
                name = name.Substring(0, MaxLength);
            }
            char[] letters = name.ToCharArray();

            for (int i = 0; i < name.Length; i++)
            {
                if (PreviewFilterUtil.IsRestrictedChar(name[i]))
                {
                    letters[i] = ' ';
                }
            }

            return new string(letters);
        }
    }
}
