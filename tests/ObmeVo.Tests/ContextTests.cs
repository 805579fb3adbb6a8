/*
 * Checks how a Context matches a workspace, project and piece given by id or by name, and how a
 * copy behaves. The first test builds an active context with both ids and names. It then asks that
 * context about targets given only by names, only by ids, with a different piece, with a different
 * project name, and with all values null. The second test changes the copy after CreateCopy and
 * checks that the original does not see the change.
 */
using PWInspector.Common.Models;
using Xunit;

namespace ObmeVo.Tests
{
    public class ContextTests
    {
        [Fact]
        public void AnObjectBelongsToAProjectNamedByIdOrByName()
        {
            var active = new Context { Workspace = "ws1", WorkspaceName = "Plant", Project = "p1", ProjectName = "Door", Piece = "pc1", PieceName = "Part 1" };
            var byName = new Context { WorkspaceIdOrName = "Plant", ProjectIdOrName = "Door", PieceIdOrName = "Part 1" };
            var fromIds = new Context { Workspace = "ws1", Project = "p1", Piece = "pc2", PieceName = "Part 2" };

            Assert.True(active.IsPieceContext(byName.WorkspaceIdOrName, byName.ProjectIdOrName, byName.PieceIdOrName));
            // The test expects fromIds' IdOrName values to yield ws1 and p1, so the project
            // matches; its piece is pc2, not pc1, so the piece check that follows is false.
            Assert.True(active.IsProjectContext(fromIds.WorkspaceIdOrName, fromIds.ProjectIdOrName));
            Assert.False(active.IsPieceContext(fromIds.WorkspaceIdOrName, fromIds.ProjectIdOrName, fromIds.PieceIdOrName));
            Assert.False(active.IsProjectContext("Plant", "Hood"));
            Assert.False(new Context().IsProjectContext(null, null));
        }

        [Fact]
        public void ACopyKeepsEveryValueAndStaysApart()
        {
            var original = new Context { Workspace = "ws1", PieceIdOrName = "Part 1", ReportItemSnapshot = "snap" };

            var copy = original.CreateCopy();
            copy.Piece = "pc9";

            Assert.Equal("Part 1", copy.PieceIdOrName);
            Assert.Equal("snap", copy.ReportItemSnapshot);
            Assert.Null(original.Piece);
        }
    }
}
