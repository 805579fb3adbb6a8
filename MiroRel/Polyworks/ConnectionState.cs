namespace MiroRel.Polyworks
{
    /// <summary>
    /// The answer of a connection test: OK, or Unstable with the message the application gave.
    /// </summary>
    public class ConnectionState
    {
        public enum State
        {
            OK,
            Unstable
        }

        public State Status { get; set; }

        public string Msg { get; set; }
    }
}
