/*
 * Asks the user, after a migration exception, whether to continue or cancel; one overload supplies
 * its own message for the continue choice.
 */
using System;

namespace MiroRel.Controller
{
    public interface IMigrationErrorHandler
    {
        MigrationErrorUserResponse AskUser(Exception error);
        MigrationErrorUserResponse AskUser(Exception error, string continueAnyWayErrorMsg);
    }

    public enum MigrationErrorUserResponse
    {
        ContinueAnyWay,
        Cancel
    }
}
