/*
 * Supplies the single column descriptor for the piece-template list: Id "Name" with the same
 * RL0277 label that the pieces list uses for its piece-name column. CreateList wraps it in a new
 * one-element list on each call.
 */
using MiroRel.Properties;
using MiroRel.Logic.UI.TaskPane;
using System.Collections.Generic;
using MiroRel.Resources.Language;

namespace MiroRel.Logic.UI.Properties
{
    public class PiecesTemplateModel
    {
        public ColumnModel TemplateName { get; set; }

        public PiecesTemplateModel()
        {
            var templateName = "Name";

            TemplateName = new ColumnModel
            {
                Id = templateName,
                Name = language.RL0277
            };
        }
        public static List<ColumnModel> CreateList()
        {
            var model = new PiecesTemplateModel();
            return new List<ColumnModel>
            {
                model.TemplateName,
            };
        }
    }
}
