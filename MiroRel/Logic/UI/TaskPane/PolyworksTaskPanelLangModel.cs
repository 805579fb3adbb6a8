/*
 * Gathers the task pane's display strings into two plain models that a view can read or bind to.
 * The PolyworksTaskPanelLangModel constructor copies each string from the language resource class
 * once and, last of all, builds an OpenPieceLangModel that fills its own strings the same way, so
 * one construction fills both. The models keep only the text read at that moment: a model built
 * before the resource values change keeps the old text until a new model is built. Every property
 * has a public setter, so a caller may replace a single string after construction without touching
 * the others.
 */
using MiroRel.Resources.Language;

namespace MiroRel.Logic.UI.TaskPane
{
    /// <summary>
    /// Display strings of the task pane: its buttons and state, the tree and its node labels, the
    /// detail panels, the connect and disconnect dialogs and the pane's messages.
    /// </summary>
    public class PolyworksTaskPanelLangModel
    {
        /// <summary>
        /// First group: captions of the pane's buttons, its connected and disconnected state
        /// labels, and the titles, messages and buttons of the connect and disconnect dialogs.
        /// </summary>
        public string ConnectButton { get; set; }
        public string DisconnectButton { get; set; }
        public string RefreshButton { get; set; }
        public string IncreaseFontButton { get; set; }
        public string DecreaseFontButton { get; set; }
        public string ConnectedLabel { get; set; }
        public string DisconnectedLabel { get; set; }
        public string WarningOutOfRangeLabel { get; set; }
        public string DisconnectTitle { get; set; }
        public string DisconnectMessage { get; set; }
        public string ConnectFormTitle { get; set; }
        public string ConnectFormMessage { get; set; }
        public string YesButton { get; set; }
        public string NoButton { get; set; }
        public string OkButton { get; set; }
        public string CancelButton { get; set; }

        /// <summary>
        /// Second group: the sort options, the transpose check box, the search box, the two
        /// property headings, and the pane's messages and window titles.
        /// </summary>
        public string AscendingOption { get; set; }
        public string DescendingOption { get; set; }
        public string NoSortingOption { get; set; }
        public string SortOption { get; set; }
        public string TransposeCheckBox { get; set; }
        public string SearchBox { get; set; }
        public string PieceProperties { get; set; }
        public string ProjectProperties { get; set; }
        public string ErrorTreeViewMessage { get; set; }
        public string LoadingTreeViewMessage { get; set; }
        public string InspectorEditModeMessage { get; set; }
        public string ExcelFileFormatMessage { get; set; }
        public string NoSupportChartSheetsMessage { get; set; }
        public string MessageTitleWindow { get; set; }
        public string WarningTitleWindow { get; set; }
        public string ToProceedOpenPolyworksMessage { get; set; }

        /// <summary>
        /// Third group: one label per tree group, filled from a consecutive run of thirteen
        /// resource entries in the same alphabetical order as these properties.
        /// </summary>
        public string TreeViewNode_Airfoils { get; set; }
        public string TreeViewNode_AllControls { get; set; }
        public string TreeViewNode_Calipers { get; set; }
        public string TreeViewNode_ComparisonPoints { get; set; }
        public string TreeViewNode_ControlViews { get; set; }
        public string TreeViewNode_CrossSections { get; set; }
        public string TreeViewNode_CustomMeasurements { get; set; }
        public string TreeViewNode_Features { get; set; }
        public string TreeViewNode_FlushGap { get; set; }
        public string TreeViewNode_Objects { get; set; }
        public string TreeViewNode_PieceTemplate { get; set; }
        public string TreeViewNode_Profile { get; set; }
        public string TreeViewNode_ReportItems { get; set; }

        /// <summary>
        /// Strings of opening a piece or piece template from the tree's menu.
        /// </summary>
        public OpenPieceLangModel OpenPieceLangModel { get; set; }

