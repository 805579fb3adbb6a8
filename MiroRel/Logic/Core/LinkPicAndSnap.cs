namespace MiroRel.Logic.Core
{
     /// <summary>
     /// Pairs a worksheet picture name with whether a matching snapshot record was found.
     /// </summary>
     public class LinkPicAndSnap
        {
        /// <summary>
        /// indicates if the PWSnap was found in a corresponding Picture 
        /// </summary>
        public bool Found { get; set; } 

        /// <summary>
        /// It is the name used to show in Excel in the selection panel.
        /// </summary>
        public string PicName { get; set; } 
    }
}
