namespace MiroRel.Controller.Forms
{
    /// <summary>
    /// Describes the source range the user chose and the warnings derived from it.
    /// </summary>
    public class SourceInfoData
    {
        //O intervalo selecionado.
        public string SelectedCells { get; set; }

        //Determina se aparecerá a mensagem de warning.
        public bool DisplayWarning { get; set; }

        //Determina se o intervalo possui UDFs.
        public bool RangeHasUDFs { get; set; }

        public SourceInfoData()
        {
            this.DisplayWarning = false;

        }


    }
}
