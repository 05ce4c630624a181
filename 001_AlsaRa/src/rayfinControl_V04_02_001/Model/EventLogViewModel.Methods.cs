public sealed partial class EventLogViewModel
{
    #region Methods

    /// <summary>
    /// Gives a camera that connects the project set here.
    /// </summary>
    private void Communicator_IsConnectedChanged(object sender, bool e)
    {
        if (!e)
        {
            return;
        }

        if (!string.IsNullOrEmpty(ProjectName))
        {
            SendProjectName();
        }

        if (!string.IsNullOrEmpty(ProjectDirectory))
        {
            SendProjectDirectory();
        }
    }

    #endregion Methods
}
