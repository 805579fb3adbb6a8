/*
 * Defines five piece user properties as column models, each pairing a literal Id string with a
 * display Name read from the language resources. CreateList builds a fresh instance on each call
 * and returns its five columns in a fixed order, which differs from the order the constructor
 * assigns them.
 */
using System.Collections.Generic;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Resources.Language;

namespace MiroRel.Logic.UI.Properties
{
    public class PieceUserPropertiesModel
    {
        public ColumnModel Device { get; set; }

        public ColumnModel Email { get; set; }

        public ColumnModel Operator { get; set; }

        public ColumnModel SerialNumber { get; set; }

        public ColumnModel OrderNumber { get; set; }

        public PieceUserPropertiesModel()
        {
            // Id is a literal and Name comes from a resource entry, so only Name depends on the
            // resource text.
            Device = new ColumnModel() { Id = "Device", Name = language.RL0273 };
            Email = new ColumnModel() { Id = "E-Mail address", Name = language.RL0274 };
            Operator = new ColumnModel() { Id = "Operator name", Name = language.RL0275 };
            OrderNumber = new ColumnModel() { Id = "Order number", Name = language.RL0276 };
            SerialNumber = new ColumnModel() { Id = "Serial number", Name = language.RL0278 };
        }

        /// <summary>
        /// Callers get Device, Email, Operator, SerialNumber, OrderNumber in that order; moving an
        /// assignment in the constructor does not change it.
        /// </summary>
        public static List<ColumnModel> CreateList()
        {
            PieceUserPropertiesModel pieceInvUserProperties = new PieceUserPropertiesModel();
            return new List<ColumnModel>

            {
            pieceInvUserProperties.Device,
            pieceInvUserProperties.Email,
            pieceInvUserProperties.Operator,
            pieceInvUserProperties.SerialNumber,
            pieceInvUserProperties.OrderNumber
            };
        }
    }
}
