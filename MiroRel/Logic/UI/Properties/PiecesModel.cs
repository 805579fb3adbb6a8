/*
 * Builds the fixed set of column descriptors for the pieces list. The constructor pairs each fixed
 * Id string with a label from the language resources, and CreateList returns the columns in the
 * order approval status, date-time, piece name.
 */
using MiroRel.Properties;
using MiroRel.Logic.UI.TaskPane;
using System.Collections.Generic;
using MiroRel.Resources.Language;

namespace MiroRel.Logic.UI.Properties
{
    public class PiecesModel
    {
        public ColumnModel ApprovalStatus { get; set; }
        public ColumnModel DateTime { get; set; }
        public ColumnModel PieceName { get; set; }

        public PiecesModel()
        {
            var approvalStatus = "ApprovalStatus";
            var dateTime = "DateTime";
            var pieceName = "PieceName";

            ApprovalStatus = new ColumnModel
            {
                Id = approvalStatus,
                Name = language.RL0271
            };
            DateTime = new ColumnModel
            {
                Id = dateTime,
                Name = language.RL0272
            };
            PieceName = new ColumnModel
            {
                Id = pieceName,
                Name = language.RL0277
            };
        }
        /// <summary>
        /// Each call constructs a new model, so every returned list holds its own new ColumnModel
        /// objects.
        /// </summary>
        public static List<ColumnModel> CreateList()
        {
            var model = new PiecesModel();
            return new List<ColumnModel>
            {
               model.ApprovalStatus,
                model.DateTime,
                model.PieceName,
            };
        }
    }
}
