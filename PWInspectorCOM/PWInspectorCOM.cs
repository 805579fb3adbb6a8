/*
 * Runs an interactive console menu for trying InspectorCOM and InspectorCOM_Test calls by hand.
 * Main loops without end. Each pass clears the screen, shows the main menu, reads one choice,
 * makes one call with the text the user typed, prints the result and waits for Enter. Choice "T"
 * opens a nested menu for the test wrapper, which repeats until "R" is typed. Most calls sit
 * inside a try/catch that prints the exception message, but test options 2 to 6 do not, so an
 * exception from those calls leaves Main and ends the program.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PWInspectorCOM
{
    /// <summary>
    /// Coverage tools skip the whole class, including Main and both menu printers.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PWInspectorCOM
    {
        /// <summary>
        /// This class is useful for debug propouses
        /// </summary>
        static void Main()
        {
            string inputOption = "";
            // This first instance is never used, because the loop replaces it at the top of every
            // pass before any menu case runs.
            InspectorCOM inspector = new InspectorCOM();
            Inspector localInspector = new Inspector();

            // Replaced each time the "T" submenu is entered, so any state the test wrapper keeps
            // lasts only for one visit to that submenu.
            InspectorCOM_Test test = new InspectorCOM_Test();

            // The condition is always true and there is no break out of this loop, so Main ends
            // only through an uncaught exception or when the process is stopped.
            while (1 == 1)
            {
                // Clearing here wipes the previous pass's output, which is why each pass ends with
                // a pause for Enter before the loop comes back to this line.
                Console.Clear();
                ShowMainOptions();
                // The choice is compared as an exact, case-sensitive string. Input such as "t" or
                // " 1" matches no case, skips the switch and goes straight to the pause.
                inputOption = Console.ReadLine();

                // A fresh InspectorCOM is created on every pass, so nothing kept in the wrapper
                // carries over from one menu choice to the next.
                inspector = new InspectorCOM();
                localInspector = new Inspector();

                // Exactly one case runs per pass. Every case ends in break, and the next pass
                // makes a new inspector.
                switch (inputOption)
                {
                    // Takes no input and calls Startup on the fresh wrapper.
                    case "1":
                        // Prints only whether Startup reported success. Any exception here is not
                        // caught and ends the program.
                        if (inspector.Startup())
                        {
                            Console.WriteLine("Started");
                        }
                        else
                        {
                            Console.WriteLine("Couldn't Start");
                        }
                        break;
                    case "2":
                        // These three variables are declared in this case, but all sections of the
                        // switch share one scope. Cases 4 and 6 to 9 and the test cases reuse
                        // them, and each one assigns them from the console before reading them.
                        string workspace, project, pieceName;
                        Console.WriteLine("Workspace:");
                        workspace = Console.ReadLine();

                        Console.WriteLine("Project:");
                        project = Console.ReadLine();

                        Console.WriteLine("PieceName:");
                        pieceName = Console.ReadLine();

                        // An exception from SetActivePiece is caught and only its message is
                        // printed. Console.Write adds no newline, and the pause at the end of the
                        // pass follows.
                        try
                        {
                            // The last argument is always false in this menu.
                            if (inspector.SetActivePiece(workspace, project, pieceName, false))
                            {
                                Console.WriteLine(" Piece changed ");
                            }
                            else
                            {
                                Console.WriteLine(" Piece wasn't changed ");
                            }
                        }
                        catch (Exception e)
                        {
                            Console.Write("Exception " + e.Message);
                        }

                        break;

                    case "3":

                        try
                        {
                            // If the call returns null, reading Count throws a
                            // NullReferenceException, and the catch below prints its message.
                            var res = inspector.GetInspectorReviewerInstances();
                            // An empty list still reaches the loop, which then prints nothing
                            // more.
                            if (res.Count == 0)
                            {
                                Console.WriteLine("There are no instances");
                            }
                            foreach (var instance in res)
                            {
                                // Each instance is printed as its workspace name in w[...] and its
                                // project name in p[...].
                                Console.WriteLine(" Instance w[" + instance.WorkspaceName + "] p[" + instance.ProjectName + "]");

                            }
                        }
                        catch (Exception e)
                        {
                            Console.Write("Exception " + e.Message);
                        }
                        break;
                    case "4":
                        // Only workspace and project are asked for. No piece name is needed to
                        // start a REST server in one instance.
                        Console.WriteLine("Workspace:");
                        workspace = Console.ReadLine();

                        Console.WriteLine("Project:");
                        project = Console.ReadLine();

                        try
                        {
                            // A null result means no running instance matched the workspace and
                            // project.
                            var ret = inspector.StartRESTServerInInstance(workspace, project);
                            if (ret != null)
                            {
                                // Port is joined into the text with string concatenation, so any
                                // value type prints through its ToString.
                                Console.WriteLine(" Instance w[" + ret.WorkspaceName + "] p[" + ret.ProjectName + "] Running on Port: " + ret.Port);
                            }
                            else
                            {
                                Console.WriteLine(" Instance w[" + workspace + "] p[" + project + "] Wasn't found");
                            }
                        }
                        catch(Exception e)
                        {
                            Console.WriteLine("Exception when starting rest API " + e.Message);
                        }
                        break;
                    // Takes no input and acts on whatever instances the call finds. A null result
                    // would make foreach throw, and the catch would print the message.
                    case "5":
                        try
                        {
                            // Prints one line per instance that the call returns.
                            var ret = inspector.StartRESTServerInAllInstances();
                            foreach (var instance in ret)
                            {
                                Console.WriteLine(" Instance w[" + instance.WorkspaceName + "] p[" + instance.ProjectName + "] Running on Port: " + instance.Port);

                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Exception when starting rest API " + e.Message);
                        }
                        break;
                    case "6":
                        // This menu asks for the workspace as a full path, unlike option 2.
                        Console.WriteLine("Workspace (full path):");
                        workspace = Console.ReadLine();

                        Console.WriteLine("ProjectName:");
                        project = Console.ReadLine();

                        Console.WriteLine("pieceName:");
                        pieceName = Console.ReadLine();
                        

                        try
                        {
                            // The piece name is the third argument, after the full workspace path
                            // and the project name.
                            if (inspector.LoadProject(workspace, project, pieceName))
                            {
                                Console.WriteLine("Project Loaded successfull");
                            }
                            else
                            {
                                Console.WriteLine("Project wasn´t loaded");
                            }
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("Exception when Loading project");
                        }
                        break;
                    // Asks for the same three values as option 6, but calls LaunchInstance instead
                    // of LoadProject.
                    case "7":
                        Console.WriteLine("Workspace (full path):");
                        workspace = Console.ReadLine();

                        Console.WriteLine("ProjectName:");
                        project = Console.ReadLine();

                        Console.WriteLine("pieceName:");
                        pieceName = Console.ReadLine();

                        try
                        {
                            // Uses the same success and failure text as LoadProject (option 6).
                            if (inspector.LaunchInstance(workspace, project, pieceName))
                            {
                                Console.WriteLine("Project Loaded successfull");
                            }
                            else
                            {
                                Console.WriteLine("Project wasn´t loaded");
                            }
                        }
                        catch (Exception e)
                        {
                            // The exception message is printed, unlike in option 6.
                            Console.WriteLine("Exception when launching instance " + e.Message);
                        }
                        break;

                    case "8":
                        // Both start empty and are overwritten at once by console input.
                        string controlViewName = string.Empty;
                        string cvPose = string.Empty;

                        Console.WriteLine("Workspace (full path):");
                        workspace = Console.ReadLine();

                        Console.WriteLine("ProjectName:");
                        project = Console.ReadLine();

                        Console.WriteLine("Control View Name:");
                        controlViewName = Console.ReadLine();

                        // The pose is read as free text and passed on as typed. No format check is
                        // done here.
                        Console.WriteLine("New Axis Pose:");
                        cvPose = Console.ReadLine();

                        try
                        {
                            // Passes the workspace, project, control view name and pose as typed.
                            if (inspector.UpdateCVSnapShot(workspace, project, controlViewName, cvPose))
                            {
                                Console.WriteLine("SnapShot Updated successfully");
                            }
                            else
                            {
                                Console.WriteLine("SnapShot Updated Unsuccessfully");
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Exception when updating snapshot" + e.Message);
                        }

                        break;
                    case "9":

                        // Only workspace and project are read. The piece name from earlier cases
                        // is not used.
                        Console.WriteLine("Workspace (full path):");
                        workspace = Console.ReadLine();

                        Console.WriteLine("ProjectName:");
                        project = Console.ReadLine();
                        try
                        {
                            // Reports only the boolean result. Exceptions are caught and their
                            // message is shown.
                            if (inspector.OpenSpecificProjectInReviewer(workspace, project))
                            {
                                Console.WriteLine("Project opened succesfully");
                            }
                            else
                            {
                                Console.WriteLine("Project opened unsuccessfully");
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Exception when opening project in Reviewer" + e.Message);
                        }
                        break;
                    // The test menu is shown once before its loop. After that, the bottom of the
                    // loop shows it again after each option.
                    case "T":
                        // Enters the test submenu with a new test wrapper. It loops until "R" is
                        // entered.
                        test = new InspectorCOM_Test();

                        Console.Clear();

                        ShowTestOptions();
                        // If "R" is typed here, the loop body never runs and control goes back to
                        // the main menu at once.
                        inputOption = Console.ReadLine();

                        // Each pass runs one test option, then waits for Enter and asks for the
                        // next option.
                        while (inputOption != "R")
                        {

                            // Each section assigns all the variables it reads from the console
                            // before using them, because values left by other sections are not
                            // definitely assigned.
                            switch (inputOption)
                            {
                                case "1":
                                    try
                                    {
                                        // EditMode takes no input and acts on whatever instance
                                        // the test wrapper chooses.
                                        if (test.EditMode())
                                        {
                                            Console.WriteLine("Mode active successfull");
                                        }
                                        else
                                        {
                                            Console.WriteLine("Couldn't activate mode");
                                        }
                                    }
                                    catch(Exception e)
                                    {
                                        Console.WriteLine("Exception when launching instance " + e.Message);
                                    }
                                    break;
                                case "2":
                                    // Declared here and reused by cases 2.1, 3 and 3.1, which
                                    // share this switch's scope and assign both again before use.
                                    string property,value;
                                    // The list of property names is only a hint in the prompt. The
                                    // typed text is passed as is, with no check against that list.
                                    Console.WriteLine("Project Property [Possible values: \"Organization\", \"Customer Name\", \"Production Order\", \"Part Number\", \"Part Name\", \"Part Drawing Number\"] :");
                                    property = Console.ReadLine();
                                    Console.WriteLine("New value:");
                                    value = Console.ReadLine();


                                    // Workspace and project come from the current inspector
                                    // instance. Option 2.1 asks for them instead.
                                    if (test.ChangeProjectProp(property, value))
                                    {
                                        Console.WriteLine("Property updated ");
                                    }
                                    else
                                    {
                                        Console.WriteLine("Property wasn´t updated");
                                    }
                                    break;

                                case "2.1":
                                    Console.WriteLine("Workspace (full path):");
                                    workspace = Console.ReadLine();

                                    Console.WriteLine("ProjectName:");
                                    project = Console.ReadLine();

                                    Console.WriteLine("Project Property [Possible values: \"Organization\", \"Customer Name\", \"Production Order\", \"Part Number\", \"Part Name\", \"Part Drawing Number\"] :");
                                    property = Console.ReadLine();
                                    Console.WriteLine("New value:");
                                    value = Console.ReadLine();


                                    // Same call as option 2, but with workspace and project taken
                                    // from the typed values.
                                    if (test.ChangeProjectProp(workspace,project,property, value))
                                    {
                                        Console.WriteLine("Property updated ");
                                    }
                                    else
                                    {
                                        Console.WriteLine("Property wasn´t updated");
                                    }
                                    break;

                                // The piece is chosen by name only. Option 3.1 adds workspace and
                                // project.
                                case "3":
                                    Console.WriteLine("PieceName:");
                                    pieceName = Console.ReadLine();

                                    Console.WriteLine("Piece Property [Possible values: \"Piece Name\", \"Serial Number\", \"Order Number\", \"Operator Name\", \"E - Mail Address\", \"Device\"]:");
                                    property = Console.ReadLine();
                                    Console.WriteLine("New value:");
                                    value = Console.ReadLine();


                                    // Arguments are piece name, property, then new value. An
                                    // exception here is not caught.
                                    if (test.ChangePieceProp(pieceName, property, value))
                                    {
                                        Console.WriteLine("Property updated ");
                                    }
                                    else
                                    {
                                        Console.WriteLine("Property wasn´t updated");
                                    }

                                    break;
                                case "3.1":
                                    Console.WriteLine("Workspace (full path):");
                                    workspace = Console.ReadLine();

                                    Console.WriteLine("ProjectName:");
                                    project = Console.ReadLine();

                                    Console.WriteLine("PieceName:");
                                    pieceName = Console.ReadLine();

                                    Console.WriteLine("Piece Property [Possible values: \"Piece Name\", \"Serial Number\", \"Order Number\", \"Operator Name\", \"E - Mail Address\", \"Device\"]:");
                                    property = Console.ReadLine();
                                    Console.WriteLine("New value:");
                                    value = Console.ReadLine();


                                    // Workspace and project come first, then the same three values
                                    // as option 3.
                                    if (test.ChangePieceProp(workspace,project,pieceName, property, value))
                                    {
                                        Console.WriteLine("Property updated ");
                                    }
                                    else
                                    {
                                        Console.WriteLine("Property wasn´t updated");
                                    }
                                    break;
                                case "4":
                                    // Falls back to the first reviewer instance when no inspector
                                    // instance is found. It throws if there are none.
                                    if (test.Save())
                                    {
                                        Console.WriteLine("Changes saved");
                                    }
                                    else
                                    {
                                        Console.WriteLine("Error when saving");
                                    }
                                    break;
                                case "4.1":
                                    Console.WriteLine("Workspace (full path):");
                                    workspace = Console.ReadLine();

                                    Console.WriteLine("ProjectName:");
                                    project = Console.ReadLine();
                                    // Saves the workspace and project typed above, not an instance
                                    // chosen by the wrapper.
                                    if (test.Save(workspace,project))
                                    {
                                        Console.WriteLine("Changes saved");
                                    }
                                    else
                                    {
                                        Console.WriteLine("Error when saving");
                                    }
                                    break;
                                case "5":
                                    // These start empty in this case. Case 6 assigns newValue and
                                    // objName again, because it can run without this case having
                                    // run first.
                                    string controlName = string.Empty;
                                    string newValue = string.Empty;
                                    string objName = string.Empty;
                                    Console.WriteLine("Control Name:");
                                    controlName = Console.ReadLine();

                                    Console.WriteLine("new Value:");
                                    newValue = Console.ReadLine();

                                    Console.WriteLine("Object Name:");
                                    objName = Console.ReadLine();

                                    // Declared without a value. TryParse always assigns it through
                                    // the out parameter, either the parsed number or 0.
                                    int propertyInt;                                    
                                    // The prompt's 0, 1 and 2 are cast straight to CVProperty, so
                                    // which member is chosen depends on that enum's numeric
                                    // values.
                                    Console.WriteLine("Property to modify [0: CharNo, 1: CharName, 2: Note]:");
                                    // If parsing fails, propertyInt stays 0, so the value is
                                    // treated as CharNo.
                                    int.TryParse(Console.ReadLine(), out propertyInt);

                                    // The cast is not range-checked. A number outside 0 to 2 is
                                    // passed on as is.
                                    if(test.CVChangeCtrlProperty(controlName,newValue,objName, (CVProperty)propertyInt))
                                    {
                                        Console.WriteLine("Value updated succesfully!");
                                    }
                                    else
                                    {
                                        Console.WriteLine("Value wasn't updated");
                                    }
                                    break;
                                case "6":
                                    // Reset here because these variables are declared in case 5.
                                    // The compiler requires an assignment in this case before they
                                    // can be read.
                                    newValue = string.Empty;
                                    objName = string.Empty;
                                    Console.WriteLine("Workspace (full path):");
                                    workspace = Console.ReadLine();

                                    Console.WriteLine("ProjectName:");
                                    project = Console.ReadLine();

                                    Console.WriteLine("Object Name:");
                                    objName = Console.ReadLine();

                                    Console.WriteLine("new Value:");
                                    newValue = Console.ReadLine();

                                    // Argument order is workspace, project, object name, new
                                    // value. The prompts ask for the object name before the new
                                    // value, in the same order.
                                    if (test.ChangeObjectFeaturePropertyDatumLabel(workspace,project,objName, newValue))
                                    {
                                        Console.WriteLine("Value updated succesfully!");
                                    }
                                    else
                                    {
                                        Console.WriteLine("Value wasn't updated");
                                    }
                                    break;

                            }
                            // A choice that matches no case, or "R", ends up here. Anything but
                            // "R" pauses, then shows the menu again.
                            if (inputOption != "R")
                            {
                                // Waits for Enter so the result stays on screen before the clear,
                                // then reads the next test option for the loop condition.
                                Console.ReadLine();
                                Console.Clear();
                                ShowTestOptions();
                                inputOption = Console.ReadLine();
                            }
                        }
                        break;
                }
                // After leaving the test submenu with "R", the extra pause is skipped and the main
                // menu is shown again at once.
                if (inputOption != "R")
                {
                    // Waits for Enter so the result of the main menu choice can be read before the
                    // clear at the top of the next pass.
                    Console.ReadLine();
                }
            }
        }


        /// <summary>
        /// Show the main options to the user
        /// </summary>
        private static void ShowMainOptions()
        {
            Console.WriteLine("1 Startup");
            Console.WriteLine("2 SetActivePiece");
            Console.WriteLine("3 GetInspectorReviewerInstances");
            Console.WriteLine("4 StartRESTServerInInstance");
            Console.WriteLine("5 StartRESTServerInAllInstances");
            Console.WriteLine("6 LoadProject");
            Console.WriteLine("7 LaunchInstance");
            Console.WriteLine("8 UpdateSnapShots");
            Console.WriteLine("9 OpenSpecificProjectInReviewer");
            Console.WriteLine("T Test Methods");
        }

        /// <summary>
        /// Show the test options to the user
        /// </summary>
        private static void ShowTestOptions()
        {
            Console.WriteLine("1 EditMode");
            Console.WriteLine("2 ChangeProjectProp");
            Console.WriteLine("2.1 Specific wks-pj ChangeProjectProp");
            Console.WriteLine("3 ChangePieceProp");
            Console.WriteLine("3.1 Specific wks-pj ChangePieceProp");
            Console.WriteLine("4 Save");
            Console.WriteLine("4.1 Specific wks-pj Save");
            Console.WriteLine("5 CVChangeCtrlProperty");
            Console.WriteLine("5.1 Specific wks-pj CVChangeCtrlProperty");
            Console.WriteLine("6 Change Object Feature Propertie Datum Label");
            // "R" is the only choice that leaves the submenu. Main checks for it both in the inner
            // loop condition and before the outer pause.
            Console.WriteLine("R Return to main options");
        }
    }
}
