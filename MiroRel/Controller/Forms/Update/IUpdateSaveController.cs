/*
 * Declares an awaitable save step that takes a list of UpdateData and yields an
 * UpdateSaveResponse.
 */
using MiroRel.Logic.Core;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms.Update
{
  public interface IUpdateSaveController
  {
    Task<UpdateSaveResponse> Start( List<UpdateData> toSave );
  }
}
