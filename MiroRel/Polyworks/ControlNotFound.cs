/*
 * Not-found exception with a settable property for a control name or id.
 */
namespace MiroRel.Polyworks
{
    public class ControlNotFound : NotFoundException
    {
        public ControlNotFound(string msg) : base(msg) { }

        public string ControlNameOrId { get; set; }
    }
}
