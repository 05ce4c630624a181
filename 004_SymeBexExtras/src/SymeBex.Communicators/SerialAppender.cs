namespace SymeBex.Communicators
{
    /// <summary>
    /// The appender a Teensy serial bridge is built with; it gathers lines as DataAppender does.
    /// </summary>
    public class SerialAppender : DataAppender
    {
    }
}
