/*
 * Carries the sheet and snap ids of the row whose preview is requested to the controller's preview
 * handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Controller.Forms.Migration
{
    [ExcludeFromCodeCoverage]
    public class PreviewEventArgs : EventArgs
    {
        public string SheetId { get; set; }
        public string SnapId { get; set; }
    }
}
