/*
 * Defines six project user properties as column models, each with a literal Id string and a
 * display Name read from the language resources. CreateList creates a new instance per call and
 * returns its six columns in a fixed list order, not the alphabetical order used in the
 * constructor.
 */
using System.Collections.Generic;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Resources.Language;

namespace MiroRel.Logic.UI.Properties
{
    public class ProjectUserPropertiesModel
    {
        public ColumnModel CustomerName { get; set; }

        public ColumnModel DrawingNumber { get; set; }

        public ColumnModel ProductionOrder { get; set; }

        public ColumnModel PartNumber { get; set; }

        public ColumnModel PartName { get; set; }

        public ColumnModel Organization { get; set; }

        public ProjectUserPropertiesModel()
        {
            // Id texts do not always match the property names; for example, DrawingNumber carries
            // the Id "Part drawing number".
            CustomerName = new ColumnModel() { Id = "Customer name", Name = language.RL0279 };
            DrawingNumber = new ColumnModel() { Id = "Part drawing number", Name = language.RL0280 };
            Organization = new ColumnModel() { Id = "Organization", Name = language.RL0281 };
            PartName = new ColumnModel() { Id = "Part name", Name = language.RL0282 };
            PartNumber = new ColumnModel() { Id = "Part number", Name = language.RL0283 };
            ProductionOrder = new ColumnModel() { Id = "Production order", Name = language.RL0284 };
        }

        public static List<ColumnModel> CreateList()
        {
            ProjectUserPropertiesModel projectInvUserProperties = new ProjectUserPropertiesModel();
            // The returned order is CustomerName, DrawingNumber, ProductionOrder, PartNumber,
            // PartName, Organization, set here and not by the assignments above.
            return new List<ColumnModel>

            {
            projectInvUserProperties.CustomerName,
            projectInvUserProperties.DrawingNumber,
            projectInvUserProperties.ProductionOrder,
            projectInvUserProperties.PartNumber,
            projectInvUserProperties.PartName,
            projectInvUserProperties.Organization
            };
        }
    }
}
