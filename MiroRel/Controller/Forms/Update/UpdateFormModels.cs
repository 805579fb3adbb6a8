/*
 * Display models for the update window: one UpdateFormModel holds a title and the project rows,
 * and each row holds its pieces and two progress counters. The controller changes these objects in
 * place and then asks the form to redraw them, so the form reads whatever state they hold at draw
 * time.
 */
using System.Collections.Generic;

namespace MiroRel.Controller.Forms.Update
{
    public class UpdateFormModel
    {
        public string Title { get; set; }
        public List<UpdateFormProject> Projects { get; set; }
        public bool ShowProgress { get; set; }

        public UpdateFormModel()
        {
            ShowProgress = false;
            Projects = new List<UpdateFormProject>();
        }
    }

    public class UpdateFormProject
    {
        public bool Updated { get; set; }
        public string Name { get; set; }
        public string Workspace { get; set; }
        public string UpdatedString { get; set; }
        public List<UpdateFormPiece> Pieces { get; set; }
        /// <summary>
        /// Together with TotalProgress these are the counts of the last progress event; both start
        /// at 0.
        /// </summary>
        public int CurrentProgress { get; set; }
        public int TotalProgress { get; set; }

        public UpdateFormProject()
        {
            Pieces = new List<UpdateFormPiece>();
            CurrentProgress = 0;
            TotalProgress = 0;
        }

        /// <summary>
        /// Formats progress as a percentage right-aligned to at least four characters, truncating
        /// any fraction. Example: 1 of 4 gives 25, padded to " 25%", and 4 of 4 gives "100%". Only
        /// when both counters are positive is UpdatedString put in front with a space; otherwise
        /// the result is "  0%".
        /// </summary>
        public string ProgressToString()
        {
            var res = "  0%";
            if(CurrentProgress > 0 && TotalProgress > 0) { res = ((int)((CurrentProgress * 1.0 / TotalProgress) * 100)).ToString() + "%"; }
            if(res.Length < 4) { for (int i = 4 - res.Length, j = 1; j <= i; j++) { res = " " + res; } }
            if (CurrentProgress > 0 && TotalProgress > 0) { res = UpdatedString + " " + res; }
            return res;
        }

        public override string ToString()
        {
            return $"{Name} ({Workspace})";
        }
    }

    public class UpdateFormPiece
    {
        public bool Updated { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }

        public UpdateFormPiece()
        {
            Updated = false;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
