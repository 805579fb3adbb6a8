/*
 * Cell-range selection form, declared in the global namespace. It is set up and redrawn from a
 * selected-cells string, checks text through ValidateInfo and returns what the user typed. It can
 * be shown on its own or over a native parent window.
 */
using MiroRel.Controller.Forms;
using System;
using System.Drawing;

public interface ISelectCellsForm
{
    event EventHandler OnOk;
    event EventHandler OnCancel;
    event EventHandler OnTyping;
    event EventHandler OnFormClosedEvent;
    event EventHandler Load;

    Point Location { get; set; }
    bool IsMaxRangeSelected { get; set; }

    void Init(string selectedCells);
    void Render(string selectedCells);
    void RenderInfo(string selectedCells);
    bool ValidateInfo(string selectedCells);
    string GetInputText();
    void Close();
    void Show();
    void Show(IExcelNativeWindow parentForm);
    void Dispose();
    void SetLangModel(SelectCellsLangModel model);
}