        /// <summary>
        /// Sets every property of the three groups in declaration order, then creates the nested
        /// model; a property stays null only if its resource entry returns null.
        /// </summary>
        public PolyworksTaskPanelLangModel()
        {
            // Each property is tied to its resource entry only by these assignments. Renaming a
            // property leaves its entry unchanged, and swapping two entries swaps the shown
            // captions without any compile error.
            ConnectButton = language.RL0013;
            DisconnectButton = language.RL0014;
            RefreshButton = language.RL0017;
            IncreaseFontButton = language.RL0019;
            DecreaseFontButton = language.RL0020;
            ConnectedLabel = language.RL0021;
            DisconnectedLabel = language.RL0022;
            WarningOutOfRangeLabel = language.RL0023;
            DisconnectTitle = language.RL0024;
            DisconnectMessage = language.RL0025;
            ConnectFormTitle = language.RL0027;
            ConnectFormMessage = language.RL0028;
            YesButton = language.RL0040;
            NoButton = language.RL0041;
            OkButton = language.RL0016;
            CancelButton = language.RL0011;

            // Sorting and search strings are kept apart from the message strings that follow,
            // though all of them are read in this same pass.
            AscendingOption = language.RL0030;
            DescendingOption = language.RL0031;
            NoSortingOption = language.RL0033;
            SortOption = language.RL0034;
            TransposeCheckBox = language.RL0035;
            SearchBox = language.RL0036;
            PieceProperties = language.RL0038;
            ProjectProperties = language.RL0039;
            ErrorTreeViewMessage = language.RL0042;
            LoadingTreeViewMessage = language.RL0045;
            InspectorEditModeMessage = language.RL0046;
            ExcelFileFormatMessage = language.RL0047;
            NoSupportChartSheetsMessage = language.RL0048;
            MessageTitleWindow = language.RL0049;
            WarningTitleWindow = language.RL0050;
            ToProceedOpenPolyworksMessage = language.RL0055;

            TreeViewNode_Airfoils = language.RL0158;
            TreeViewNode_AllControls = language.RL0159;
            TreeViewNode_Calipers = language.RL0160;
            TreeViewNode_ComparisonPoints = language.RL0161;
            TreeViewNode_ControlViews = language.RL0162;
            TreeViewNode_CrossSections = language.RL0163;
            TreeViewNode_CustomMeasurements = language.RL0164;
            TreeViewNode_Features = language.RL0165;
            TreeViewNode_FlushGap = language.RL0166;
            TreeViewNode_Objects = language.RL0167;
            TreeViewNode_PieceTemplate = language.RL0168;
            TreeViewNode_Profile = language.RL0169;
            TreeViewNode_ReportItems = language.RL0170;

            // A new nested model is built with each pane model, so two pane models never share one
            // OpenPieceLangModel instance.
            OpenPieceLangModel = new OpenPieceLangModel();
        }
    }

    /// <summary>
    /// Labels of the tree's open-piece menu and of its progress, refusal and error messages; the
    /// "{0}" labels take the piece name.
    /// </summary>
    public class OpenPieceLangModel
    {
        /// <summary>
        /// Labels for a piece and for a piece template come in matching sets: a refusal message and
        /// its suggestion, an error message and its suggestion, a menu option and an opening label.
        /// </summary>
        public string CannotOpenPieceLabel { get; set; }
        public string CannotOpenPieceSuggestionLabel { get; set; }
        public string CannotOpenPieceTemplateLabel { get; set; }
        public string CannotOpenPieceTemplateSuggestionLabel { get; set; }
        /// <summary>
        /// The reason label is shared by the piece and piece template cases; it has no
        /// template-specific twin.
        /// </summary>
        public string CannotOpenReasonLabel { get; set; }
        public string ContextualOptionPiece { get; set; }
        public string ContextualOptionPieceTemplate { get; set; }
        public string ErrorOpenPieceLabel { get; set; }
        public string ErrorOpenPieceLabelSuggestion { get; set; }
        public string ErrorOpenPieceTemplateLabel { get; set; }
        public string ErrorOpenPieceTemplateLabelSuggestion { get; set; }
        /// <summary>
        /// Progress text for an open that takes long, shown apart from the two opening labels below
        /// it.
        /// </summary>
        public string LongOperationLabel { get; set; }
        public string OpeningPieceLabel { get; set; }
        public string OpeningPieceTemplateLabel { get; set; }

        /// <summary>
        /// Fills each of the fourteen strings from a consecutive run of fourteen resource entries,
        /// in the same alphabetical order as the properties above.
        /// </summary>
        public OpenPieceLangModel()
        {
            CannotOpenPieceLabel = language.RL0291;
            CannotOpenPieceSuggestionLabel = language.RL0292;
            CannotOpenPieceTemplateLabel = language.RL0293;
            CannotOpenPieceTemplateSuggestionLabel = language.RL0294;
            CannotOpenReasonLabel = language.RL0295;
            ContextualOptionPiece = language.RL0296;
            ContextualOptionPieceTemplate = language.RL0297;
            ErrorOpenPieceLabel = language.RL0298;
            ErrorOpenPieceLabelSuggestion = language.RL0299;
            ErrorOpenPieceTemplateLabel = language.RL0300;
            ErrorOpenPieceTemplateLabelSuggestion = language.RL0301;
            LongOperationLabel = language.RL0302;
            OpeningPieceLabel = language.RL0303;
            OpeningPieceTemplateLabel = language.RL0304;
        }
    }
}
