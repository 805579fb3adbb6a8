/*
 * Supplies one column model, Name, with a literal Id and a Name read from the language resources;
 * CreateList returns it alone in a new one-element list.
 */
using System.Collections.Generic;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Resources.Language;

namespace MiroRel.Logic.UI.Properties
{
    public class ProjectsModel
    {
        public ColumnModel Name { get; set; }

        public ProjectsModel()
        {
            Name = new ColumnModel() { Id = "Name", Name = language.RL0277 };
        }

        public static List<ColumnModel> CreateList()
        {
            ProjectsModel model = new ProjectsModel();
            return new List<ColumnModel>

            {
            model.Name
            };
        }
    }
}
