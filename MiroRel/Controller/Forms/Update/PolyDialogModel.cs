/*
 * Holds the four captions of a dialog, its window title, heading and the cancel and OK button
 * labels, each filled from the language resources when an instance is created.
 */
using MiroRel.Resources.Language;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Controller.Forms.Update
{
    [ExcludeFromCodeCoverage]
    public class PolyDialogModel
    {
        public string WindowTitle { get; set; }
        public string Title { get; set; }
        public string CancelBtnText { get; set; }
        public string OkBtnText { get; set; }

        public PolyDialogModel()
        {
            WindowTitle = language.RL0003;
            Title = language.RL0114;
            CancelBtnText = language.RL0011;
            OkBtnText = language.RL0010;
        }
    }
}
