/// <summary>
/// Holds the localized texts of a cell selection form: titles for one or many cells, buttons,
/// labels and range or cell warnings.
/// </summary>
public class SelectCellsLangModel
{
    public string FormTitleSelectCell { get; set; }
    public string FormTitleSelectCells { get; set; }
    public string BtnOK { get; set; }
    public string BtnCancel { get; set; }
    public string LblSelectSourceCells { get; set; }
    public string LblSelectCellFor { get; set; }

    public string WarningValidRange { get; set; }
    public string WarningValidCells { get; set; }
}
