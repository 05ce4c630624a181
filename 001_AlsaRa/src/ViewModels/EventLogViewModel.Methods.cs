public sealed partial class EventLogViewModel
{
    #region Methods

    private void Communicator_IsConnectedChanged(object sender, bool e)
    {
        // Only a new connection resends the project name and directory, and each only when it is
        // set.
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
