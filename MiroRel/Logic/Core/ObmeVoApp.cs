namespace MiroRel.Logic.Core
{
    /// <summary>
    /// The running add-in's application root: started when the add-in connects to Excel and
    /// finished when it disconnects. App is the workbook tracker of that Excel instance.
    /// </summary>
    public static class ObmeVoApp
    {
        public static ObmeVoAppImp Imp { get; private set; }

        public static IObmeVo App => Imp?.ObmeVo;

        public static void Start(IAppFactory factory)
        {
            Imp = factory.Create();
        }

        public static void Finish()
        {
            Imp?.Finish();
            Imp = null;
        }
    }
}
