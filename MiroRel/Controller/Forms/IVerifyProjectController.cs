/*
 * Asynchronously verifies the projects for an update type and checks that they were found; each
 * call returns its own result model.
 */
using MiroRel.Controller.Util;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms
{
    public interface IVerifyProjectController
    {
        Task<VerifyProjectResponse> VerifyProjects(UpdateType t);
        Task<ProjectsToUpdate> ValidateProjectsWereFound(UpdateType t);
    }
}
