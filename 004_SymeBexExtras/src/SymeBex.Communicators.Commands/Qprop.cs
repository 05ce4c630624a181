namespace SymeBex.Communicators.Commands
{
    public static class Qprop
    {
        /// <summary>
        /// The command that sets the camera property: Set, the property's name, a space and the value.
        /// </summary>
        public static string SetSet(SetQprop property, string value) => "Set" + Name(property) + " " + value;

        private static string Name(SetQprop property) => property switch
        {
            SetQprop.Vident => "VideoName",
            _ => property.ToString()
        };
    }
}
