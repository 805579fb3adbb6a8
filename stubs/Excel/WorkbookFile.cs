// Stand-in for Excel's workbook file: the stand-in's own plain JSON format (not Excel's): sheets
// (worksheets, and chart sheets by their name only) with their cells (formula, last value, input message), pictures (image bytes in base64), custom
// properties and visibility, and the workbook's custom XML parts and file format.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using Newtonsoft.Json;

namespace ExcelStandIn
{
    internal static class WorkbookFile
    {
        private class BookData
        {
            public XlFileFormat FileFormat;
            public int ActiveSheet;
            public List<SheetData> Sheets = new List<SheetData>();
            public List<string> CustomXmlParts = new List<string>();
        }

        private class SheetData
        {
            public string Name;
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            public bool Chart;
            public XlSheetVisibility Visible;
            public List<CellData> Cells = new List<CellData>();
            public List<PictureData> Pictures = new List<PictureData>();
            public List<PropertyData> CustomProperties = new List<PropertyData>();
        }

        private class CellData
        {
            public int Row, Column;
            public string Formula;
            public object Value;
            public string Error;
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            public bool Validated;
            public string InputTitle, InputMessage;
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate), DefaultValue(true)]
            public bool ShowInput = true;
        }

        private class PictureData
        {
            public string Name;
            public double Left, Top, Width, Height;
            public byte[] Image;
        }

        private class PropertyData
        {
            public string Name;
            public object Value;
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.Indented };

        public static void Write(XlWorkbook book, string file)
        {
            var data = new BookData { FileFormat = book.FileFormat, ActiveSheet = book.TabList.IndexOf(book.ActiveTab) + 1 };
            foreach (var tab in book.TabList)
            {
                var sheet = tab as XlWorksheet;
                if (sheet == null)
                {
                    data.Sheets.Add(new SheetData { Name = ((XlChart)tab).Name, Chart = true });
                    continue;
                }
                var s = new SheetData { Name = sheet.Name, Visible = sheet.Visible };
                foreach (var e in sheet.CellEntries().OrderBy(e => e.Key))
                {
                    var c = e.Value;
                    s.Cells.Add(new CellData
                    {
                        Row = e.Key.Item1, Column = e.Key.Item2, Formula = c.Formula,
                        Value = c.Value is ExcelError ? null : c.Value, Error = (c.Value as ExcelError)?.ToString(),
                        Validated = c.Validated, InputTitle = c.InputTitle, InputMessage = c.InputMessage, ShowInput = c.ShowInput
                    });
                }
                s.Pictures = sheet.PictureList.Select(p => new PictureData { Name = p.Name, Left = p.Left, Top = p.Top, Width = p.Width, Height = p.Height, Image = p.Image }).ToList();
                s.CustomProperties = sheet.Properties.Select(p => new PropertyData { Name = p.Name, Value = p.Value }).ToList();
                data.Sheets.Add(s);
            }
            data.CustomXmlParts = ((XlCustomXMLParts)book.CustomXMLParts).Parts.Select(p => p.XML).ToList();
            File.WriteAllText(file, JsonConvert.SerializeObject(data, Settings));
        }

        /// <summary>Fills a new workbook from a file; its formulas keep the values saved with them.</summary>
        public static void Read(XlWorkbook book, string file)
        {
            var data = JsonConvert.DeserializeObject<BookData>(File.ReadAllText(file), Settings);
            book.FileFormat = data.FileFormat;
            foreach (var s in data.Sheets)
            {
                if (s.Chart)
                {
                    book.LoadChart(s.Name);
                    continue;
                }
                var sheet = book.LoadSheet(s.Name);
                sheet.Visible = s.Visible;
                foreach (var c in s.Cells)
                {
                    var cell = sheet.GetOrAdd(c.Row, c.Column);
                    cell.Formula = c.Formula;
                    cell.Value = c.Error != null ? ExcelError.Parse(c.Error) : c.Value is long n ? (double)n : c.Value;
                    cell.Validated = c.Validated;
                    cell.InputTitle = c.InputTitle;
                    cell.InputMessage = c.InputMessage;
                    cell.ShowInput = c.ShowInput;
                }
                foreach (var p in s.Pictures) sheet.AddPicture(p.Image, p.Left, p.Top, p.Width, p.Height, p.Name);
                foreach (var p in s.CustomProperties) sheet.Properties.Add(new XlCustomProperty(sheet, p.Name, p.Value is long n ? (double)n : p.Value));
            }
            foreach (var xml in data.CustomXmlParts) book.CustomXMLParts.Add(xml);
            book.ActiveTab = book.TabList.ElementAtOrDefault(data.ActiveSheet - 1) ?? book.TabList.First();
        }
    }
}
