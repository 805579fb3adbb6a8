/*
 * Holds the candidate piece rows and, at matching indices, their destinations. CurrentRow stays -1
 * until a row's destination picker opens; the controller then uses it to route the picked cell.
 */
using MiroRel.Logic.UI.Forms;
using System.Collections.Generic;

namespace MiroRel.Controller.Forms
{
    public class NewPiecesData
    {

        public List<PieceData> Pieces { get; set; }
        public List<DestinationData> Destinations { get; set; }

        public int CurrentRow { get; set; }

        public bool RenamedPieces { get; set; }

        public string PreviousCell { get; set; }

        public NewPiecesData()
        {
            Pieces = new List<PieceData>();
            CurrentRow = -1;
            RenamedPieces = false;
            Destinations = new List<DestinationData>();
        }

    }
}
