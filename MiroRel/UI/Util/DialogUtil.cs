/*
 * Two Convert overloads translate between Windows Forms dialog enums and the controller's own
 * types: DialogResult becomes DialogResponse, and PolyMessageBoxButtons becomes MessageBoxButtons.
 * Each is a chain of equality checks ending in a catch-all return, and neither keeps state.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.Util;
using System;
using System.CodeDom;
using System.Windows.Forms;

namespace MiroRel.UI.Util
{
    class DialogUtil
    {
        /// <summary>
        /// Any result that is not OK, Yes or No, such as Abort or Retry, is treated as Cancel.
        /// </summary>
        public static DialogResponse Convert(DialogResult dlgResult)
        {
            // Each check maps one value to its same-named counterpart, and the order of the checks
            // does not matter because the compared values are distinct.
            if (dlgResult == DialogResult.OK)
            {
                return DialogResponse.OK;
            }
            else if (dlgResult == DialogResult.No)
            {
                return DialogResponse.NO;
            }
            else if (dlgResult == DialogResult.Yes)
            {
                return DialogResponse.YES;
            }
            // DialogResult.Cancel and DialogResult.None also reach this line.
            return DialogResponse.Cancel;
        }

        /// <summary>
        /// Any value not listed, YesNoCancel included, becomes YesNoCancel.
        /// </summary>
        public static MessageBoxButtons Convert(PolyMessageBoxButtons btns)
        {
            // Each checked value maps to the same-named MessageBoxButtons member.
            if (btns == PolyMessageBoxButtons.AbortRetryIgnore)
            {
                return MessageBoxButtons.AbortRetryIgnore;
            }
            else if (btns == PolyMessageBoxButtons.OK)
            {
                return MessageBoxButtons.OK;
            }
            else if (btns == PolyMessageBoxButtons.OKCancel)
            {
                return MessageBoxButtons.OKCancel;
            }
            else if (btns == PolyMessageBoxButtons.RetryCancel)
            {
                return MessageBoxButtons.RetryCancel;
            }
            else if (btns == PolyMessageBoxButtons.YesNo)
            {
                return MessageBoxButtons.YesNo;
            }
            return MessageBoxButtons.YesNoCancel;
        }
    }
}
