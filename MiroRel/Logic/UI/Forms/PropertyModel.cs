/*
 * Pairs a property's Id and display Name with a Selected flag.
 */
namespace MiroRel.Logic.UI.Forms
{
    public class PropertyModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool Selected { get; set; }
    }
}
