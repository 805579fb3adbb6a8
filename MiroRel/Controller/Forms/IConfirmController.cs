/*
 * Lets a caller have the user notified of an insertion warning.
 */
using MiroRel.Controller.Util;
using MiroRel.Logic.Core;
using MiroRel.Logic.IO;
using MiroRel.Logic.UI.Forms;

namespace MiroRel.Controller.Forms
{
    public interface IConfirmController
    {
        void NotifyInsertionWarning();
    }
}
