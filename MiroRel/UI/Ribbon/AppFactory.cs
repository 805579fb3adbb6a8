namespace MiroRel.UI.Ribbon
{
    using MiroRel.Logic.Core;

    /// <summary>
    /// Holds the Excel application passed in by MyCom for the app started in StartPlugin.
    /// </summary>
    internal class AppFactory : IAppFactory
    {
        private Microsoft.Office.Interop.Excel.Application AppExcel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppFactory"/> class.
        /// </summary>
        /// <param name="excel">The Excel application.</param>
        public AppFactory(Microsoft.Office.Interop.Excel.Application excel)
        {
            this.AppExcel = excel;
        }

        public ObmeVoAppImp Create()
        {
            return new ObmeVoAppImp(this.AppExcel);
        }
    }
}
