namespace MiroRel.UI.Forms.SimpleMessage
{
    /// <summary>
    /// Title and text of a SimpleMessage.
    /// </summary>
    public class SimpleMessageLangModel
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
